/*
 * Authenticates a user id against the connected controller by driving a Stateless state machine
 * from an integer status parameter read through IAuthenticationAccess. Authentication stores the
 * id and starts a long-running task that writes a check-access parameter, starts a timer that
 * polls the status parameter every 550 ms, and then blocks until the shared cancellation token is
 * cancelled. Each integer that shows up in the status parameter's ActualValue fires one
 * parameterised trigger, and StateChangedLogic picks the destination. Entry actions then read the
 * active user id, send this user id, or poll for a challenge and answer it with a chained CRC.
 * Entering Authenticated or AuthenticationFailed cancels the token and raises OnAuthenticated, and
 * leaving Authenticated raises AuthenticationLost unless Silent is set.
 */
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities;

using galvitix.econ.Core.Utilities;
using galvitix.SimpleTimerPortable;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Stateless;

using Timer = galvitix.SimpleTimerPortable.Timer;

namespace Core.Logic.ProgrammerAuthentication
{
    /// <summary>
    /// State machine driven authentication of a user against the connected controller.
    /// </summary>
    public class AuthenticationStateMachineProvider : IDisposable
    {
        /// <summary>
        /// Authentication Events, which influcence the state changes
        /// </summary>
        private enum AuhenticateEvents
        {
            StartAuthentication,
            StateChanged
        }

        /// <summary>
        /// Authentication States, which control the next needed actions
        /// </summary>
        private enum AuthenticateState
        {
            NotReady,
            ReadyForAuthentication,
            WaitForAuthentication,
            WaitForUserEntry,
            AuthenticationProcess,
            Authenticated,
            AuthenticationFailed,
            ChallengeReady
        }

        /// <summary>
        /// Authentication event triggered after the Authentication attempt has been completed
        /// </summary>
        /// <param name="aAuthenticated">Authentication success valid</param>
        /// <param name="Error">Currently Authentication error if any</param>
        public delegate void AuthenticationEvent(bool aAuthenticated, int Error);

        /// <summary>
        /// Status value fired into the state machine after repeated write failures;
        /// StateChangedLogic maps 5 to AuthenticationFailed.
        /// </summary>
        private const int CommunicationInterfaceWriteFailError = 5;

        public event AuthenticationEvent OnAuthenticated;

        public event EventHandler AuthenticationLost;

        /// <summary>
        /// Serial number of the selected device, used as the first part of the CRC input; it keeps
        /// its default when no list with more than one device and a matching type id was given.
        /// </summary>
        private uint _DeviceSn;
        private IAuthenticationAccess _AuthenticationAccess;
        private StateMachine<AuthenticateState, AuhenticateEvents> _StateMachine;
        private bool _Disposed;
        private Timer _Timer;

        /// <summary>
        /// Set by Authentication before the task starts; read by the entry actions to compare with
        /// the controller's active user and to build the CRC input.
        /// </summary>
        private uint _UserId;

        private bool _IsRemote;

        /// <summary>
        /// Single token source for the instance: the authentication task waits on its WaitHandle,
        /// and AuthFailed and Authenticated cancel it to release that wait.
        /// </summary>
        private CancellationTokenSource AuthenticationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Parameterised form of StateChanged carrying the raw status integer; every configured
        /// state routes it through StateChangedLogic.
        /// </summary>
        private StateMachine<AuthenticateState, AuhenticateEvents>.TriggerWithParameters<int> _StateTrigger;

        /// <summary>
        /// Status parameter that the polling timer reads; its PropertyChanged event is the path by
        /// which controller status reaches the state machine.
        /// </summary>
        private Int32Parameter _AuthenticationState = new Int32Parameter
        {
            DataType = ParameterDataType.Int32,
            Guid = 2179006470U,
            Int32ParamTypeRef = new Int32ParameterType()
        };

        #region public interface

        /// <summary>
        /// Initializes a new instance of the Authentication class.
        /// </summary>
        /// <param name="aNetTopoDevs">list of the devices in the network, used to select the device which is being authenticated.</param>
        /// <param name="aAuthenticationAccess">reference to the AuthenticationAccess object, </param>
        public AuthenticationStateMachineProvider(List<X1TopoDevice> aNetTopoDevs, IAuthenticationAccess aAuthenticationAccess)
        {
            if (aNetTopoDevs != null)
            {
                // Selection runs only with more than one device and a non-null access object;
                // otherwise _DeviceSn is left untouched.
                if ((aNetTopoDevs.Count > 1) && (aAuthenticationAccess != null))
                {
                    // select from devList the relevant current value parameter
                    IEnumerable<X1TopoDevice> filteredDevList = (from device in aNetTopoDevs
                                                                  where ((device.HwVersion != null) && ((device.HwVersion.DeviceTypeGuid == unchecked((uint)-2147418096)) || (device.HwVersion.DeviceTypeGuid == unchecked((uint)-2147418102)) || (device.HwVersion.DeviceTypeGuid == unchecked((uint)-2147418087))))
                                                                  select device);
                    // Count() re-runs the LINQ query each time it is called, and so does the
                    // First/ToList below.
                    if (filteredDevList.Count() > 0)
                    {
                        // With several matches the device with the first listed type id is taken,
                        // and First throws if none of the matches has that id. With exactly one
                        // match that device is used.
                        X1TopoDevice selectedDevice = (filteredDevList.Count() > 1) ? filteredDevList.First(device => device.HwVersion.DeviceTypeGuid == unchecked((uint)-2147418096)) : filteredDevList.ToList()[0];
                        _DeviceSn = selectedDevice.HwVersion.SerialNumber;
                    }
                }
            }

            // check single attributes
            _AuthenticationAccess = aAuthenticationAccess;
            if (_AuthenticationAccess != null)
            {
                // Write completions feed WriteParamDone, which retries or fails the
                // authentication.
                _AuthenticationAccess.OnWriteParamCompleted += WriteParamDone;
            }

            // init the State machine
            BuildStateMachine();

            // subscribe to the change event
            _AuthenticationState.PropertyChanged += AuthenticationStateChanged;

            // Starts the consecutive write-failure count at zero.
            _RepeatAuthenticate = 0;
        }

        /// <summary>
        /// Gets or a value indicating whether the Authentication instance is
        /// to use remote programmer ID
        /// </summary>
        public bool IsRemote
        {
            get { return _IsRemote; }
            set { _IsRemote = value; }
        }

        /// <summary>
        /// Declared for subscribers but not raised anywhere in this class.
        /// </summary>
        public event EventHandler WaitingForUserEntry;
        #endregion

        internal IAuthenticationAccess AuthenticationAccess
        {
            get { return _AuthenticationAccess; }
            set 
            { 
                _AuthenticationAccess = value;
#pragma warning disable S1121
                // Every assignment of a non-null object adds WriteParamDone to its completion
                // event.
                if (_AuthenticationAccess != null)
                {
                    _AuthenticationAccess.OnWriteParamCompleted += WriteParamDone;
                }
#pragma warning restore S1121
            }
        }

        /// <summary>
        /// Same selection as in the constructor, but one more device type id is accepted here, and
        /// the setter does nothing unless an access object is already set.
        /// </summary>
        internal List<X1TopoDevice> DeviceList
        {
            set
            {
                if (value != null)
                {
                    if ((value.Count > 1) && (_AuthenticationAccess != null))
                    {
                        // select from devList the relevant current value parameter
                        IEnumerable<X1TopoDevice> filteredDevList = from device in value
                                                                    where ((device.HwVersion != null) && ((device.HwVersion.DeviceTypeGuid == unchecked((uint)-2147418096)) || (device.HwVersion.DeviceTypeGuid == unchecked((uint)-2147418102)) || (device.HwVersion.DeviceTypeGuid == unchecked((uint)-2147418087)) || (device.HwVersion.DeviceTypeGuid == unchecked((uint)-2147418072))))
                                                                    select device;
                        if (filteredDevList.Count() > 0)
                        {
                            X1TopoDevice selectedDevice = (filteredDevList.Count() > 1) ? filteredDevList.First(device => device.HwVersion.DeviceTypeGuid == unchecked((uint)-2147418096)) : filteredDevList.ToList()[0];
                            _DeviceSn = selectedDevice.HwVersion.SerialNumber;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles completion of any write through the access object. A failure fires status 2,
        /// which leads to ReadyForAuthentication, so the user id check and send run again. A
        /// success resets the failure count.
        /// </summary>
        private void WriteParamDone(object sender, bool success)
        {
            // After more than five counted failures this fires status 5 (AuthenticationFailed),
            // and the failure branch below still runs. Example: with the count at 6, a failure
            // fires 5, raises the count to 7 and fires 2.
            if ((_RepeatAuthenticate > 5) && !success)
            {
                _StateMachine.Fire(_StateTrigger, CommunicationInterfaceWriteFailError);
            }

            if (!success)
            {
                _RepeatAuthenticate++;
                _StateMachine.Fire(_StateTrigger, 2);
            }
            else
            {
                _RepeatAuthenticate = 0;
            }
        }

        /// <summary>
        /// Backing field for Silent; when true, OnAuthenticationLost raises nothing.
        /// </summary>
        private bool _Disabled = false;
        /// <include file='ProgrammerInterfaceProvider.doc.xml' path='ProgrammerInterfaceProvider/Properties/Silent/*'/>
        public bool Silent
        {
            get
            {
                return _Disabled;
            }
            set
            {
                _Disabled = value;
            }
        }

        /// <summary>
        /// Reacts only to changes of the ActualValue property on a BaseParameter sender, and only
        /// when that value boxes an int.
        /// </summary>
        private void AuthenticationStateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            BaseParameter valuePara = sender as BaseParameter;

            if ((valuePara != null) && (propertyChangedEventArgs.PropertyName == "ActualValue"))
            {
                switch (valuePara.ActualValue)
                {
                    case int stateValue:

                        // The trigger fires on a separate long-running task, so entry actions,
                        // which do blocking parameter reads, run there and not on the thread that
                        // raised PropertyChanged.
                        Task.Factory.StartNew(() =>
                        {
                            _StateMachine.Fire(_StateTrigger, stateValue); // trigger state machine switch between programming and commissioning
                        }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                        break;
                }
            }
        }

        /// <summary>
        /// Timer callback for the status poll. It reads the status parameter through the access
        /// object and does nothing once either reference is null, for example after Dispose.
        /// </summary>
        private void ReadAuthenticationState(object sender, object state)
        {

            if ((_AuthenticationAccess != null) && (_AuthenticationState != null))
            {
                _AuthenticationAccess?.ReadParameterValue(_AuthenticationState);
            }
        }

        /// <summary>
        /// Poll timer for the challenge value; created on entering ChallengeReady and disposed and
        /// cleared by ReadAuthenticateData once a non-zero challenge arrives.
        /// </summary>
        private Timer _ChallengeDataTimeoutRead;

        /// <summary>
        /// Consecutive write failures counted by WriteParamDone; reset on any successful write.
        /// </summary>
        private int _RepeatAuthenticate;

        #region State Machine overrides

        /// <summary>
        /// wrapper for the complete state machine
        /// if the app event will be detected, trigger the event handler for OnAuthenticated.
        /// </summary>
        private void BuildStateMachine()
        {
            // The machine starts in NotReady; its state changes only through _StateTrigger.
            _StateMachine = new StateMachine<AuthenticateState, AuhenticateEvents>(AuthenticateState.NotReady);

            _StateTrigger = _StateMachine.SetTriggerParameters<int>(AuhenticateEvents.StateChanged);

            // Each state uses PermitDynamic, so the status integer passed with the trigger, not
            // the current state, decides the next state through StateChangedLogic.
            _StateMachine.Configure(AuthenticateState.NotReady)
                .OnEntry(NotReadyEntry)
                .PermitDynamic(_StateTrigger, StateChangedLogic);

            _StateMachine.Configure(AuthenticateState.ReadyForAuthentication)
                .OnEntry(GetAuthenticatedUsedId)
                .PermitDynamic(_StateTrigger, StateChangedLogic);

            _StateMachine.Configure(AuthenticateState.AuthenticationProcess)
                .OnEntry(AuthenticationEntry)
                .OnExit(AuthenticationExit)
                .PermitDynamic(_StateTrigger, StateChangedLogic);

            // As a substate, entering WaitForUserEntry from outside also runs the
            // AuthenticationProcess entry action, and IsInState(AuthenticationProcess) is true
            // while in it.
            _StateMachine.Configure(AuthenticateState.WaitForUserEntry)
                .OnEntry(WaitForUserEntry)
                .SubstateOf(AuthenticateState.AuthenticationProcess)
                .PermitDynamic(_StateTrigger, StateChangedLogic);

            // Entry starts the challenge poll; ReadAuthenticateData stops it.
            _StateMachine.Configure(AuthenticateState.ChallengeReady)
                .OnEntry(ChalengeReadyEntry)
                .OnExit(ChalengeReadyExit)
                .PermitDynamic(_StateTrigger, StateChangedLogic);

            // Leaving Authenticated for any state raises AuthenticationLost through
            // LostAuthentication.
            _StateMachine.Configure(AuthenticateState.Authenticated)
                .OnEntry(Authenticated)
                .OnExit(LostAuthentication)
                .PermitDynamic(_StateTrigger, StateChangedLogic);

            _StateMachine.Configure(AuthenticateState.AuthenticationFailed)
                .OnEntry(AuthFailed)
                .PermitDynamic(_StateTrigger, StateChangedLogic);
        }

        private void LostAuthentication()
        {
            OnAuthenticationLost();
        }

        /// <summary>
        /// Writes 1 to the check-access parameter before polling starts. A null access object
        /// throws here, which faults the authentication task.
        /// </summary>
        private void UnsubscribePreviousSubscription()
        {
            const uint AUTH_CHECK_ACCESS_Guid = 0x81E10005U; // 2179006469

            Int32Parameter auth_CHECK_ACCESS = new Int32Parameter
            {
                DataType = ParameterDataType.Int32,
                Guid = AUTH_CHECK_ACCESS_Guid,
                PendingWriteValue = 1,
                Int32ParamTypeRef = new Int32ParameterType()
            };

            if (_AuthenticationAccess == null)
            {
                throw new NullReferenceException("_AuthenticationAccess reference is null");
            }

            if (_AuthenticationAccess != null)
            {
                _AuthenticationAccess.WriteParameterValue(auth_CHECK_ACCESS);
            }
        }

        private void ChalengeReadyExit()
        {
            // nothing to do
        }

        /// <summary>
        /// First challenge read after 250 ms, then every 550 ms until ReadAuthenticateData sees a
        /// non-zero value.
        /// </summary>
        private void ChalengeReadyEntry()
        {
            _ChallengeDataTimeoutRead = new Timer(
                (sender, state) =>
                {
                    ReadAuthenticateData();
                }, null, 250, 550);
        }

        /// <summary>
        /// Cancelling releases the waiting authentication task; the callback gets false and the
        /// current status value as its error code.
        /// </summary>
        private void AuthFailed()
        {
            AuthenticationTokenSource.Cancel();
            OnOnAuthenticated(false, _AuthenticationState.ActualValue);
        }

        /// <summary>
        /// Reads the controller's active user id once. No result, or 0, is reported as success, as
        /// is a match with _UserId; any other id is reported as failure. The status value is passed
        /// as the error code in all three cases.
        /// </summary>
        private void Authenticated()
        {
            AuthenticationTokenSource.Cancel();

            const uint USER_ID_Authenticated_Guid = 0x81E00003U; // 2178940931

            Int32Parameter active_SUT_ID = new Int32Parameter
            {
                DataType = ParameterDataType.Int32,
                Guid = USER_ID_Authenticated_Guid,
                Int32ParamTypeRef = new Int32ParameterType()
            };

            var valueResult = _AuthenticationAccess.ReadParameterValue(active_SUT_ID) as Int32Parameter;

            if ((valueResult == null) || (valueResult.ActualValue == 0))
            {
                OnOnAuthenticated(true, _AuthenticationState.ActualValue);
            }
            else if (valueResult.ActualValue == _UserId)
            {
                OnOnAuthenticated(true, _AuthenticationState.ActualValue);
            }
            else
            {
                OnOnAuthenticated(false, _AuthenticationState.ActualValue);
            }
        }

        private void WaitForUserEntry()
        {
        }

        /// <summary>
        /// Challenge poll callback. A null or zero read leaves the timer running, and a callback
        /// after the timer was cleared does nothing.
        /// </summary>
        private void ReadAuthenticateData()
        {
            const uint AUTH_Challenge_Guid = 0x81E40004U; // 2179203076

            Int32Parameter auth_AUTH_Challenge = new Int32Parameter
            {
                DataType = ParameterDataType.Int32,
                Guid = AUTH_Challenge_Guid,
                Int32ParamTypeRef = new Int32ParameterType()
            };

            Int32Parameter value = _AuthenticationAccess.ReadParameterValue(auth_AUTH_Challenge) as Int32Parameter;

            if ((value != null) && (_ChallengeDataTimeoutRead != null) && (value.ActualValue != 0))
            {
                // The timer is stopped before the answer is computed, so later callbacks fail the
                // null check and the answer is sent once.
                _ChallengeDataTimeoutRead.Dispose();
                _ChallengeDataTimeoutRead = null;
                uint authChallengeData = (uint)value.ActualValue;

                // Loop count is the low four bits plus one, so 1 to 16. Example: a challenge whose
                // first byte is 0xCD gives 0xD = 13, so 14 loops.
                int loops = GetNumberOfCRCLoops(authChallengeData) + 1;

                // Byte forms of serial number, challenge and user id are passed to Combine in that
                // order.
                var inputData = GenerateInputData(_DeviceSn, authChallengeData, _UserId);
                uint calcValue = CalcCrc(loops, inputData);

                SendAuthenticationData(calcValue);
            }
        }

        /// <summary>
        /// Writes the CRC result, reinterpreted as int, to the verify-password parameter; the
        /// outcome arrives later as a status change and the write result goes to WriteParamDone.
        /// </summary>
        private void SendAuthenticationData(uint aCalcValue)
        {
            const uint AUTH_VERIFY_PASSWORD_Guid = 0x81E40003U; // 2179203075

            Int32Parameter authVerifyPassword = new Int32Parameter
            {
                DataType = ParameterDataType.Int32,
                Guid = AUTH_VERIFY_PASSWORD_Guid,
                ActualValue = (int)aCalcValue,
                PendingWriteValue = (int)aCalcValue,
                Int32ParamTypeRef = new Int32ParameterType()
            };

            _AuthenticationAccess.WriteParameterValue(authVerifyPassword);
        }

        /// <summary>
        /// calc the concatenated int array
        /// </summary>
        /// <param name="deviceSn">serial number of device</param>
        /// <param name="aAuthChallengeData">auth challange data received from controller</param>
        /// <param name="aUserId">application user id</param>
        /// <returns></returns>
        private static byte[] GenerateInputData(uint deviceSn, uint aAuthChallengeData, uint aUserId)
        {
            return ByteArrayExtension.Combine(BitConverter.GetBytes(deviceSn), BitConverter.GetBytes(aAuthChallengeData),
                    BitConverter.GetBytes(aUserId));
        }

        /// <summary>
        /// parse the the echallange data and extract the number of loops from LSB
        /// </summary>
        /// <param name="aAuthChallengeData"></param>
        /// <returns></returns>
        private static int GetNumberOfCRCLoops(uint aAuthChallengeData)
        {
            // Uses element 0 of BitConverter's bytes, which is the least significant byte on a
            // little-endian machine.
            return BitConverter.GetBytes(aAuthChallengeData)[0] & 0xf;
        }

        /// <summary>
        /// calc the specified number of crc loops. Start with the concatenated value and apply
        /// the next cycle on the result.
        /// </summary>
        /// <param name="loops">number of loops</param>
        /// <param name="sendValue">array to work on</param>
        /// <returns></returns>
        private static uint CalcCrc(int loops, byte[] sendValue)
        {
            // With zero loops the result would be 0, but callers always pass at least 1.
            uint calcValue = 0;
            // The first pass hashes the combined input; each later pass hashes the 4 bytes of the
            // previous result. Example: 3 loops give CRC(CRC(CRC(input) bytes) bytes).
            for (int i = 0; i < loops; i++)
            {
                // calc crc on input data only
                calcValue = Crc32.Compute(sendValue);

                // next cycle
                sendValue = BitConverter.GetBytes(calcValue);
            }
            return calcValue;
        }

        private AuthenticateState StateChangedLogic(int aState)
        {
            // Values outside 0 to 6 fall back to NotReady, as 0 and 1 do.
            AuthenticateState returnState = AuthenticateState.NotReady;

            // react on state change and see if the adaption is needed
            switch (aState)
            {
                case 2:
                    {
                        returnState = AuthenticateState.ReadyForAuthentication;
                    }
                    break;
                case 6:
                    {
                        returnState = AuthenticateState.WaitForUserEntry;

                    }
                    break;
                case 3:
                    {
                        returnState = AuthenticateState.ChallengeReady;
                    }
                    break;
                case 5: // from challange ready
                    {
                        returnState = AuthenticateState.AuthenticationFailed;
                    }
                    break;
                case 4: // from challange ready
                    {
                        // Status 4 means Authenticated unless the machine is still in NotReady, in
                        // which case it goes to ReadyForAuthentication so the user id check runs
                        // first.
                        returnState = _StateMachine.IsInState(AuthenticateState.NotReady) ? AuthenticateState.ReadyForAuthentication : AuthenticateState.Authenticated;
                    }
                    break;
                case 0: // from not ready
                case 1:
                    {
                        returnState = AuthenticateState.NotReady;
                    }
                    break;

            }
            return returnState;
        }
        private void AuthenticationExit()
        {
        }

        private void AuthenticationEntry()
        {
        }

        /// <summary>
        /// Entry action of ReadyForAuthentication. A missing or zero active user leads to writing
        /// this user id, a match reports success directly, and a different active user reports
        /// failure.
        /// </summary>
        private void GetAuthenticatedUsedId()
        {
            const uint USER_ID_Authenticated_Guid = 0x81E00003U; // 2178940931

            Int32Parameter active_SUT_ID = new Int32Parameter
            {
                DataType = ParameterDataType.Int32,
                Guid = USER_ID_Authenticated_Guid,
                Int32ParamTypeRef = new Int32ParameterType()
            };

            Int32Parameter valueResult;
            int tryCounter = 0; // WORKAROUND
            // Reads up to six times: the counter reaches 6 after the sixth null result and ends
            // the loop.
            do
            {
                valueResult = _AuthenticationAccess.ReadParameterValue(active_SUT_ID) as Int32Parameter;
                tryCounter++; // WORKAROUND
            } while ((valueResult == null) && (tryCounter <= 5));

            if ((valueResult == null) || (valueResult.ActualValue == 0))
            {
                SendUserId((int)_UserId);
            }
            else if (valueResult.ActualValue == _UserId)
            {
                OnOnAuthenticated(true, _AuthenticationState.ActualValue);
            }
            else
            {
                OnOnAuthenticated(false, _AuthenticationState.ActualValue);
            }
        }

        private void NotReadyEntry()
        {
        }

        #endregion

        #region inherited overrides

        /// <include file='ProgrammerInterfaceProvider.doc.xml' path='ProgrammerInterfaceProvider/Methods/Authentication/*'/>
        public Task Authentication(uint aUserId)
        {
            // Stored before the task starts so the entry actions see this id.
            _UserId = aUserId;

            // The task uses the instance's single token source, which AuthFailed and Authenticated
            // cancel.
            return Task.Factory.StartNew(AuhenticationTask, AuthenticationTokenSource.Token,
                TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <summary>
        /// Runs on its own long-running thread and blocks until the token is cancelled, so the
        /// returned Task completes only after an authentication result.
        /// </summary>
        private void AuhenticationTask()
        {
            UnsubscribePreviousSubscription();

            // Status polling starts after 1000 ms and repeats every 550 ms; Dispose stops this
            // timer.
            _Timer = new Timer(ReadAuthenticationState, null, 1000, 550);

            AuthenticationTokenSource.Token.WaitHandle.WaitOne();
        }

        /// <summary>
        /// Returns without writing when no access object is set; the write result is reported to
        /// WriteParamDone.
        /// </summary>
        private void SendUserId(int aUserId)
        {
            if (_AuthenticationAccess == null)
            {
                return;
            }

            Int32Parameter auth_UserId = new Int32Parameter
            {
                DataType = ParameterDataType.Int32,
                ActualValue = aUserId,
                PendingWriteValue = aUserId,
                Int32ParamTypeRef = new Int32ParameterType()
            };
            // IsRemote selects which of the two user id parameters receives the id.
            auth_UserId.Guid = IsRemote ? unchecked((uint)-2116026359)/*2178940937*/ : unchecked((uint)-2116026365); // 2178940931

            _AuthenticationAccess.WriteParameterValue(auth_UserId);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// The first call disposes the timers and token source and clears the state machine and
        /// status parameter. The handler cleanup below runs on every call, even after the first.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                _Disposed = true;
                if (disposing)
                {
                    if (_Timer != null)
                    {
                        _Timer.Dispose();
                    }
                    _Timer = null;
                    if (AuthenticationTokenSource != null)
                    {
                        AuthenticationTokenSource.Dispose();
                    }
                    AuthenticationTokenSource = null;
                    if (_ChallengeDataTimeoutRead != null)
                    {
                        _ChallengeDataTimeoutRead.Dispose();
                        _ChallengeDataTimeoutRead = null;
                    }
                }
                _AuthenticationState = null;
                _StateMachine = null;
            }
            // Removes every subscriber so that later events reach no one.
            if (OnAuthenticated != null)
            {
                foreach (AuthenticationEvent s in OnAuthenticated.GetInvocationList())
                {
                    OnAuthenticated -= s;
                }
            }
            if (AuthenticationLost != null)
            {
                foreach (EventHandler e in AuthenticationLost.GetInvocationList())
                {
                    AuthenticationLost -= e;
                }
            }
        }

        protected virtual void OnOnAuthenticated(bool aauthenticated, int error)
        {
            AuthenticationEvent handler = OnAuthenticated;
            if (handler != null)
            {
                handler(aauthenticated, error);
            }
        }

        protected virtual void OnAuthenticationLost()
        {
            // Silent suppresses only AuthenticationLost; OnAuthenticated is still raised.
            if (!_Disabled)
            {
                if (AuthenticationLost != null)
                {
                    AuthenticationLost(this, EventArgs.Empty);
                }
            }
        }

        #endregion
    }
}
