namespace DORRIFEN.DataTypes.Events
{
    /// <summary>
    /// Marks the program's own events
    /// </summary>
    public interface IEconEvent
    {
    }
}
