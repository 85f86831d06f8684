namespace DORRIFEN.DataTypes.Interfaces.Composite
{
    /// <summary>
    /// Marks a view that can be shown as the child of a composite (full-screen) parent.
    /// </summary>
    public interface ICompositeView
    {
    }
}
