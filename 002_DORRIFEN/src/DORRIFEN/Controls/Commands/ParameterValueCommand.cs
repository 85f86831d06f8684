using System.Windows.Input;
using DORRIFEN.Logic;

namespace DORRIFEN.Controls.Commands
{
    /// <summary>
    /// This class provides ParameterValueCommand links which are used to react on parameter change commands
    /// Only parameter can perform this command and catching these events is used in the printerSettings pages to show the unsaved changes
    /// </summary>
    public static class ParameterValueCommand
    {
        /// <summary>
        /// The three commands are created once in the static constructor and shared across the
        /// application.
        /// </summary>
        static readonly RoutedUICommand _changeDefaultParameter;

        public static RoutedUICommand ParameterHasChangedToDefault
        {
            get
            {
                return _changeDefaultParameter;
            }
        }

        static readonly RoutedUICommand _changeParameterValue;

        public static RoutedUICommand ParameterHasChanged
        {
            get
            {
                return _changeParameterValue;
            }
        }

        static readonly RoutedUICommand _changeParameterUndo;

        public static RoutedUICommand ParameterUndone
        {
            get
            {
                return _changeParameterUndo;
            }
        }

        /// <summary>
        /// The names are the identifiers used when matching commands, so they must stay distinct.
        /// </summary>
        static ParameterValueCommand()
        {
            // Create the parameter unit changed value command
            _changeParameterValue = new RoutedUICommand("Parameter has changed", "changeParameter", typeof(ParameterValueCommand));

            // Create the parameter unit changed to default command
            _changeDefaultParameter = new RoutedUICommand("Parameter has changed to default", "changeDefaultParameter", typeof(ParameterValueCommand));

            // Create the parameter unit changed undone command
            _changeParameterUndo = new RoutedUICommand("Parameter value undone", "changeParameterUndo", typeof(ParameterValueCommand));
        }
    }
}
