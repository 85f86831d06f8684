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

            data.IncrementActualValueCommand.Execute(null);

            Assert.AreEqual(15, speed.ActualValue);
            Assert.AreEqual(15, speed.PendingWriteValue);
            Assert.AreEqual(ValueModifiedState.Modified, data.Modified);
            Assert.IsTrue(written > 0);

            data.UndoToConnectValue();

            Assert.AreEqual(10, speed.ActualValue);
            Assert.IsFalse(speed.WasModified);
            Assert.AreEqual(ValueModifiedState.UnModified, data.Modified);
        }
    }
}
