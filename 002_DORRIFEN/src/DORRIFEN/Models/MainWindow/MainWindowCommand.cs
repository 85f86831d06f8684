using System;
using System.Linq;

using DORRIFEN.DataTypes.Enums.Command;
using DORRIFEN.Logic;

namespace DORRIFEN.Models.MainWindow
{
    /// <summary> Defines all cli commands functions for MainWindow </summary>
    public class MainWindowCommand : BaseCommand
    {
        /// <summary> Gets or sets function which are needed for cli call </summary>
        public Func<MainWindowCommandType, bool> Function { get; set; } = null;

        /// <summary> Defines the method that determines whether the enabled . </summary>
        /// <param name="parameter"> </param>
        /// <returns>
        ///   <c>true</c> if enabled; otherwise, <c>false</c> .
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            // Check correct button number
            return GetCommandType(parameter) != MainWindowCommandType.DoNothing;
        }

        /// <summary> Called when command is executed  </summary>
        /// <param name="parameter"> Passed parameter information </param>
        public override void Execute(object parameter)
        {
            // With no Function set, executing does nothing and never throws.
            Function?.Invoke(GetCommandType(parameter));
        }

        /// <summary> Converts command type string into enum of command type  </summary>
        /// <param name="parameter"> Parameter which describes command type as string </param>
        /// <returns> command type as enum </returns>
        private MainWindowCommandType GetCommandType(object parameter)
        {
            MainWindowCommandType commandTyp;

            // Only a boxed MainWindowCommandType passes; a string or int from XAML falls through
            // to DoNothing, which also makes CanExecute false.
            if (parameter is MainWindowCommandType)
            {
                commandTyp = (MainWindowCommandType)parameter;

                // A cast enum can hold any integer, so this keeps only values that are named
                // members; an unnamed value such as 999 maps to DoNothing.
                if ((from MainWindowCommandType value in Enum.GetValues(typeof(MainWindowCommandType)) where commandTyp == value select commandTyp).Any())
                {
                    return commandTyp;
                }
            }

            // DoNothing doubles as the "invalid" marker, so CanExecute disables the command for
            // it.
            return MainWindowCommandType.DoNothing;
        }
    }
}
