/*
 * Tracks the connected system's programmer state by reading a state parameter through an
 * IDeviceAccess, either on a timer or while waiting after a trigger. The read arrives in
 * OnReadParameter, the handler registered on the device access. A changed state runs the old
 * state's exit action, then the new state's entry action, then tells subscribed observers and
 * OnStateChanged. State changes are requested by writing a trigger value to the same parameter,
 * and the blocking Enter methods then poll until the reported state matches. The static factories
 * build one handler per connection type and make it the shared instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Logic.ProgrammerAccess;
using DORRIFEN.Communication.BluetoothAccess;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.Communication.RemoteAccess;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// The programmer access state machine of the connected system: reads the device state through
    /// <see cref="DeviceAccess"/> (polled while started), sends the triggers that change it, runs the
    /// entry and exit actions and tells its observers of each new state.
    /// </summary>
    public class ProgrammerStateMachineHandler : IProgrammerStateMachine, IDisposable
    {
        /// <summary>
        /// Parameter id handed to the device access; the CAN and remote accesses take the state from
        /// their own index and ignore it.
        /// </summary>
        private const uint ProgrammerStateParameter = 0;
        /// <summary>
        /// Blocking waits poll at most 50 times with 100 ms sleeps between, so EnterState gives up
        /// after roughly 5 seconds plus read time.
        /// </summary>
        private const int StateWaitCount = 50;
        private const int StateWaitPeriod = 100;

        /// <summary>
        /// Set by Create for each new connection, replacing any earlier handler; cleared only by
        /// Dispose of that same handler.
        /// </summary>
        private static ProgrammerStateMachineHandler _instance;

        /// <summary>
        /// Also serves as its own lock, so Subscribe's add and the copy in OnReadParameter don't
        /// overlap.
        /// </summary>
        private readonly List<IObserver<StateInfo>> _observers = new List<IObserver<StateInfo>>();
        /// <summary>
        /// Guards only the read-and-set of CurrentState, so two reads arriving together can't both
        /// see the same old state and run the actions twice.
        /// </summary>
        private readonly object _stateLock = new object();
        private IDeviceAccess _deviceAccess;
        private Timer _timer;
        /// <summary>
        /// When true the timer keeps ticking but ReadState skips the read; blocking EnterState
        /// calls still poll.
        /// </summary>
        private bool _paused;

        /// <summary>
        /// Entry actions of the main states are events, while exit actions and the wait and
        /// not-ready entries are single delegates; RunAction picks one by state and direction.
        /// </summary>
        public event EventHandler OutputInhibitedEntryAction;

        public event EventHandler DriveInhibitedEntryAction;

        public event EventHandler NormalEntryAction;

        public event EventHandler ConfigurableEntryAction;

        public event EventHandler WaitForPowerEntryAction;

        public event EventHandler WaitForSwUpdateEntryAction;

        public event EventHandler ReadyForSwUpdateEntryAction;

        public event StateInfoDelegate OnStateChanged;

        public Action OutputInhibitedExitAction { get; set; }

        public Action WaitForOutputInhibitedEntryAction { get; set; }

        public Action WaitForOutputInhibitedExitAction { get; set; }

        public Action DriveInhibitedExitAction { get; set; }

        public Action WaitForDriveInhibitedExitAction { get; set; }

        public Action WaitForDriveInhibitedEntryAction { get; set; }

        public Action NormalExitAction { get; set; }

        public Action ConfigurableExitAction { get; set; }

        public Action WaitForPowerExitAction { get; set; }

        public Action WaitForSwUpdateExitAction { get; set; }

        public Action NotReadyExitAction { get; set; }

        public Action NotReadyEntryAction { get; set; }

        public Action ReadyForSwUpdateExitAction { get; set; }

        /// <summary>
        /// Starts as UnknownState, which RunAction has no case for, so the first reported state
        /// runs only its entry action.
        /// </summary>
        public State CurrentState { get; private set; } = State.UnknownState;

        /// <summary>
        /// The state machine of the connected system; null once disposed.
        /// </summary>
        public IProgrammerStateMachine ProgrammersStateMachine { get; set; }

        /// <summary>
        /// Setting it unregisters OnReadParameter from the previous access and registers it on the
        /// new one; null just detaches.
        /// </summary>
        public IDeviceAccess DeviceAccess
        {
            get { return _deviceAccess; }
            set
            {
                _deviceAccess?.RemoveReadParameterHandler(OnReadParameter);
                _deviceAccess = value;
                _deviceAccess?.SetReadParameterHandler(OnReadParameter);
            }
        }

        /// <summary>
        /// Creates the handler of a CAN connection; it becomes the one <see cref="GetInstance"/> gives.
        /// </summary>
        public static ProgrammerStateMachineHandler CreateHandler(CanProxy proxy)
        {
            // The CAN interface is used as the device access directly, while Bluetooth and remote
            // connections are wrapped in an adapter.
            return Create(proxy.Interface);
        }

        /// <summary>
        /// Creates the handler of a Bluetooth connection.
        /// </summary>
        public static ProgrammerStateMachineHandler CreateHandler(BthProxy proxy)
        {
            return Create(new BthProgrammerAccess(proxy.Interface));
        }

        /// <summary>
        /// Creates the handler of a remote connection, reading and setting the state through the
        /// remote client.
        /// </summary>
        public static ProgrammerStateMachineHandler CreateHandler(RemoteProxy proxy)
        {
            return Create(new ProgrammersStatemachineRemoteDeviceAccess(proxy.Gobex));
        }

        /// <summary>
        /// The handler of the connected system, or null when none is connected.
        /// </summary>
        public static ProgrammerStateMachineHandler GetInstance()
        {
            // Null until a CreateHandler call, and again after that handler is disposed.
            return _instance;
        }

        public State GetActualProgrammerState()
        {
            return CurrentState;
        }

        /// <summary>
        /// Fires the normal trigger and returns at once; the blocking variant below waits up to the
        /// poll limit.
        /// </summary>
        public void CallTriggerNormalMode()
        {
            EnterStateNormal(false);
        }

        public void CallTriggerNormalModeBlocking()
        {
            EnterStateNormal(true);
        }

        public void ProgrammerStateMachineStart(int readStatePeriod)
        {
            Start(readStatePeriod);
        }

        public void ProgrammerStateMachineStop()
        {
            Stop();
        }

        /// <summary>
        /// True when the current state does not let a parameter of the access mode be written, so
        /// the state must change first (<see cref="DoChangeProgrammerStateAsync"/>). The
        /// configurable state allows both inhibit modes (CONFIGURABLE is DRIVE_INHIBIT |
        /// OUTPUT_INHIBIT); ALWAYS never needs a change.
        /// </summary>
        public bool ProgrammerStateHasToChange(EAccessMode accessMode)
        {
            // Example: DRIVE_INHIBIT gives false in Configurable and true in Normal; PROGRAMMING
            // is treated like CONFIGURABLE, and unknown modes report that no change is needed.
            switch (accessMode)
            {
                case EAccessMode.EE_ACCESS_MODE_ALWAYS:
                    return false;
                case EAccessMode.EE_ACCESS_MODE_DRIVE_INHIBIT:
                    return !IsInState(State.DriveInhibited) && !IsInState(State.Configurable);
                case EAccessMode.EE_ACCESS_MODE_OUTPUT_INHIBIT:
                    return !IsInState(State.OutputInhibited) && !IsInState(State.Configurable);
                case EAccessMode.EE_ACCESS_MODE_CONFIGURABLE:
                case EAccessMode.EE_ACCESS_MODE_PROGRAMMING:
                    return !IsInState(State.Configurable);
                case EAccessMode.EE_ACCESS_MODE_POWER_CYCLE_REQ:
                    return !IsInState(State.WaitForPowerCycle);
                default:
                    return false;
            }
        }

        public Task<bool> DoChangeProgrammerStateAsync(EAccessMode accessMode)
        {
            // Runs the blocking EnterAccessMode on a pool thread, so callers can await the wait of
            // up to about 5 seconds.
            return Task.Run(() => EnterAccessMode((uint)accessMode));
        }

        public bool Start(int readStatePeriod = 3000)
        {
            // Any running timer is disposed first, so repeated Start calls leave one timer; Start
            // also clears a pause.
            Stop();
            _paused = false;
            // Due time 0 reads the state at once, then every readStatePeriod ms (3000 by default);
            // timer callbacks run on pool threads, so a read may overlap a blocking EnterState.
            _timer = new Timer(_ => ReadState(), null, 0, readStatePeriod);
            return true;
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Continue()
        {
            _paused = false;
        }

        public void Dispose()
        {
            // Stops polling and detaches from the device access before clearing the shared
            // instance.
            Stop();
            DeviceAccess = null;
            ProgrammersStateMachine = null;
            // Clears _instance only while it still points to this handler, so disposing an older
            // handler leaves a newer connection's handler in place.
            Interlocked.CompareExchange(ref _instance, null, this);
        }

        public IDisposable Subscribe(IObserver<StateInfo> observer)
        {
            lock (_observers)
            {
                // A repeat Subscribe of the same observer adds nothing but still returns an
                // Unsubscriber over the same list.
                if (!_observers.Contains(observer))
                {
                    _observers.Add(observer);
                }
            }

            return new Unsubscriber<StateInfo>(_observers, observer);
        }

        public bool IsInState(State aState)
        {
            return CurrentState == aState;
        }

        public bool DoFireTrigger(Trigger aTrigger)
        {
            // Only a return of 1 from SetParameterValue counts as accepted; with no device access
            // nothing is sent and the result is false.
            return _deviceAccess != null && _deviceAccess.SetParameterValue(ProgrammerStateParameter, (uint)aTrigger) == 1;
        }

        public bool EnterStateConfigurable(bool blocking = true)
        {
            return EnterState(Trigger.SetStateConfigurable, State.Configurable, blocking);
        }

        public bool EnterStatePowerCycleRequired(bool blocking = true)
        {
            return EnterState(Trigger.SetStatePowerCycleRequired, State.WaitForPowerCycle, blocking);
        }

        public bool EnterStateSoftwareUpdate(bool blocking = true)
        {
            return EnterState(Trigger.SetStateSwUpdate, State.ReadyForSwUpdate, blocking);
        }

        public bool EnterStateNormal(bool blocking = true)
        {
            return EnterState(Trigger.SetStateNormal, State.Normal, blocking);
        }

        public bool EnterStateDriveInhibit(bool blocking = true)
        {
            return EnterState(Trigger.RequestDriveInhibit, State.DriveInhibited, blocking);
        }

        public bool EnterStateOutputInhibit(bool blocking = true)
        {
            return EnterState(Trigger.RequestOutputInhibit, State.OutputInhibited, blocking);
        }

        /// <summary>
        /// Enters the state that gives the access mode (EAccessMode value); false for an unknown mode.
        /// </summary>
        public bool EnterAccessMode(uint state)
        {
            // ALWAYS maps to Normal, and PROGRAMMING shares Configurable with CONFIGURABLE; each
            // call here blocks.
            switch ((EAccessMode)state)
            {
                case EAccessMode.EE_ACCESS_MODE_ALWAYS:
                    return EnterStateNormal();
                case EAccessMode.EE_ACCESS_MODE_DRIVE_INHIBIT:
                    return EnterStateDriveInhibit();
                case EAccessMode.EE_ACCESS_MODE_OUTPUT_INHIBIT:
                    return EnterStateOutputInhibit();
                case EAccessMode.EE_ACCESS_MODE_CONFIGURABLE:
                case EAccessMode.EE_ACCESS_MODE_PROGRAMMING:
                    return EnterStateConfigurable();
                case EAccessMode.EE_ACCESS_MODE_POWER_CYCLE_REQ:
                    return EnterStatePowerCycleRequired();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Enters the given state (State value); false for a state that no trigger leads to.
        /// </summary>
        public bool EnterProgrammerState(uint state)
        {
            // ReadyForSwUpdate is reachable here though EnterAccessMode has no mode for it; the
            // wait, not-ready and unknown states fall to default.
            switch ((State)state)
            {
                case State.Normal:
                    return EnterStateNormal();
                case State.DriveInhibited:
                    return EnterStateDriveInhibit();
                case State.OutputInhibited:
                    return EnterStateOutputInhibit();
                case State.Configurable:
                    return EnterStateConfigurable();
                case State.WaitForPowerCycle:
                    return EnterStatePowerCycleRequired();
                case State.ReadyForSwUpdate:
                    return EnterStateSoftwareUpdate();
                default:
                    return false;
            }
        }

        private static ProgrammerStateMachineHandler Create(IDeviceAccess deviceAccess)
        {
            // The object initializer goes through the DeviceAccess setter, so OnReadParameter is
            // registered before the handler is published.
            var handler = new ProgrammerStateMachineHandler { DeviceAccess = deviceAccess };
            // The handler serves as its own ProgrammersStateMachine until Dispose sets it to null.
            handler.ProgrammersStateMachine = handler;
            _instance = handler;
            return handler;
        }

        /// <summary>
        /// Sends the trigger; blocking, waits until the device reports the target state.
        /// </summary>
        private bool EnterState(Trigger trigger, State target, bool blocking)
        {
            // A refused or unsent trigger ends the call at once with false, blocking or not.
            if (!DoFireTrigger(trigger))
            {
                return false;
            }

            // Non-blocking calls skip the loop; blocking ones read and check before each sleep, so
            // a state already reached on the first read returns without sleeping.
            for (var i = 0; blocking && i < StateWaitCount; i++)
            {
                // The returned value is ignored; the wait relies on this read reaching
                // OnReadParameter, which updates CurrentState.
                _deviceAccess?.GetParameterValue(ProgrammerStateParameter);
                if (IsInState(target))
                {
                    return true;
                }

                Thread.Sleep(StateWaitPeriod);
            }

            // False when blocking and the target never appeared; true when not blocking, because
            // the trigger was accepted.
            return !blocking;
        }

        private void ReadState()
        {
            if (!_paused)
            {
                _deviceAccess?.GetParameterValue(ProgrammerStateParameter);
            }
        }

        private void OnReadParameter(object sender, BaseParameter param)
        {
            // The state is taken from the parameter's value cast through uint, which needs the
            // parameter to be an Int32Parameter.
            var state = (State)(uint)((Int32Parameter)param).ActualValue;
            State old;
            lock (_stateLock)
            {
                old = CurrentState;
                // A repeated read of the same state returns early, so actions and notifications
                // run only on a change.
                if (old == state)
                {
                    return;
                }

                CurrentState = state;
            }

            // The old state's exit runs before the new state's entry, outside the lock, on
            // whichever thread delivered the read.
            RunAction(old, StateAction.ActionOnExit);
            RunAction(state, StateAction.ActionOnEntry);
            var info = new StateInfo { TriggeredState = state };
            // Observers are copied under lock, so one that subscribes during OnNext doesn't change
            // the list being iterated.
            IObserver<StateInfo>[] observers;
            lock (_observers)
            {
                observers = _observers.ToArray();
            }

            foreach (var observer in observers)
            {
                observer.OnNext(info);
            }

            // Raised after all observers, with the same StateInfo.
            OnStateChanged?.Invoke(info);
        }

        private void RunAction(State state, StateAction action)
        {
            // States without a case, such as UnknownState, run no action.
            switch (state)
            {
                case State.OutputInhibited:
                    Run(action, OutputInhibitedExitAction, OutputInhibitedEntryAction);
                    break;
                // The wait and not-ready states have Action delegates for both directions, so they
                // are invoked directly rather than through Run.
                case State.WaitForOutputInhibited:
                    (action == StateAction.ActionOnExit ? WaitForOutputInhibitedExitAction : WaitForOutputInhibitedEntryAction)?.Invoke();
                    break;
                case State.DriveInhibited:
                    Run(action, DriveInhibitedExitAction, DriveInhibitedEntryAction);
                    break;
                case State.WaitForDriveInhibited:
                    (action == StateAction.ActionOnExit ? WaitForDriveInhibitedExitAction : WaitForDriveInhibitedEntryAction)?.Invoke();
                    break;
                case State.Normal:
                    Run(action, NormalExitAction, NormalEntryAction);
                    break;
                case State.Configurable:
                    Run(action, ConfigurableExitAction, ConfigurableEntryAction);
                    break;
                case State.WaitForPowerCycle:
                    Run(action, WaitForPowerExitAction, WaitForPowerEntryAction);
                    break;
                case State.WaitForSwUpdate:
                    Run(action, WaitForSwUpdateExitAction, WaitForSwUpdateEntryAction);
                    break;
                case State.NotReady:
                    (action == StateAction.ActionOnExit ? NotReadyExitAction : NotReadyEntryAction)?.Invoke();
                    break;
                case State.ReadyForSwUpdate:
                    Run(action, ReadyForSwUpdateExitAction, ReadyForSwUpdateEntryAction);
                    break;
            }
        }

        private void Run(StateAction action, Action exit, EventHandler entry)
        {
            // Exit delegates take no arguments; entry events are raised with this handler as
            // sender and empty args.
            if (action == StateAction.ActionOnExit)
            {
                exit?.Invoke();
            }
            else
            {
                entry?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
