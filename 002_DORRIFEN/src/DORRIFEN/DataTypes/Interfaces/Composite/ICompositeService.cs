using System.Windows.Controls;

namespace DORRIFEN.DataTypes.Interfaces.Composite
{
    /// <summary>
    /// Shows a parent view in a region with a child view inside it.
    /// </summary>
    public interface ICompositeService
    {
        void ShowCompositeViews<TParentType, TChildType>(string regionName)
            where TParentType : UserControl
            where TChildType : ICompositeView;

        void ShowCompositeViews<TParentType, TChildType>(string regionName, bool isCloseVisible)
            where TParentType : UserControl
            where TChildType : ICompositeView;
    }
}
