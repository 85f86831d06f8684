using System;

namespace DORRIFEN.DataTypes.Interfaces.Composite
{
    /// <summary>
    /// The parent of a composite: it hosts the child view and closes the whole composite.
    /// </summary>
    public interface ICompositeParent
    {
        event Action RequestClose;

        bool IsCloseVisible { get; set; }

        void Close();
    }
}
