/*
 * Each handler checks only that the Commands model exists, then forwards its event argument
 * unchanged to one of its commands. Events raised before the binding resolves are dropped.
 * Unloading runs two commands. The add-reference-function handler is the only one that passes
 * sender and data together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DORRIFEN.Models.SeatMainWindow;
using DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration;
using DORRIFEN.SeatConfiguration.MappingConfiguration;
using DORRIFEN.SeatConfiguration.Restrictions;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model;

namespace DORRIFEN.Views.Seat.Configuration
{
    /// <summary>
    /// The seat configuration screen: its view model (SeatConfigurationViewModel) is wired by name;
    /// the table views' events and the screen's loading and unloading go to the view model's
    /// commands.
    /// </summary>
    public partial class SeatConfigurationView : UserControl
    {
        /// <summary>
        /// A dependency property so it can be the target of the SeatCommands binding and follow a
        /// later DataContext change.
        /// </summary>
        public static readonly DependencyProperty CommandsProperty = DependencyProperty.Register(
            nameof(Commands), typeof(SeatConfigurationCommandsModel), typeof(SeatConfigurationView));

        public SeatConfigurationView()
        {
            InitializeComponent();
            // The path is resolved against the inherited DataContext, so Commands stays null until
            // a view model with SeatCommands arrives.
            SetBinding(CommandsProperty, new Binding("SeatCommands"));
        }

        public SeatConfigurationCommandsModel Commands
        {
            get { return (SeatConfigurationCommandsModel)GetValue(CommandsProperty); }
            set { SetValue(CommandsProperty, value); }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires again each time the view re-enters the visual tree, and each time runs
            // this command.
            Commands?.SeatMainWindowLoadedCommand.Execute(e);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The seat-level command runs before the main-window one; Loaded runs only the
            // main-window command.
            Commands?.SeatUnloadedCommand.Execute(e);
            Commands?.SeatMainWindowUnloadedCommand.Execute(e);
        }

        /// <summary>
        /// Only the tab control's own selection counts; the lists and boxes on the tabs raise the
        /// same routed event.
        /// </summary>
        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reference equality with the named tab control; a selection raised inside a tab has
            // its own element as OriginalSource and is ignored.
            if (e.OriginalSource == SeatTabs)
            {
                Commands?.SelectionChangedCommand.Execute(e);
            }
        }

        /// <summary>
        /// For the actuator table events, the ActuatorData of the affected row is the command
        /// parameter.
        /// </summary>
        private void OnAddActuator(object sender, ActuatorData e) => Commands?.AddNewActuatorCommand.Execute(e);

        private void OnRemoveActuator(object sender, ActuatorData e) => Commands?.RemoveActuatorCommand.Execute(e);

        private void OnSelectedActuator(object sender, ActuatorData e) => Commands?.OnSelectedActuatorOneCommand.Execute(e);

        private void OnActuatorsUnloaded(object sender, RoutedEventArgs e) => Commands?.ActuatorsConfigurationViewOnUnloadedCommand.Execute(e);

        private void OnBasicFunctionsLoaded(object sender, RoutedEventArgs e) => Commands?.BasicFunctionsLoadedCommand.Execute(e);

        /// <summary>
        /// Adding a combined function carries plain EventArgs, so the command gets no row; removing
        /// one gets its CombinedFunctionsData.
        /// </summary>
        private void OnAddCombinedFunction(object sender, EventArgs e) => Commands?.CombinedFunctionViewOnAddCombinedFunctionCommand.Execute(e);

        private void OnRemoveCombinedFunction(object sender, CombinedFunctionsData e) => Commands?.CombinedFunctionViewOnRemoveCombinedFunctionCommand.Execute(e);

        /// <summary>
        /// The only wrapped parameter is an object array of length two: index 0 is the raising
        /// control and index 1 is the CombinedFunctionsData. The command must unpack both by
        /// position.
        /// </summary>
        private void OnAddReferenceFunction(object sender, CombinedFunctionsData e) => Commands?.CombinedFunctionViewOnAddReferenceFunctionCommand.Execute(new object[] { sender, e });

        private void OnRemoveReferenceFunction(object sender, FunctionReferenceData e) => Commands?.CombinedFunctionViewOnRemoveReferenceFunctionCommand.Execute(e);

        private void OnCombinedFunctionsUnloaded(object sender, RoutedEventArgs e) => Commands?.CombinedFunctionsOnUnloadedCommand.Execute(e);

        /// <summary>
        /// The restriction and fallback restriction tables have matching handlers, each with its
        /// own command. An add carries plain EventArgs, an added condition carries its
        /// RestrictionData, and removals carry the removed row.
        /// </summary>
        private void OnAddRestriction(object sender, EventArgs e) => Commands?.RestrictionsTableOnAddRestrictionCommand.Execute(e);

        private void OnRemoveRestriction(object sender, RestrictionData e) => Commands?.RestrictionsTableOnRemoveRestrictionCommand.Execute(e);

        private void OnAddCondition(object sender, RestrictionData e) => Commands?.RestrictionsTableOnAddConditionCommand.Execute(e);

        private void OnRemoveCondition(object sender, ConditionsData e) => Commands?.RestrictionsTableOnRemoveConditionCommand.Execute(e);

        private void OnRestrictionsLoaded(object sender, RoutedEventArgs e) => Commands?.RestrictionsLoadedCommand.Execute(e);

        private void OnRestrictionsUnloaded(object sender, RoutedEventArgs e) => Commands?.RestrictionsOnUnloadedCommand.Execute(e);

        private void OnAddFallbackRestriction(object sender, EventArgs e) => Commands?.FallbackRestrictionsTableOnAddRestrictionCommand.Execute(e);

        private void OnRemoveFallbackRestriction(object sender, RestrictionData e) => Commands?.FallbackRestrictionsTableOnRemoveRestrictionCommand.Execute(e);

        private void OnAddFallbackCondition(object sender, RestrictionData e) => Commands?.FallbackRestrictionsTableOnAddConditionCommand.Execute(e);

        private void OnRemoveFallbackCondition(object sender, ConditionsData e) => Commands?.FallbackRestrictionsTableOnRemoveConditionCommand.Execute(e);

        private void OnFallbackRestrictionsLoaded(object sender, RoutedEventArgs e) => Commands?.FallbackRestrictionsLoadedCommand.Execute(e);

        private void OnFallbackRestrictionsUnloaded(object sender, RoutedEventArgs e) => Commands?.FallbackRestrictionsOnUnloadedCommand.Execute(e);

        /// <summary>
        /// Mapping rows come as HardwareAssignmentData for both add and remove, unlike the
        /// restriction tables, whose add carries no row.
        /// </summary>
        private void OnAddMapping(object sender, HardwareAssignmentData e) => Commands?.AddNewMappingCommand.Execute(e);

        private void OnRemoveMapping(object sender, HardwareAssignmentData e) => Commands?.RemoveMappingCommand.Execute(e);

        private void OnMappingLoaded(object sender, RoutedEventArgs e) => Commands?.MappingLoadedCommand.Execute(e);

        private void OnMappingUnloaded(object sender, RoutedEventArgs e) => Commands?.MappingUnloadedCommand.Execute(e);
    }
}
