using System;
using System.Threading;
using Core.Logic.ProgrammerAccess;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Communication.BluetoothAccess
{
    /// <summary>
    /// The programmer access state machine of a controller reached over Bluetooth: a trigger is
    /// written to the command value and the state read from the status value, both Gobex values.
    /// </summary>
    public class BthProgrammerAccess : IDeviceAccess
    {
        private const int Timeout = 4000;

        private IBluetoothAccess _access;

        public BthProgrammerAccess(IBluetoothAccess access)
        {
            _access = access;
        }

        public event EventHandler WrongResponse;

        private event ReadParamDelegate ReadParameter;

        /// <summary>
        /// Sends a trigger; 1 when the controller took it, 0 when it refused it or did not answer.
        /// </summary>
        public uint SetParameterValue(uint parameter, uint parameterValue)
        {
            var command = NewParameter(Guids.GUID_X1_PROGRAMMER_ACCESS_CMD_WO);
            command.PendingWriteValue = (int)parameterValue;
            if (Run(done => _access?.DoWriteGobexValue(command, done, null)))
            {
                return 1;
            }

            WrongResponse?.Invoke(this, EventArgs.Empty);
            return 0;
        }

        /// <summary>
        /// Reads the state and hands it to the read parameter handlers.
        /// </summary>
        public void GetParameterValue(uint parameter)
        {
            var status = NewParameter(Guids.GUID_X1_PROGRAMMER_ACCESS_STATUS_RO);
            if (Run(done => _access?.DoReadGobexValue(status, done, null)))
            {
                ReadParameter?.Invoke(this, status);
            }
            else
            {
                WrongResponse?.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetReadParameterHandler(ReadParamDelegate handler)
        {
            ReadParameter += handler;
        }

        public void RemoveReadParameterHandler(ReadParamDelegate handler)
        {
            ReadParameter -= handler;
        }

        public void Dispose()
        {
            _access = null;
        }

        private static Int32Parameter NewParameter(Guids guid)
        {
            return new Int32Parameter { Guid = (uint)guid, DataType = ParameterDataType.Int32, Int32ParamTypeRef = new Int32ParameterType() };
        }

        private static bool Run(Action<System.ComponentModel.RunWorkerCompletedEventHandler> start)
        {
            var ok = false;
            using (var done = new ManualResetEventSlim())
            {
                start((sender, args) =>
                {
                    ok = args.Error == null && !args.Cancelled;
                    done.Set();
                });
                return done.Wait(Timeout) && ok;
            }
        }
    }
}
