using System;
using System.Windows.Input;
using DORRIFEN.Controls.DataModel;
using DORRIFEN.Data;

namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Object passed to the MainWindwo EventHandler because of switching the Clock reference.
    /// </summary>
    public class ClockSettingCommandParam
    {
        /// <summary>
        /// Command the main window runs when the clock reference is switched.
        /// </summary>
        public ICommand ClockControlCommand
        {
            get;
            set;
        }

    }
}
