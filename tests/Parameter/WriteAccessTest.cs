using Core.Logic.ProgrammerAccess;
using DORRIFEN.Extensions.Parameter;
using DORRIFEN.Logic;
using DORRIFEN.Tests.Comm;
using DORRIFEN.ViewModels.Parameter;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;

namespace DORRIFEN.Tests.Parameter
{
    /// <summary>
    /// The rules the parameter overview writes a value by: the access level a parameter needs,
    /// the programmer state its access mode needs (on the simulated X1 node), and a value typed
    /// into a table cell.
    /// </summary>
    [TestFixture]
    public class WriteAccessTest
    {
        [Test]
        public void TheWriteLevelComesFromTheParameterTypeAndIsUnknownWithoutOne()
        {
            var speed = new Int32Parameter { Int32ParamTypeRef = new Int32ParameterType { ReadAccessGroup = (uint)EAccessLevel.EE_AL_USER, WriteAccessGroup = (uint)EAccessLevel.EE_AL_DEALER } };

            Assert.AreEqual(EAccessLevel.EE_AL_DEALER, speed.GetWriteAccessLevel());
            Assert.AreEqual(EAccessLevel.UNKNOWN, new ByteArrayParameter().GetWriteAccessLevel());
        }

        [Test]
        public void TheStateAnAccessModeEntersLetsItsParametersBeWritten()
        {
            using var sim = new SimCanGobex();
            var handler = ProgrammerStateMachineHandler.CreateHandler(sim.Proxy);
            try
            {
                foreach (var mode in new[] { EAccessMode.EE_ACCESS_MODE_DRIVE_INHIBIT, EAccessMode.EE_ACCESS_MODE_OUTPUT_INHIBIT, EAccessMode.EE_ACCESS_MODE_CONFIGURABLE })
                {
                    Assert.IsTrue(handler.EnterStateNormal());
                    Assert.IsFalse(handler.ProgrammerStateHasToChange(EAccessMode.EE_ACCESS_MODE_ALWAYS));
                    Assert.IsTrue(handler.ProgrammerStateHasToChange(mode), mode.ToString());
                    Assert.IsTrue(handler.DoChangeProgrammerStateAsync(mode).Result);
                    Assert.IsFalse(handler.ProgrammerStateHasToChange(mode), mode.ToString());
                }

                // Configurable is the full mode: both inhibit modes are writable there too.
                Assert.AreEqual(State.FullMode, handler.GetActualProgrammerState());
                Assert.IsFalse(handler.ProgrammerStateHasToChange(EAccessMode.EE_ACCESS_MODE_DRIVE_INHIBIT));
                Assert.IsFalse(handler.ProgrammerStateHasToChange(EAccessMode.EE_ACCESS_MODE_OUTPUT_INHIBIT));
                Assert.IsTrue(handler.ProgrammerStateHasToChange(EAccessMode.EE_ACCESS_MODE_POWER_CYCLE_REQ));
            }
            finally
            {
                handler.Dispose();
            }
        }

        [Test]
        public void ATypedValueIsPutOnTheStepGridAndClippedToTheRange()
        {
            var type = new Int32ParameterType { AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 5 };
            var speed = new Int32Parameter { Guid = 9, Int32ParamTypeRef = type, ActualValue = 10, ConnectValue = 10 };
            var cell = new ParameterDataContext { Parameter = speed };

            cell.StringValue = "23";

            Assert.AreEqual(25, speed.ActualValue);
            Assert.AreEqual(25, speed.PendingWriteValue);
            Assert.AreEqual(ValueModifiedState.Modified, cell.Modified);

            cell.StringValue = "500";

            Assert.AreEqual(100, speed.ActualValue);
        }

        [Test]
        public void ACopiedByteArrayParameterKeepsItsType()
        {
            var source = new ByteArrayParameter();
            source.ParameterType.AccessMode = EAccessMode.EE_ACCESS_MODE_CONFIGURABLE;

            var copy = new ByteArrayParameter(source);

            Assert.AreSame(source.ParameterType, copy.ParameterType);
            Assert.AreEqual(EAccessMode.EE_ACCESS_MODE_CONFIGURABLE, ModelRoot.GetParametersAccLevel(copy));
        }
    }
}
