/*
 * Tests the parameter tile's data context with a numeric, a string and a float parameter. Edits go
 * through the context into the parameter and are reported by its events, and undo restores the
 * connect value.
 */
using DORRIFEN.ViewModels.Parameter;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;

namespace DORRIFEN.Tests.Parameter
{
    /// <summary>
    /// Editing a value in a parameter tile and undoing the edit, through the tile's data context.
    /// </summary>
    [TestFixture]
    public class ParameterEditTest
    {
        [Test]
        public void AStepEditIsReportedAndUndoRestoresTheConnectValue()
        {
            var type = new Int32ParameterType { AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 5 };
            var speed = new Int32Parameter { Guid = 7, Int32ParamTypeRef = type, ActualValue = 10, ConnectValue = 10 };
            var data = new ParameterDataContext { Parameter = speed, UndoValue = new Int32Parameter { ActualValue = 10 } };
            int written = 0;
            data.OnParameterHasChanged += (context, changed, refresh) => written += changed ? 1 : 0;

            // One increment adds the step size 5 to 10, giving 15, within the range 0 to 100. The
            // value becomes pending to write, the tile shows Modified and the change event fires.
            data.IncrementActualValueCommand.Execute(null);

            Assert.AreEqual(15, speed.ActualValue);
            Assert.AreEqual(15, speed.PendingWriteValue);
            Assert.AreEqual(ValueModifiedState.Modified, data.Modified);
            Assert.IsTrue(written > 0);

            // Undo returns to the connect value of 10 and clears both the parameter's and the
            // tile's modified state.
            data.UndoToConnectValue();

            Assert.AreEqual(10, speed.ActualValue);
            Assert.IsFalse(speed.WasModified);
            Assert.AreEqual(ValueModifiedState.UnModified, data.Modified);
        }

        [Test]
        public void TypedTextReachesAStringParameter()
        {
            var name = new StringParameter { Guid = 8, ActualValue = "old" };
            var data = new ParameterDataContext { Parameter = name };

            data.StringValue = "new";

            Assert.AreEqual("new", name.ActualValue);
        }

        [Test]
        public void AParameterAssignedAgainStillReportsOutsideChanges()
        {
            var type = new Float32ParameterType { AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 0.5f, Float32Kind = Float32Kind.OneDecimal };
            var level = new Float32Parameter { Guid = 9, DataType = ParameterDataType.DT_FLOAT32, Float32ParamTypeRef = type, ActualValue = 10, ConnectValue = 10 };
            var data = new ParameterDataContext { Parameter = level };
            // Assigning the same parameter again must keep the tile subscribed, so a later outside
            // change of ActualValue still raises StringValue.
            data.Parameter = level;
            var raised = new System.Collections.Generic.List<string>();
            data.PropertyChanged += (sender, args) => raised.Add(args.PropertyName);

            level.ActualValue = 20;

            CollectionAssert.Contains(raised, "StringValue");
        }
    }
}
