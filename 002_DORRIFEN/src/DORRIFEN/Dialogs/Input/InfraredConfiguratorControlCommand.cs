/*
 * Passes an InfraredConfiguratorControlCommandTypes parameter on to the Function delegate, and
 * refuses or ignores parameters of any other type.
 */
using System;
using DORRIFEN.Logic;

namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// The command the infrared configurator's buttons send, with an
    /// InfraredConfiguratorControlCommandTypes value as parameter.
    /// </summary>
    public class InfraredConfiguratorControlCommand : BaseCommand
    {
        public Func<InfraredConfiguratorControlCommandTypes, bool> Function
        {
            get;
            set;
        }

        public override bool CanExecute(object aParameter)
        {
            return aParameter is InfraredConfiguratorControlCommandTypes;
        }

        public override void Execute(object aParameter)
        {
            // The bool that Function returns is dropped; while Function is unset, Execute does
            // nothing although CanExecute still reports true.
            if (Function != null && aParameter is InfraredConfiguratorControlCommandTypes commandType)
            {
                Function(commandType);
            }
        }
    }
}
