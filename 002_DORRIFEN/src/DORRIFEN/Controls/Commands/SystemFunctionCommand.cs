/*
 * Checks that a command parameter is a defined SystemFunctionCommandTypes value and forwards it to
 * the assigned Function. A parameter of any other type, or an undefined numeric value, becomes
 * DoNothing, so CanExecute returns false for it.
 */
using System;
using System.Collections;
using System.Linq;
using DORRIFEN.Logic;
using DORRIFEN.Utilities;

namespace DORRIFEN.Controls.Commands
{
    /// <summary>
    /// Command for the system functions
    /// </summary>
    public class SystemFunctionCommand : BaseCommand
    {
        public Func<SystemFunctionCommandTypes, bool> Function { get; set; }

        public override bool CanExecute(object aParameter)
        {
            return GetCommandType(aParameter) != SystemFunctionCommandTypes.DoNothing;
        }

        /// <summary>
        /// Execute does not check CanExecute itself, so a direct call with a bad parameter still
        /// invokes Function with DoNothing.
        /// </summary>
        public override void Execute(object parameter)
        {
            Function?.Invoke(GetCommandType(parameter));
        }

        private SystemFunctionCommandTypes GetCommandType(object parameter)
        {
            if (parameter is SystemFunctionCommandTypes)
            {
                SystemFunctionCommandTypes prameter = (SystemFunctionCommandTypes)parameter;
                if (((IEnumerable)Enum.GetValues(typeof(SystemFunctionCommandTypes))).Cast<SystemFunctionCommandTypes>().Any(value => prameter == value))
                {
                    return (SystemFunctionCommandTypes)parameter;
                }
            }

            return SystemFunctionCommandTypes.DoNothing;
        }
    }
}
