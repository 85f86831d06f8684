using System.Collections.Generic;
using System.Collections.ObjectModel;
using belviVel;
using jalvetia.x1meta;
using Jalvetia.Econ.Core.DataModel.Mio;
using NUnit.Framework;

namespace DORRIFEN.Tests.Mio
{
    [TestFixture]
    public class EsmMappingSnapshotTest
    {
        /// <summary>
        /// The ESM screen keeps a snapshot of the mapping it loaded (or that the user declined to
        /// send) and asks again only when the live mapping differs from it.
        /// </summary>
        [Test]
        public void FunctionAssignedAfterTheSnapshotCountsAsModified()
        {
            var switches = new ObservableCollection<SwitchDefinition>();
            foreach (uint guid in MioTools.SwitchPosition.Keys)
            {
                var definition = new SwitchDefinition { Guid = guid };
                definition.DeviceGuids.Add(2147549215);
                switches.Add(definition);
            }
            var context = new EsmSupportDataContext
            {
                MioSwitchData = switches,
                MioFunctionData = new ObservableCollection<FunctionDefinition> { new FunctionDefinition { Guid = 10, EsmEnabled = 1 } },
                MioMappedIoConfig = new List<MappedIo>()
            };
            Assert.AreEqual(40, context.EsmSwitchConfiguration.Count);

            var snapshot = context.MioMappingData.Clone();
            Assert.IsTrue(snapshot.Compare(context.MioMappingData));

            context.FunctionPos0 = context.MioFunctionData[0];

            Assert.IsFalse(snapshot.Compare(context.MioMappingData));
            Assert.IsFalse(context.MioMappingData.Compare(snapshot));
        }
    }
}
