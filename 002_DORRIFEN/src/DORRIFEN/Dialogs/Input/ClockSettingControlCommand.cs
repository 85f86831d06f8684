/*
 * ICommand that turns a ClockSettingControlCommandTyps parameter into a call to the Function
 * delegate; CanExecute is false for anything that is not a defined value of that enum.
 */
using System;
using System.Linq;
using DORRIFEN.Logic;

namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Object Reference to Comand communucations within the ClockSettingsWindow.
    /// </summary>
    public class ClockSettingControlCommand : BaseCommand
    {
        public Func<ClockSettingControlCommandTyps, bool> Function
        {
            get;
            set;
        }

        /// <summary>
        /// Non-enum parameters and undefined numeric casts both map to Empty, which disables the
        /// command.
        /// </summary>
        public override bool CanExecute(object aParameter)
        {
            return GetCommandType(aParameter) != ClockSettingControlCommandTyps.Empty;
        }

        /// <summary>
        /// Execute does not check CanExecute: an invalid parameter still calls Function, with
        /// Empty, and the delegate's bool result is discarded.
        /// </summary>
        public override void Execute(object aParameter)
        {
            if (Function != null)
            {
                Function(GetCommandType(aParameter));
            }

        }

        /// <summary>
        /// The Enum.GetValues check rejects values such as (ClockSettingControlCommandTyps)999 that
        /// pass the is test but match no member.
        /// </summary>
        private ClockSettingControlCommandTyps GetCommandType(object aParameter)
        {
            // Convert parameter value to internal enum
            if (aParameter is ClockSettingControlCommandTyps)
            {
                ClockSettingControlCommandTyps prameter = (ClockSettingControlCommandTyps)aParameter;
                if (Enum.GetValues(typeof(ClockSettingControlCommandTyps)).Cast<ClockSettingControlCommandTyps>().Any(value => prameter == value))
                {
                    return prameter;
                }
            }

            // not found return empty
            return ClockSettingControlCommandTyps.Empty;
        }
    }
}
