namespace Core.Logic.ProgrammerAccess
{
    /// <summary>
    /// The state the programmer access state machine has reached, handed to its observers.
    /// </summary>
    public class StateInfo
    {
        public State TriggeredState { get; set; }
    }
}
