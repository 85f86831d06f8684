using System.Windows.Input;

namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Holds the command the infrared configurator's buttons bind to.
    /// </summary>
    public class InfraredConfiguratorCommandParam
    {
        public ICommand ControlCommand
        {
            get;
            set;
        }
    }
}
