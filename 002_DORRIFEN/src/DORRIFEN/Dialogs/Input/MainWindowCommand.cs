/*
 * ICommand that maps a MainWindowCommandTyps parameter to a call to Function, and reports
 * CanExecute false when the parameter maps to DoNothing.
 */
using System;
using System.Linq;
using DORRIFEN.Logic;

namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Object Reference to Comand communucations within the MainWindow
    /// </summary>
    public class MainWindowCommand : BaseCommand
    {
        public Func<MainWindowCommandTyps, bool> Function 
        { 
            get;
            set; 
        }

        public override bool CanExecute(object aParameter)
        {
            // Non-enum parameters and undefined numeric casts both become DoNothing, so they
            // disable the command.
            return GetCommandType(aParameter) != MainWindowCommandTyps.DoNothing;
        }

        /// <summary>
        /// An invalid parameter still invokes Function with DoNothing, and the delegate's bool
        /// result is ignored.
        /// </summary>
        public override void Execute(object aParameter)
        {
            if (Function != null)
            {
                Function(GetCommandType(aParameter));
            }

        }

        /// <summary>
        /// Enum.GetValues rules out casts that pass the is test but name no member of
        /// MainWindowCommandTyps.
        /// </summary>
        private MainWindowCommandTyps GetCommandType(object aParameter)
        {
            // Convert parameter value to internal enum
            if (aParameter is MainWindowCommandTyps)
            {
                MainWindowCommandTyps prameter = (MainWindowCommandTyps)aParameter;
                if (Enum.GetValues(typeof(MainWindowCommandTyps)).Cast<MainWindowCommandTyps>().Any(value => prameter == value))
                {
                    return prameter;
                }
            }

            // not found return empty
            return MainWindowCommandTyps.DoNothing;
        }
    }
}
