namespace DORRIFEN.DataTypes.Events
{
    /// <summary>
    /// Marks the program's own events of the event aggregator.
    /// </summary>
    public interface IEconEvent
    {
    }
}
