/*
 * Checks that a command parameter is a defined MioCommandTypes value and passes it to the assigned
 * Function. Any other parameter maps to DoNothing, which disables the command. Function's bool
 * result is discarded.
 */
using System;
using System.Collections;
using System.Linq;
using DORRIFEN.Logic;
using DORRIFEN.Utilities;

namespace DORRIFEN.Controls.Commands
{
    /// <summary>
    /// Command for Mio Support
    /// </summary>
    public class MioSupportCommand : BaseCommand
    {
        public Func<MioCommandTypes, bool> Function { get; set; }

        public override bool CanExecute(object aParameter)
        {
            return GetCommandType(aParameter) != MioCommandTypes.DoNothing;
        }

        public override void Execute(object aParameter)
        {
            Function?.Invoke(GetCommandType(aParameter));
        }

        private MioCommandTypes GetCommandType(object aParameter)
        {
            if (aParameter is MioCommandTypes)
            {
                MioCommandTypes prameter = (MioCommandTypes)aParameter;
                // Rejects numeric values cast to MioCommandTypes that are not defined members, for
                // example a cast from 99.
                if (((IEnumerable)Enum.GetValues(typeof(MioCommandTypes))).Cast<MioCommandTypes>().Any(value => prameter == value))
                {
                    return (MioCommandTypes)aParameter;
                }
            }

            return MioCommandTypes.DoNothing;
        }
    }
}
