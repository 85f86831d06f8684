/*
 * Shows any UI element inside a parameter tile through the ParameterContent dependency property.
 * When that property changes, the static callback puts the new element into the tile's content
 * control. If the element implements IParameterTileControl, the callback also routes the tile's
 * "changed to default" and "undone" commands to that element's SetDefaultSetting and Undo
 * handlers.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DORRIFEN.Controls.Commands;
using DORRIFEN.Controls.Interface;

namespace DORRIFEN.Controls {
    /// <summary>
    ///     Interaction logic for ParameterTileView.xaml
    /// </summary>
    public partial class ParameterTileView : TileViewBase {
        public static readonly DependencyProperty ParameterContentProperty =
            DependencyProperty.Register(
                "ParameterContent",
                typeof(UIElement),
                typeof(ParameterTileView),
                new PropertyMetadata(PropertyChangedCallback));

        public ParameterTileView() => InitializeComponent();

        public UIElement ParameterContent {
            get => (UIElement) GetValue(ParameterContentProperty);
            set => SetValue(ParameterContentProperty, value);
        }

        public static void PropertyChangedCallback(DependencyObject caller, DependencyPropertyChangedEventArgs e) {
            // Callers that are not a ParameterTileView are ignored.
            if (!(caller is ParameterTileView parentView))
                return;

            parentView.ParameterContentControl.Content = e.NewValue;

            // Elements that do not implement IParameterTileControl are still shown, but no command
            // bindings are added for them.
            if (e.NewValue is IParameterTileControl tileControl) {
                parentView.CommandBindings.Add(new CommandBinding(ParameterValueCommand.ParameterHasChangedToDefault, tileControl.SetDefaultSetting));
                parentView.CommandBindings.Add(new CommandBinding(ParameterValueCommand.ParameterUndone, tileControl.Undo));
            }
        }
    }
}
