/*
 * Defines a state machine that callers start, pause and stop, move with Trigger values or
 * EnterState calls, and watch through per-state entry and exit hooks or an IObserver subscription.
 * State holds device states, aliases that share their numbers, and link-only states from 16 up.
 */
using System;
using Core.Logic.ProgrammerAuthentication;
using Jalvetia.Econ.Core.DataModel;

namespace Core.Logic.ProgrammerAccess
{
  public delegate void StateInfoDelegate(StateInfo stateInfo);

  public interface IProgrammerStateMachine
  {
    /// <summary>
    /// Every exit hook and three entry hooks are single Action properties, so assigning one
    /// replaces the earlier delegate. The other entry hooks are events, which take many
    /// subscribers.
    /// </summary>
    Action OutputInhibitedExitAction { get; set; }
    event EventHandler OutputInhibitedEntryAction;
    Action WaitForOutputInhibitedEntryAction { get; set; }
    Action WaitForOutputInhibitedExitAction { get; set; }
    Action DriveInhibitedExitAction { get; set; }
    event EventHandler DriveInhibitedEntryAction;
    Action WaitForDriveInhibitedExitAction { get; set; }
    Action WaitForDriveInhibitedEntryAction { get; set; }
    Action NormalExitAction { get; set; }
    event EventHandler NormalEntryAction;
    Action ConfigurableExitAction { get; set; }
    event EventHandler ConfigurableEntryAction;
    Action WaitForPowerExitAction { get; set; }
    event EventHandler WaitForPowerEntryAction;
    Action WaitForSwUpdateExitAction { get; set; }
    event EventHandler WaitForSwUpdateEntryAction;
    Action NotReadyExitAction { get; set; }
    Action NotReadyEntryAction { get; set; }
    Action ReadyForSwUpdateExitAction { get; set; }
    event EventHandler ReadyForSwUpdateEntryAction;
    State CurrentState { get; }
    /// <summary>
    /// The 3000 default is compiled into each caller, so a changed default reaches a caller only
    /// when that caller is rebuilt.
    /// </summary>
    bool Start(int readStatePeriod = 3000);
    void Stop();
    IDeviceAccess DeviceAccess { get; set; }
    /// <summary>
    /// Dispose and Subscribe are declared here directly rather than inherited from IDisposable or
    /// IObservable&lt;StateInfo&gt;, so this interface type alone cannot go in a using statement.
    /// </summary>
    void Dispose();
    IDisposable Subscribe(IObserver<StateInfo> observer);
    bool IsInState(State aState);
    bool DoFireTrigger(Trigger aTrigger);
    bool EnterStateConfigurable(bool blocking = true);
    bool EnterStatePowerCycleRequired(bool blocking = true);
    bool EnterStateSoftwareUpdate(bool blocking = true);
    bool EnterStateNormal(bool blocking = true);
    bool EnterStateDriveInhibit(bool blocking = true);
    bool EnterStateOutputInhibit(bool blocking = true);
    void Pause();
    void Continue();
    bool EnterAccessMode(UInt32 state);
    bool EnterProgrammerState(UInt32 state);
  }

  /// <summary>
  /// Several names share one value, so a switch can hold only one case per value, and ToString on a
  /// shared value may return any of its names.
  /// </summary>
  public enum State : uint
  {
    Init = 0,
    Configurable = 1,
    WaitForSwUpdate = 10,
    ReadyForSwUpdate = 2,
    WaitForPowerCycle = 3,
    OutputInhibited = 4,
    DriveInhibited = 5,
    Normal = 6,
    NotReady = 11,
    WaitForConfigurable = 12,
    WaitForDriveInhibited = 13,
    WaitForOutputInhibited = 14,
    UnknownState = 15,

    // The same states under the names the main window's view model uses.
    Unknown = UnknownState,
    Disconnected = Init,
    NotProvisioned = Configurable,
    Programming = Configurable,
    HostConfigTransActive = Configurable,
    HostModeActive = DriveInhibited,
    HostFunctionModeActive = OutputInhibited,
    Walk = Normal,
    // The names the parameter overview uses: every parameter writable; waiting for a power cycle, nothing writable.
    FullMode = Configurable,
    ReadOnlyPowerCycle = WaitForPowerCycle,

    // States of the link that the view model colours; no device reports them.
    Connected = 16,
    DataReady = 17,
    WaitingForReportingResult = 18,
    ErrorWhileUploadSetting = 19,
    Error = 20,
    DisconnectRequest = 21,
    ConnectionLost = 22
  }

  /// <summary>
  /// Members without a value count up from the one before: SetStateSwUpdate is 1, ForceDriveInhibit
  /// is 4 and RequestNotReady is 15. The values 5, 6, 8 and 9 are unused.
  /// </summary>
  public enum Trigger : uint
  {
    SetStateUndefined = 0,
    SetStateSwUpdate,
    SetStatePowerCycleRequired,
    SetStateNormal,
    ForceDriveInhibit,
    ForceOutputInhibit = 7,
    SetStateConfigurable = 10,
    RequestDriveInhibit,
    RequestOutputInhibit,
    RequestStateConfigurable,
    RequestStateNormal,
    RequestNotReady
  }

  public enum StateAction : uint
  {
    ActionOnEntry = 0,
    ActionOnExit = 1
  }
}
