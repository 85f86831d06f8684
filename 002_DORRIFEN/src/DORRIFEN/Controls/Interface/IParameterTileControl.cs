using System.Windows.Input;

namespace DORRIFEN.Controls.Interface
{
    /// <summary>
    /// The content of a ParameterTileView: it handles the tile's default and undo commands.
    /// </summary>
    public interface IParameterTileControl
    {
        void SetDefaultSetting(object sender, ExecutedRoutedEventArgs e);

        void Undo(object sender, ExecutedRoutedEventArgs e);
    }
}
