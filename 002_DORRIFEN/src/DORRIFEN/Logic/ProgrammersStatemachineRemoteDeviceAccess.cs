/*
 * Lets programmer-access code read and write the system programmer state as if it were a device
 * parameter. Both calls go to the RemoteClient of the GobexHandler singleton; the handler passed
 * to the constructor is only checked for null. Dispose clears that handler, so later calls log a
 * warning and do nothing. Read results reach handlers registered with SetReadParameterHandler
 * instead of being returned.
 */
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using System;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// Provides access to the programmer state through the remote client.
    /// </summary>
    public class ProgrammersStatemachineRemoteDeviceAccess : global::Core.Logic.ProgrammerAccess.IDeviceAccess, IDisposable
    {
        private IGobexHandler _remoteAccess;
        event global::Core.Logic.ProgrammerAccess.ReadParamDelegate ReadParamEvent;

        /// <summary>
        /// The accessors are empty, so handlers added here are never stored or called.
        /// </summary>
        public event EventHandler WrongResponse
        {
            add { }
            remove { }
        }

        private Jalvetia.Econ.Core.Comm.RemoteAccess.Client.RemoteClient RemoteAccessClient
        {
            get { return GobexHandler.GetInstance()?.RemoteAccess; }
        }

        public ProgrammersStatemachineRemoteDeviceAccess(IGobexHandler remoteAccess)
        {
            _remoteAccess = remoteAccess;
        }

        public void Dispose()
        {
            _remoteAccess = null;
        }

        /// <summary>
        /// parameterGuid is not used. Returns 1 when the remote client accepts the state, and 0
        /// when it refuses or an instance is missing.
        /// </summary>
        public uint SetParameterValue(uint parameterGuid, uint parameterValue)
        {
            if (_remoteAccess == null || RemoteAccessClient == null)
            {
                EconLogger.Log.Warn($"GobexHandler or RemoteClient instance is NULL! GobexHandler instance: {_remoteAccess != null}, RemoteClient instance: {RemoteAccessClient != null}");
                return 0;
            }

            var success = RemoteAccessClient.SetSystemProgrammerState(parameterValue);

            if (!success)
            {
                return 0;
            }

            return 1;
        }

        public void GetParameterValue(uint parameterGuid)
        {
            if (_remoteAccess == null || RemoteAccessClient == null)
            {
                EconLogger.Log.Warn($"GobexHandler or RemoteClient instance is NULL! GobexHandler instance: {_remoteAccess != null}, RemoteClient instance: {RemoteAccessClient != null}");
                return;
            }

            // The state is wrapped in an Int32 parameter that carries the requested guid.
            var param = new Int32Parameter() { DataType = ParameterDataType.PARTYPE_INT32, Int32ParamTypeRef = new Int32ParameterType(), Guid = parameterGuid, ActualValue = RemoteAccessClient.GetSystemProgrammerState() };

            ReadParamEvent?.Invoke(this, param);
        }


        public void SetReadParameterHandler(global::Core.Logic.ProgrammerAccess.ReadParamDelegate handler)
        {
            ReadParamEvent += handler;
        }

        public void RemoveReadParameterHandler(global::Core.Logic.ProgrammerAccess.ReadParamDelegate handler)
        {
            ReadParamEvent -= handler;
        }
    }
}
