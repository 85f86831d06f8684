/*
 * Tests the enum editor's data context on enums built by MakeEnum. Their type lists the given
 * values with an empty display name slot for each, and their actual and connect values both start
 * at the first value.
 */
using System.Collections.Generic;
using DORRIFEN.ViewModels.Parameter;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;

namespace DORRIFEN.Tests.Parameter
{
    /// <summary>
    /// Switching an on/off parameter and picking an enum value, through the data context the
    /// editors bind (IsOnButtonActive, SelectedIndex).
    /// </summary>
    [TestFixture]
    public class EnumEditTest
    {
        private static EnumParameter MakeEnum(params uint[] values)
        {
            var names = new EnumTypeDefinition { EnumeratorValues = new List<uint>(values), ActLangs = new string[values.Length] };
            var type = new EnumParameterType { EnumDispTypeRef = names };
            return new EnumParameter { Guid = 0x60, EnumParamTypeRef = type, ActualValue = values[0], ConnectValue = values[0] };
        }

        [Test]
        public void PressingOnWritesTheSecondValue()
        {
            var brake = MakeEnum(4u, 9u);
            var data = new EnumParameterDataContext { Parameter = brake };

            data.IsOnButtonActive = true;

            // With values 4 and 9, On selects the second one, 9, which is also queued as the value
            // to write.
            Assert.AreEqual(9u, brake.ActualValue);
            Assert.AreEqual(9u, brake.PendingWriteValue);
            Assert.IsTrue(data.IsOnButtonActive);
        }

        [Test]
        public void PickingAnEntryWritesItsValue()
        {
            var mode = MakeEnum(1u, 2u, 7u);
            var data = new EnumParameterDataContext { Parameter = mode };

            data.SelectedIndex = 2;

            // Index 2 of 1, 2, 7 is 7; it is written, queued for writing and marks the parameter
            // modified.
            Assert.AreEqual(7u, mode.ActualValue);
            Assert.AreEqual(7u, mode.PendingWriteValue);
            Assert.IsTrue(mode.WasModified);
            Assert.AreEqual(2, data.SelectedIndex);
        }

        [Test]
        public void AnEnumWithoutItsTypeShowsTheFirstEntryAndOff()
        {
            var plain = new EnumParameter { Guid = 0x61, ActualValue = 3u, ConnectValue = 3u };
            var data = new EnumParameterDataContext { Parameter = plain };

            // With no type there is no value list, so the context shows index 0 and Off whatever
            // the actual value, here 3.
            Assert.AreEqual(0, data.SelectedIndex);
            Assert.IsFalse(data.IsOnButtonActive);
        }
    }
}
