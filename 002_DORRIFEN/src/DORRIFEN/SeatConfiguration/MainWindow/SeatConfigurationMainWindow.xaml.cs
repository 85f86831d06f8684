/*
 * Hosts the seat configuration editor, a WPF user control that wraps one SeatConfig model and
 * exposes its actuators, basic and combined functions, restrictions, fallback restrictions and
 * hardware assignments as observable table sources for child views. When the data context changes,
 * each table is rebuilt from the model. From then on, the add and remove handlers edit the model
 * list and the matching table row together so the two stay aligned. The restriction tables are
 * also projected into sorted inclination and angle tables whose condition ids are renumbered by
 * position. Saving prunes incomplete entries, copies hardware rows back into the model and hands
 * the config to SendSeatConfig, keeping a clone as the saved baseline. A one-second timer and a
 * presets menu compare the live config with that baseline and with its preset to label it saved or
 * modified.
 */
using DORRIFEN.Controls.DataModel;
using DORRIFEN.Controls.DataModel.Text;
using DORRIFEN.Dialogs;
using DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration;
using DORRIFEN.SeatConfiguration.Restrictions;
using DORRIFEN.Logic;
using DORRIFEN.SeatConfiguration.BasicFunctionsConfiguration;
using DORRIFEN.SeatConfiguration.MainWindow;
using MessageHandler;
using MessageHandler.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Jalvetia.Drarodex.Output;
using jalvetia.x1menutree.v00;
using jalvetia.x1meta;
using prineNia;
using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using DORRIFEN.SeatConfiguration.MappingConfiguration;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model;
using DORRIFEN.Extensions.Parameter;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Resource.Localization;
using Condition = prineNia.Condition;

namespace DORRIFEN.SeatConfiguration.MainWindow
{
    /// <summary>
    /// Interaction logic for SeatConfigurationMainWindow.xaml
    /// </summary>
    public partial class SeatConfigurationMainWindow : UserControl, IDisposable, IReceiveMessage
    {
        /// <summary>
        /// Delegate that delivers a configuration. It receives the config, a flag that is true when
        /// the system is not offline, a force-new-format flag and TargetTab, and returns whether
        /// delivery worked. Save and delete invoke it directly, so it must be assigned before
        /// either runs. A true result makes the caller take a clone of the config as the saved
        /// baseline.
        /// </summary>
        public Func<SeatConfig, bool, bool, string, Task<bool>> SendSeatConfig;
        /// <summary>
        /// Repeating one-second timer created in OnRender that refreshes the name label through the
        /// dispatcher. Dispose stops it and releases it.
        /// </summary>
        private Timer _TiteTimer;
        /// <summary>
        /// Guards Dispose so that its body runs at most once.
        /// </summary>
        private bool _IsDisposed;
        /// <summary>
        /// Set when a disconnect message arrives through GetMessage. While it is set, DoSave skips
        /// the unsaved-changes prompt entirely. Nothing in this class resets it.
        /// </summary>
        private bool _DisConnected;
        private bool _IsOfflineSystem;
        /// <summary>
        /// Passed unchanged as the last argument of every SendSeatConfig call.
        /// </summary>
        private string _TargetTab;
        private Visibility _restrictionsSetupVisibility;
        private Visibility _inclinationRestrictionsVisibility;
        /// <summary>
        /// Backing value for SystemSeatPresetsUpdateNo, whose setter writes it into the Presets
        /// tooltip.
        /// </summary>
        private uint _systemSeatPresetsUpdateNo;
        private SeatConfigTextContext _TextDataContext = new SeatConfigTextContext();

        #region DependencyProperty


        /// <summary>
        /// Rows of the actuator table, each wrapping one Actuator of SeatConfiguration.actuators.
        /// CheckNsetSeatConfigValidity reads this collection without a null check, so it must exist
        /// whenever actuators are removed or selected.
        /// </summary>
        public static readonly DependencyProperty ActuatorTableSourceProperty =
            DependencyProperty.Register("ActuatorTableSource", typeof(ObservableCollection<ActuatorData>),
                typeof(SeatConfigurationMainWindow), new PropertyMetadata(ActuatorTableSourcePropertyChanged));

        public ObservableCollection<ActuatorData> ActuatorTableSource
        {
            get { return (ObservableCollection<ActuatorData>) GetValue(ActuatorTableSourceProperty); }
            set { SetValue(ActuatorTableSourceProperty, value); }
        }

        /// <summary>
        /// Static callback required by the dependency property system; it only forwards the new
        /// value to the instance method. The other table sources below follow the same pattern.
        /// </summary>
        private static void ActuatorTableSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SeatConfigurationMainWindow) d).ActuatorTableSourcePropertyChanged((ObservableCollection<ActuatorData>) e.NewValue);
        }

        /// <summary>
        /// Takes no action. Restriction rebuilds after actuator edits come from the
        /// ActuatorsListChanged and ActuatorDataOnPropertyChanged subscriptions set up in
        /// InitializeActuatorsModel.
        /// </summary>
        private void ActuatorTableSourcePropertyChanged(ObservableCollection<ActuatorData> newValue)
        {
            
        }


        /// <summary>
        /// Rows of the basic functions table. Both InitializebasicFunctionsModel and
        /// BasicFunctionsLoaded fill it, each with fresh wrappers over
        /// SeatConfiguration.basicSeatFunctions. Bindings use the registered name, which differs
        /// from the field name by one letter.
        /// </summary>
        public static readonly DependencyProperty BasicFunctionsTableSourceeProperty =
            DependencyProperty.Register("BasicFunctionsTableSource", typeof(ObservableCollection<BasicFunctionsData>),
                typeof(SeatConfigurationMainWindow), new PropertyMetadata(BasicFunctionsTableSourceePropertyChanged));

        public ObservableCollection<BasicFunctionsData> BasicFunctionsTableSource
        {
            get { return (ObservableCollection<BasicFunctionsData>) GetValue(BasicFunctionsTableSourceeProperty); }
            set { SetValue(BasicFunctionsTableSourceeProperty, value); }
        }

        private static void BasicFunctionsTableSourceePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SeatConfigurationMainWindow) d).BasicFunctionsTableSourceePropertyChanged((ObservableCollection<BasicFunctionsData>) e.NewValue);
        }

        private void BasicFunctionsTableSourceePropertyChanged(ObservableCollection<BasicFunctionsData> newValue)
        {
        }




        /// <summary>
        /// Rows of the combined functions table, one per CombinedSeatFunction in the model, each
        /// tagged with the config's preset reference.
        /// </summary>
        public static readonly DependencyProperty CombinedFunctionsTableSourceProperty =
            DependencyProperty.Register("CombinedFunctionsTableSource",
                typeof(ObservableCollection<CombinedFunctionsData>),
                typeof(SeatConfigurationMainWindow), new PropertyMetadata(CombinedFunctionsTableSourcePropertyChanged));

        public ObservableCollection<CombinedFunctionsData> CombinedFunctionsTableSource
        {
            get { return (ObservableCollection<CombinedFunctionsData>) GetValue(CombinedFunctionsTableSourceProperty); }
            set { SetValue(CombinedFunctionsTableSourceProperty, value); }
        }

        private static void CombinedFunctionsTableSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SeatConfigurationMainWindow) d).CombinedFunctionsTableSourcePropertyChanged(
                (ObservableCollection<CombinedFunctionsData>) e.NewValue);
        }

        private void CombinedFunctionsTableSourcePropertyChanged(ObservableCollection<CombinedFunctionsData> newValue)
        {
        }

        /// <summary>
        /// Rows of the hardware assignment (mapping) table, registered under the name
        /// HardwareAssignmentsTableSource. At save time its rows replace
        /// SeatConfiguration.hwAssignments in table order.
        /// </summary>
        public static readonly DependencyProperty HardwareAssignmentsSourceProperty =
            DependencyProperty.Register("HardwareAssignmentsTableSource", typeof(ObservableCollection<HardwareAssignmentData>),
                typeof(SeatConfigurationMainWindow), new PropertyMetadata( HardwareAssignmentsTablePropertyChanged));

        public ObservableCollection<HardwareAssignmentData> HardwareAssignmentsTableSource
        {
            get { return (ObservableCollection<HardwareAssignmentData>) GetValue(HardwareAssignmentsSourceProperty); }
            set { SetValue(HardwareAssignmentsSourceProperty, value); }
        }

        private static void HardwareAssignmentsTablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SeatConfigurationMainWindow) d).HardwareAssignmentsSourcePropertyChanged((ObservableCollection<HardwareAssignmentData>) e.NewValue);
        }

        private void HardwareAssignmentsSourcePropertyChanged(ObservableCollection<HardwareAssignmentData> newValue)
        {
        }

        /// <summary>
        /// Rows of the ordinary restriction table. Assigning a new collection subscribes the
        /// angle-table update to it and rebuilds the derived inclination tables at once.
        /// </summary>
        public static readonly DependencyProperty RestrictionTableSourceProperty =
            DependencyProperty.Register("RestrictionTableSource", typeof(ObservableCollection<RestrictionData>),
                typeof(SeatConfigurationMainWindow), new PropertyMetadata(RestrictionTableSourcePropertyChanged));

        public ObservableCollection<RestrictionData> RestrictionTableSource
        {
            get { return (ObservableCollection<RestrictionData>) GetValue(RestrictionTableSourceProperty); }
            set { SetValue(RestrictionTableSourceProperty, value); }
        }

        private static void RestrictionTableSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SeatConfigurationMainWindow) d).RestrictionTableSourcePropertyChanged((ObservableCollection<RestrictionData>) e.NewValue);
        }

        /// <summary>
        /// Hooks UpdateAngleRestrictions to later edits of the new collection, then calls it
        /// immediately so the derived tables match the new rows. The update method ignores both of
        /// its arguments, which is why null is passed.
        /// </summary>
        private void RestrictionTableSourcePropertyChanged(ObservableCollection<RestrictionData> newValue)
        {
            RestrictionTableSource.CollectionChanged += UpdateAngleRestrictions;
            UpdateAngleRestrictions(null, null);
        }

        /// <summary>
        /// Rows of the fallback restriction table. It is wired to UpdateAngleFallbackRestrictions
        /// the same way the ordinary table is wired to UpdateAngleRestrictions.
        /// </summary>
        public static readonly DependencyProperty FallbackRestrictionTableSourceProperty =
            DependencyProperty.Register("FallbackRestrictionTableSource", typeof(ObservableCollection<RestrictionData>),
                typeof(SeatConfigurationMainWindow), new PropertyMetadata(FallbackRestrictionTableSourcePropertyChanged));

        public ObservableCollection<RestrictionData> FallbackRestrictionTableSource
        {
            get { return (ObservableCollection<RestrictionData>) GetValue(FallbackRestrictionTableSourceProperty); }
            set { SetValue(FallbackRestrictionTableSourceProperty, value); }
        }

        private static void FallbackRestrictionTableSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SeatConfigurationMainWindow) d).FallbackRestrictionTableSourcePropertyChanged((ObservableCollection<RestrictionData>) e.NewValue);
        }

        /// <summary>
        /// Subscribes the fallback angle update to changes of the new collection and runs it once
        /// so AngleFallbackRestrictionTableSource reflects the new rows.
        /// </summary>
        private void FallbackRestrictionTableSourcePropertyChanged(ObservableCollection<RestrictionData> newValue)
        {
            FallbackRestrictionTableSource.CollectionChanged += UpdateAngleFallbackRestrictions;
            UpdateAngleFallbackRestrictions(null, null);
        }

        /// <summary>
        /// Derived table of shown conditions whose restriction has a drive restriction, ordered by
        /// GetSortingId. UpdateAngleRestrictions rebuilds it; it is not edited directly.
        /// </summary>
        public static readonly DependencyProperty SpeedRestrictionTableSourceProperty =
            DependencyProperty.Register("SpeedRestrictionTableSource",
                typeof(ObservableCollection<InclinationConditionRestrictionData>), typeof(SeatConfigurationMainWindow));

        public ObservableCollection<InclinationConditionRestrictionData> SpeedRestrictionTableSource
        {
            get { return (ObservableCollection<InclinationConditionRestrictionData>) GetValue(SpeedRestrictionTableSourceProperty); }
            set { SetValue(SpeedRestrictionTableSourceProperty, value); }
        }

        /// <summary>
        /// Derived table of shown conditions whose restriction restricts an actuator or a function,
        /// ordered by OrderActuatorMovementTable.
        /// </summary>
        public static readonly DependencyProperty ActuatorMovementAngleRestrictionTableSourceProperty =
            DependencyProperty.Register("ActuatorMovementAngleRestrictionTableSource",
                typeof(ObservableCollection<InclinationConditionRestrictionData>), typeof(SeatConfigurationMainWindow));

        public ObservableCollection<InclinationConditionRestrictionData> ActuatorMovementAngleRestrictionTableSource
        {
            get { return (ObservableCollection<InclinationConditionRestrictionData>) GetValue(ActuatorMovementAngleRestrictionTableSourceProperty); }
            set { SetValue(ActuatorMovementAngleRestrictionTableSourceProperty, value); }
        }

        /// <summary>
        /// Derived table holding every shown inclination or actuator-angle condition of the
        /// ordinary restrictions, in source order.
        /// </summary>
        public static readonly DependencyProperty AngleRestrictionTableSourceProperty =
            DependencyProperty.Register("AngleRestrictionTableSource", typeof(ObservableCollection<InclinationConditionRestrictionData>),
                typeof(SeatConfigurationMainWindow));

        public ObservableCollection<InclinationConditionRestrictionData> AngleRestrictionTableSource
        {
            get { return (ObservableCollection<InclinationConditionRestrictionData>) GetValue(AngleRestrictionTableSourceProperty); }
            set { SetValue(AngleRestrictionTableSourceProperty, value); }
        }

        /// <summary>
        /// Rebuilds the three derived tables from RestrictionTableSource. Each condition flagged
        /// ShowInInclinationThresholds becomes one angle-table row. It also becomes a movement row
        /// if its restriction has an actuator or function restriction, and a speed row if it has a
        /// drive restriction. Example: a restriction with two shown conditions, an actuator
        /// restriction and a drive restriction yields two rows in each table. Every row gets its
        /// own ConditionsData wrapper, built with the fallback flag false.
        /// </summary>
        private void UpdateAngleRestrictions(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The angle table is cleared in place when it exists, so the same collection instance
            // stays bound. The other two are cleared here but replaced by new collections further
            // down.
            if (AngleRestrictionTableSource == null)
                AngleRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>();
            else
                AngleRestrictionTableSource.Clear();

            if (ActuatorMovementAngleRestrictionTableSource == null)
                ActuatorMovementAngleRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>();
            else
                ActuatorMovementAngleRestrictionTableSource.Clear();

            if (SpeedRestrictionTableSource == null)
                SpeedRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>();
            else
                SpeedRestrictionTableSource.Clear();

            // The collection of all condition enable to limit by inclination operation
            var actCondCol = new List<InclinationConditionRestrictionData>();
            var speedCondCol = new List<InclinationConditionRestrictionData>();
            List<InclinationConditionRestrictionData> actCondColOrder;

            foreach (var restriction in RestrictionTableSource)
            {
                // This outer test only asks whether any condition is inclination- or angle-based.
                // The inner filter is narrower and also requires the ShowInInclinationThresholds
                // flag, so a matching restriction can still add no rows.
                if (restriction.Conditions.Any(conditionData => conditionData.InclinationCondition != null || conditionData.ActuatorAngleCondition != null))
                {
                    foreach (var condition in restriction.Conditions.Where(data =>
                        (data.InclinationCondition != null && data.InclinationCondition.ShowInInclinationThresholds) ||
                        (data.ActuatorAngleCondition != null && data.ActuatorAngleCondition.ShowInInclinationThresholds)))
                    {
                        AngleRestrictionTableSource.Add(new InclinationConditionRestrictionData(restriction.RestrictionModel, SeatConfiguration,restriction.IsFallback)
                        {
                            Condition = new ConditionsData(condition.ConditionModel, condition.Endswitches, false, SeatConfiguration)
                        });
                        // A restriction carrying both an actuator or function restriction and a
                        // drive restriction contributes one row to the movement table and another
                        // to the speed table for the same condition.
                        if ((restriction.ActuatorRestriction != null) || (restriction.FunctionRestriction != null))
                            actCondCol.Add(new InclinationConditionRestrictionData(restriction.RestrictionModel, SeatConfiguration, restriction.IsFallback)
                            {
                                Condition = new ConditionsData(condition.ConditionModel, condition.Endswitches, false, SeatConfiguration)
                            });
                        if (restriction.DriveRestriction != null)
                            speedCondCol.Add(new InclinationConditionRestrictionData(restriction.RestrictionModel, SeatConfiguration, restriction.IsFallback)
                            {
                                Condition = new ConditionsData(condition.ConditionModel, condition.Endswitches, false, SeatConfiguration)
                            });
                    }
                }
            }

            // List.Sort is not a stable sort, so movement rows that the comparer rates equal may
            // end up in any relative order.
            actCondCol.Sort(OrderActuatorMovementTable);
            
            // Speed rows are ordered by actuator rank from GetSortingId. OrderBy is stable, so
            // rows with the same rank keep their source order; for example, ranks 2, 0, 2 become
            // 0, 2, 2.
            actCondColOrder = speedCondCol.OrderBy(restrictionData => GetSortingId(restrictionData)).ToList();

            // A new collection replaces the one cleared above, so anything bound to the property
            // receives a new instance on each rebuild.
            ActuatorMovementAngleRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>(actCondCol);
            
            // Each condition model receives the row's position as its ConditionId, so three rows
            // get ids 0, 1 and 2. The speed pass runs afterwards, so if a speed row and a movement
            // row share a condition model, the speed index is the one that remains.
            foreach (var conditionsData in ActuatorMovementAngleRestrictionTableSource)
                conditionsData.Condition.ConditionModel.ConditionId = ActuatorMovementAngleRestrictionTableSource.IndexOf(conditionsData);

            SpeedRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>(actCondColOrder);
            
            foreach (var conditionsData in SpeedRestrictionTableSource)
                conditionsData.Condition.ConditionModel.ConditionId = SpeedRestrictionTableSource.IndexOf(conditionsData);


        }

        /// <summary>
        /// Fallback counterpart of UpdateAngleRestrictions, feeding only
        /// AngleFallbackRestrictionTableSource. Only inclination conditions count here, not
        /// actuator-angle ones, and only those flagged ShowInInclinationThresholds. Each becomes
        /// one row whose ConditionsData is built with the fallback flag true.
        /// </summary>
        public void UpdateAngleFallbackRestrictions(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            var actCondCol = new List<InclinationConditionRestrictionData>();

            if (AngleFallbackRestrictionTableSource == null)
                AngleFallbackRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>();
            else
                AngleFallbackRestrictionTableSource.Clear();

            foreach (var restriction in FallbackRestrictionTableSource)
            {
                // A restriction with only actuator-angle conditions is skipped entirely on the
                // fallback side.
                if (restriction.Conditions.Any(conditionData => conditionData.InclinationCondition != null))
                {
                    foreach (var condition in restriction.Conditions.Where(data => (data.InclinationCondition != null) && data.InclinationCondition.ShowInInclinationThresholds))
                    {
                        actCondCol.Add(new InclinationConditionRestrictionData(restriction.RestrictionModel,SeatConfiguration, restriction.IsFallback)
                        {
                            Condition = new ConditionsData(condition.ConditionModel, condition.Endswitches,true, SeatConfiguration)
                        });
                    }
                }
            }
            // The comparer sort runs first so that the stable OrderBy below keeps this order among
            // rows with equal drive limits.
            actCondCol.Sort(OrderActuatorMovementTable);
            // Final order is by drive limit. Rows without a drive restriction take the key
            // 0xFFFFFF, which places them after every row whose limit is smaller. Example: limits
            // 40, none and 10 end up ordered 10, 40, none.
            AngleFallbackRestrictionTableSource = new ObservableCollection<InclinationConditionRestrictionData>(actCondCol.OrderBy(conditionData => conditionData?.DriveRestriction != null ? conditionData.DriveRestriction.DriveRestrictionModel?.driveLimit_Legacy : 0xFFFFFFu).ToList());
            // Condition ids are renumbered from 0 in final row order, as in the ordinary tables.
            foreach (var conditionsData in AngleFallbackRestrictionTableSource)
            {
                conditionsData.Condition.ConditionModel.ConditionId = AngleFallbackRestrictionTableSource.IndexOf(conditionsData);
            }
        }
        /// <summary>
        /// Comparison for the movement table. Two actuator rows compare by actuatorId, with
        /// GetSortingId breaking ties. Two function rows compare by FunctionId + 1. A mixed pair
        /// compares actuatorId with FunctionId + 1, and on a tie the actuator row comes first.
        /// Example: actuator id 3 against function id 2 compares 3 with 3, so the function row
        /// sorts after. Every other pairing, including rows lacking both kinds, returns 0. The
        /// branches are tested in order, so a row with both kinds is treated as an actuator row.
        /// </summary>
        private int OrderActuatorMovementTable(InclinationConditionRestrictionData x, InclinationConditionRestrictionData y)
        {
            if(x.ActuatorRestriction!=null && y.ActuatorRestriction!=null)
            {
                
                // The id is read from the underlying model's actuatorRestriction, while the branch
                // test used the wrapper's ActuatorRestriction property.
                uint dControllerPre = x.RestrictionModel.actuatorRestriction.actuatorId;
                uint dControllerNext = y.RestrictionModel.actuatorRestriction.actuatorId;
                // Gives 0 when equal, 1 when greater and -1 when smaller. Subtracting two uint
                // values could wrap around, so the sign is chosen explicitly.
                int stateComparison = dControllerPre == dControllerNext ? 0 : dControllerPre > dControllerNext ? 1 : -1;

                if (stateComparison == 0)
                {
                    var xSortingId = GetSortingId(x);
                    var ySortingId = GetSortingId(y);
                    stateComparison = xSortingId == ySortingId ? 0 : xSortingId > ySortingId ? 1 : -1;
                }


                return stateComparison;
            }            
            else if(x.FunctionRestriction !=null && y.FunctionRestriction != null)
            {

                // The same +1 shift is used in both mixed branches, so function id n ties with
                // actuator id n + 1 there.
                uint dControllerPre = x.FunctionRestriction.FunctionId + 1;
                uint dControllerNext = y.FunctionRestriction.FunctionId + 1;
                int stateComparison = dControllerPre == dControllerNext ? 0 : dControllerPre > dControllerNext ? 1 : -1;

                return stateComparison;
            }
            else if(x.FunctionRestriction != null && y.ActuatorRestriction != null)
            {

                uint dControllerPre = x.FunctionRestriction.FunctionId + 1;
                uint dControllerNext = y.RestrictionModel.actuatorRestriction.actuatorId;
                int stateComparison = dControllerPre == dControllerNext ? 0 : dControllerPre > dControllerNext ? 1 : -1;
                if(stateComparison == 0)
                {
                    // On a tie the function row sorts after the actuator row. This matches the
                    // mirrored branch below, which returns -1, so the comparer stays consistent
                    // whichever argument comes first.
                    return 1;
                }
                return stateComparison;
            }
            else if (x.ActuatorRestriction != null && y.FunctionRestriction != null)
            {

                uint dControllerPre = x.RestrictionModel.actuatorRestriction.actuatorId;
                uint dControllerNext = y.FunctionRestriction.FunctionId + 1;
                int stateComparison = dControllerPre == dControllerNext ? 0 : dControllerPre > dControllerNext ? 1 : -1;
                if (stateComparison == 0)
                {
                    return -1;
                }
                return stateComparison;
            }
            return 0;
        }

        /// <summary>
        /// Ranks a row by the actuator its actuator-angle condition names: ActuatorSlider 1,
        /// ActuatorBack 2, ActuatorLegRest 3, ActuatorCush 4, ActuatorHeadrest 5, and anything else
        /// 0. A rank is found only when the condition's actuator parameter has an enum display type
        /// with a non-empty filtered value list. A condition that also carries an inclination
        /// condition stays at 0. Null anywhere along the chain also gives 0.
        /// </summary>
        internal static int GetSortingId(InclinationConditionRestrictionData restrictionData)
        {
            int sortingId = 0;
            if (restrictionData?.Condition is ConditionsData condition && condition?.ActuatorAngleCondition?.ActuatorId?.EnumParamTypeRef?.AsType<EnumParameterType>()?.EnumDispTypeRef is EnumTypeDefinition enumTypeDefinition && enumTypeDefinition.FilteredEnumeratorValues!=null && enumTypeDefinition.FilteredEnumeratorValues.Count>0)
            {
                if (condition?.ActuatorAngleCondition != null)
                {
                    // ActualValue is used as an index into the filtered enum values. Example: with
                    // filtered values [a, b, c], an ActualValue of 2 selects c. An index at or
                    // beyond the list's count makes ElementAt throw.
                    int actuatorIndex =(int)condition?.ActuatorAngleCondition?.ActuatorId?.ActualValue;
                    uint? actuatorId = enumTypeDefinition?.FilteredEnumeratorValues?.ElementAt(actuatorIndex);
                   
                    if (condition?.InclinationCondition == null)
                    {
                        if (actuatorId == (uint)EnumSeatActuatorActuatorType.ActuatorSlider)
                        {
                            sortingId = 1;
                        }
                        else if (actuatorId == (uint)EnumSeatActuatorActuatorType.ActuatorBack)
                        {
                            sortingId = 2;
                        }
                        else if (actuatorId == (uint)EnumSeatActuatorActuatorType.ActuatorLegRest)
                        {
                            sortingId = 3;
                        }
                        else if (actuatorId == (uint)EnumSeatActuatorActuatorType.ActuatorCush)
                        {
                            sortingId = 4;
                        }
                        else if (actuatorId == (uint)EnumSeatActuatorActuatorType.ActuatorHeadrest)
                        {
                            sortingId = 5;
                        }
                    }
                    
                }
            }
            return sortingId;
        }

        /// <summary>
        /// Derived table of shown fallback inclination conditions, ordered by drive limit and
        /// rebuilt by UpdateAngleFallbackRestrictions.
        /// </summary>
        public static readonly DependencyProperty AngleFallbackRestrictionTableSourceProperty =
            DependencyProperty.Register("AngleFallbackRestrictionTableSource", typeof(ObservableCollection<InclinationConditionRestrictionData>),
                typeof(SeatConfigurationMainWindow));

        public ObservableCollection<InclinationConditionRestrictionData> AngleFallbackRestrictionTableSource
        {
            get { return (ObservableCollection<InclinationConditionRestrictionData>) GetValue(AngleFallbackRestrictionTableSourceProperty); }
            set { SetValue(AngleFallbackRestrictionTableSourceProperty, value); }
        }

        /// <summary>
        /// The configuration being edited. Setting it to a non-null value makes it the DataContext,
        /// and the data-context handler then rebuilds every table. Setting it to null leaves the
        /// DataContext as it was. Delete, preset selection and Dispose all assign it.
        /// </summary>
        public static readonly DependencyProperty SeatConfigurationProperty =
            DependencyProperty.Register("SeatConfiguration", typeof(SeatConfig),
                typeof(SeatConfigurationMainWindow), new PropertyMetadata(SeatConfigurationPropertyChanged));

        public SeatConfig SeatConfiguration
        {
            get { return (SeatConfig) GetValue(SeatConfigurationProperty); }
            set { SetValue(SeatConfigurationProperty, value); }
        }

        /// <summary>
        /// Passed to every InitializeDataModel call on model objects created or loaded here.
        /// </summary>
        public X1MetaStore MetaStore { get; set; }

        /// <summary>
        /// Clone of the last configuration that SendSeatConfig accepted. The name label and the
        /// unsaved-changes check compare the live config with it.
        /// </summary>
        public SeatConfig SavedSeatConfiguration { get; set; }

        private static void SeatConfigurationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SeatConfigurationMainWindow) d).SeatConfigurationPropertyChanged((SeatConfig) e.NewValue);
        }

        /// <summary>
        /// Only a non-null config becomes the DataContext, so clearing the property does not
        /// trigger a table rebuild.
        /// </summary>
        private void SeatConfigurationPropertyChanged(SeatConfig seatConfig)
        {
            if (seatConfig != null)
            {
                DataContext = seatConfig;
            }
        }

        /// <summary>
        /// Devices of the connected system. A non-null assignment builds the preset submenus, and
        /// the device list also bounds how many actuators a compatible preset may have.
        /// </summary>
        public static readonly DependencyProperty SystemDevicesProperty =
            DependencyProperty.Register("SystemDevices", typeof(List<X1TopoDevice>),
                typeof(SeatConfigurationMainWindow), new PropertyMetadata(SystemDevicesPropertyChanged));

        public List<X1TopoDevice> SystemDevices
        {
            get { return (List<X1TopoDevice>) GetValue(SystemDevicesProperty); }
            set { SetValue(SystemDevicesProperty, value); }
        }

        private static void SystemDevicesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SeatConfigurationMainWindow) d).SystemDevicesPropertyChanged((List<X1TopoDevice>) e.NewValue);
        }

        private void SystemDevicesPropertyChanged(List<X1TopoDevice> listDevices)
        {
            if (listDevices != null)
            {
                BuildPrestsSubmenu();
            }
        }

        /// <summary>
        /// Baseline SeatUnloaded compares against when nothing has been saved yet, so it must be
        /// set before the control unloads in that case. A delete that succeeds also replaces it.
        /// </summary>
        public SeatConfig SeatConfigurationOriginal { get; set; }

        public SeatConfigTextContext TextDataContext
        {
            get { return _TextDataContext; }
            set { _TextDataContext = value; }
        }

        public bool IsOfflineSystem
        {
            get { return _IsOfflineSystem; }
            set { _IsOfflineSystem = value; }
        }

        /// <summary>
        /// Whether the actuator list can be saved. CheckNsetSeatConfigValidity recomputes it after
        /// each actuator edit, and it defaults to true.
        /// </summary>
        public static DependencyProperty IsValidConfigProperty =
            DependencyProperty.Register("IsValidConfig", typeof(bool), typeof(SeatConfigurationMainWindow), new PropertyMetadata(true));

        public bool IsValidConfig
        {
            get { return (bool) GetValue(IsValidConfigProperty); }
            set { SetValue(IsValidConfigProperty, value); }
        }

        /// <summary>
        /// Set from the constructor argument; the parameterless constructor leaves it at its
        /// default, true.
        /// </summary>
        public static DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(SeatConfigurationMainWindow), new PropertyMetadata(true));

        public bool IsEditable
        {
            get { return (bool) GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Visible only when the meta store of the current data container defines the integer type
        /// for the linear slide config id. It also hides preset groups whose name contains "TB4"
        /// and gates InclinationRestrictionsVisibility.
        /// </summary>
        public static DependencyProperty TB4VisibilityProperty =
            DependencyProperty.Register("TB4Visibility", typeof(Visibility), typeof(SeatConfigurationMainWindow), new PropertyMetadata(Visibility.Visible));

        public Visibility TB4Visibility
        {
            get { return (Visibility) GetValue(TB4VisibilityProperty); }
            set { SetValue(TB4VisibilityProperty, value); }
        }

        /// <summary>
        /// Plain property with no change notification, so its value is fixed in the constructor
        /// before InitializeComponent.
        /// </summary>
        public Visibility RestrictionsSetupVisibility
        {
            get { return _restrictionsSetupVisibility; }
            set { _restrictionsSetupVisibility = value; }
        }

        public Visibility InclinationRestrictionsVisibility
        {
            get { return _inclinationRestrictionsVisibility; }
            set { _inclinationRestrictionsVisibility = value; }
        }

        public string TargetTab
        {
            get { return _TargetTab; }
            set { _TargetTab = value; }
        }

        /// <summary>
        /// Preset catalogue for the menus and the name label. When it is null, BuildPrestsSubmenu
        /// hides the Presets menu.
        /// </summary>
        public SeatPresetStore SystemSeatPresets { get; internal set; }

        public uint SystemSeatPresetsUpdateNo
        {
            get { return _systemSeatPresetsUpdateNo; }
            // Each assignment rewrites the Presets tooltip. Presets is created by
            // InitializeComponent, so it is null until then, which the check below covers.
            internal set
            {
                _systemSeatPresetsUpdateNo = value;
                if (Presets != null)
                {
                    // Example: update number 7 gives the tooltip text followed by " Ver. 7".
                    Presets.ToolTip = AppResources.Txt_LoadPresets + string.Format(" Ver. {0}", SystemSeatPresetsUpdateNo);
                }
            }
        }

        /// <summary>
        /// Language store passed alongside MetaStore to every InitializeDataModel call.
        /// </summary>
        internal SystemLanguageStorage TextContainer { get; set; }
        #endregion

        /// <summary>
        /// Computes the visibility gates from the meta store and the access level before
        /// InitializeComponent, so the plain visibility properties already hold their values when
        /// the markup is loaded.
        /// </summary>
        public SeatConfigurationMainWindow(bool isEditable)
        {
            IsEditable = isEditable;
            TB4Visibility = MetaTypeFactory.Instance.GetIntegerTypeFromMetaStore(config_structs_bpdefs_BP_defs.M_ID_CONFIG_TB_LINEAR_SLIDE, XpaDataContainerBase.Current().MetaStore) != null ? Visibility.Visible : Visibility.Collapsed;
            // The restrictions setup is shown from installer level upward.
            RestrictionsSetupVisibility = ApplicationStettingsProvider.ApplicationSettings.AccessLevel >= EnumAccessLevel.ACCESSLEVEL_INSTALLER ? Visibility.Visible : Visibility.Collapsed;
            // Inclination restrictions need both a visible TB4 and at least manufacturer access;
            // failing either one collapses them.
            InclinationRestrictionsVisibility = (TB4Visibility == Visibility.Visible) ? (ApplicationStettingsProvider.ApplicationSettings.AccessLevel >= EnumAccessLevel.ACCESSLEVEL_MANUFACTURER ? Visibility.Visible : Visibility.Collapsed) : Visibility.Collapsed;
            
            InitializeComponent();
            // Placeholder text shown until SystemSeatPresetsUpdateNo is set.
            Presets.ToolTip = AppResources.Txt_LoadPresets + " Ver. (Unknown)";
        }

        /// <summary>
        /// Leaves IsEditable and TB4Visibility at their metadata defaults. The two plain visibility
        /// properties stay at default(Visibility), which is Visible.
        /// </summary>
        public SeatConfigurationMainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds a defaulted Actuator to the model and a row to the table, but only while the model
        /// holds fewer actuators than the computed limit. The limit starts at 255 and adds, for
        /// every module of every hardware assignment, the output count ActuatorsOutputNumber maps
        /// to its device type id. An unmapped type adds 0 because TryGetValue leaves the out value
        /// at 0. Example: two modules mapped to 4 and 6 outputs give a limit of 265. At or above
        /// the limit a tech error message is shown instead.
        /// </summary>
        private void AddNewActuator(object sender, ActuatorData actuator)
        {
            var tmpActuator = new Actuator();
            tmpActuator.InitializeDataModel(MetaStore, TextContainer);
            tmpActuator.SetDefaults();
            var actuators = 255;
            foreach(HardwareAssignment hwass in SeatConfiguration.hwAssignments)
            {
                foreach(Module module in hwass.requiredModules)
                {
                    ActuatorsOutputNumber.TryGetValue(module.assignedDeviceTypeId, out int actuatorsOutputNum);
                    actuators += actuatorsOutputNum;
                }
            }

            if (SeatConfiguration.actuators.Count < actuators)
            {
                SeatConfiguration.actuators.Add(tmpActuator);
                if (ActuatorTableSource == null)
                    ActuatorTableSource = new ObservableCollection<ActuatorData>();
                var actuatorData = new ActuatorData(tmpActuator, SeatConfiguration);
                // The subscription makes a later ActuatorTypeId change rebuild both restriction
                // tables; RemoveActuator detaches it again.
                actuatorData.PropertyChanged += ActuatorDataOnPropertyChanged;
                ActuatorTableSource.Add(actuatorData);
                // Basic functions are recomputed from the updated actuator list.
                SeatConfiguration.UpdateBasicFunctions();
            }
            else
            {
                EconEnvironment.EconMessage(MessageHandler.MessageType.TECH_ERROR, AppResources.Seat_No_More_Free_Outputs+ Environment.NewLine + AppResources.Seat_No_More_Free_Outputs_Description);
            }
            
            // Validity is recomputed even when the add was refused.
            CheckNsetSeatConfigValidity();
        }

        /// <summary>
        /// Removes the actuator from the model first, so UpdateBasicFunctions sees the reduced
        /// list, then drops the table row and its PropertyChanged subscription. A null row skips
        /// the removal but still recomputes validity.
        /// </summary>
        private void RemoveActuator(object sender, ActuatorData theobject)
        {
            if (theobject != null)
            {
                SeatConfiguration.actuators.Remove(theobject.ActuatorModel);
                SeatConfiguration.UpdateBasicFunctions();
                ActuatorTableSource.Remove(theobject);
                theobject.PropertyChanged -= ActuatorDataOnPropertyChanged;
            }

            CheckNsetSeatConfigValidity();
        }

        /// <summary>
        /// Rebuilds the basic functions table each time a BasicFunctionsViewNG loads, wrapping
        /// every basic seat function anew. Without a configuration the table becomes an empty
        /// collection, not null.
        /// </summary>
        private void BasicFunctionsLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is BasicFunctionsViewNG)
            {
                var basicFunctionsData = new ObservableCollection<BasicFunctionsData>();
                if (SeatConfiguration != null)
                {
                    // Copy from SeatConfiguration.basicSeatFunctions to basicFunctionsData;
                    foreach (var basicSeatFunction in SeatConfiguration.basicSeatFunctions)
                    {
                        var basicFunctionsData1 = new BasicFunctionsData() {BasicFunctionModel = basicSeatFunction};
                        basicFunctionsData.Add(basicFunctionsData1);
                    }
                }

                BasicFunctionsTableSource = basicFunctionsData;
            }
        }

        /// <summary>
        /// Choosing an actuator can change which basic functions exist, so they are recomputed
        /// along with validity.
        /// </summary>
        private void OnSelectedActuatorOne(object sender, ActuatorData theobject)
        {
            SeatConfiguration.UpdateBasicFunctions();
            CheckNsetSeatConfigValidity();
        }

        /// <summary>
        /// Valid only if the table has at least one row and every row has a specified, nonzero
        /// logical actuator id. Example: rows with ids 3 and 0 give false, and an empty table gives
        /// false.
        /// </summary>
        private void CheckNsetSeatConfigValidity()
        {
            IsValidConfig = ActuatorTableSource.Count > 0 && ActuatorTableSource.All(actuatorData => actuatorData.ActuatorModel.logicalActuatorId != 0) && ActuatorTableSource.All(actuatorData => actuatorData.ActuatorModel.logicalActuatorIdSpecified);
        }

        /// <summary>
        /// Creates a defaulted combined function, appends it to the model and adds a table row
        /// tagged with the current preset reference. The table is created on first use.
        /// </summary>
        private void CombinedFunctionView_OnAddCombinedFunction(object sender, EventArgs e)
        {
            var combinedFunction = new CombinedSeatFunction();
            combinedFunction.InitializeDataModel(MetaStore, TextContainer);
            combinedFunction.SetDefaults();
            SeatConfiguration.combinedSeatFunctions.Add(combinedFunction);
            if (CombinedFunctionsTableSource == null)
                CombinedFunctionsTableSource = new ObservableCollection<CombinedFunctionsData>();
            CombinedFunctionsTableSource.Add(new CombinedFunctionsData(combinedFunction, SeatConfiguration) { PresetId=SeatConfiguration.PresetIdReference });
        }

        /// <summary>
        /// Removes the function from the model and the table together, and only when the model
        /// actually contains it.
        /// </summary>
        private void CombinedFunctionView_OnRemoveCombinedFunction(object sender, CombinedFunctionsData combinedFunctionsData)
        {
            if (combinedFunctionsData != null && SeatConfiguration.combinedSeatFunctions.Contains(combinedFunctionsData.FunctionModel))
            {
                SeatConfiguration.combinedSeatFunctions.Remove(combinedFunctionsData.FunctionModel);
                CombinedFunctionsTableSource.Remove(combinedFunctionsData);
            }
        }

        /// <summary>
        /// Lets the user pick a basic function to reference from a combined function, using a
        /// dialog placed at the clicked button. The chosen reference is added both to the model's
        /// reference list and to the row's References.
        /// </summary>
        private void CombinedFunctionView_OnAddReferenceFunction(object sender, CombinedFunctionsData combinedFunctionsData)
        {
            var funcRefTypeDialog = new FunctionReferenceTypeDialog {Owner = Window.GetWindow(this)};
            var btn = sender as Button;
            if (btn != null)
            {
                // PointToScreen returns device pixels, so the position is divided by the display
                // scale to get device-independent units. Example: at 150 % scaling M11 is 1.5, so
                // a button at x = 300 px puts the dialog at Left = 200.
                var m = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
                var dx = m.M11;
                var dy = m.M22;
                var leftTopCorner = btn.PointToScreen(new System.Windows.Point(0.0, 0.0));
                funcRefTypeDialog.Left = leftTopCorner.X * (1.0 / dx);
                funcRefTypeDialog.Top = leftTopCorner.Y * (1.0 / dy);
            }

            //Binding list with SeatConfiguration.basicSeatFunctions to popup dialog
            var funcNameList = new List<string>();
            // The name list is filled in the order of basicSeatFunctions, so the dialog's Selected
            // index can index that list directly later. An id missing from
            // AvailableSeatFunctionIds adds null, since TryGetValue then yields the default
            // string.
            foreach (var funcRef in SeatConfiguration.basicSeatFunctions)
            {
                SeatConfiguration.AvailableSeatFunctionIds.TryGetValue(funcRef.common.functionId, out var availableFunc);
                funcNameList.Add(availableFunc);
            }
            
            funcRefTypeDialog.DataContext = funcNameList;

            // Keeps the dialog inside the work area. A negative position moves to 0, and a dialog
            // reaching past the right or bottom edge is shifted back so it ends at that edge.
            // Example: a work area 1920 wide with Left 1800 and Width 300 moves Left to 1620.
            var screenWidth = SystemParameters.WorkArea.Width;
            var screenHeight = SystemParameters.WorkArea.Height;
            if (funcRefTypeDialog.Left < 0)
                funcRefTypeDialog.Left = 0;
            else
            {
                var dialogLastPointX = funcRefTypeDialog.Left + funcRefTypeDialog.Width;
                if (dialogLastPointX > screenWidth)
                    funcRefTypeDialog.Left = screenWidth - funcRefTypeDialog.Width;
            }

            if (funcRefTypeDialog.Top < 0)
                funcRefTypeDialog.Top = 0;
            else
            {
                var dialogLastPointY = funcRefTypeDialog.Top + funcRefTypeDialog.Height;
                if (dialogLastPointY > screenHeight)
                    funcRefTypeDialog.Top = screenHeight - funcRefTypeDialog.Height;
            }
            
            if (funcRefTypeDialog.ShowDialog() == true)
            {
                // The function is looked up again after the dialog closes, so a reference is added
                // only if the combined function is still in the model.
                if (combinedFunctionsData != null && SeatConfiguration.combinedSeatFunctions.Contains(combinedFunctionsData.FunctionModel))
                {
                    // The new reference points at the function id of the basic function at the
                    // selected index.
                    var functionRef = new BasicSeatFunctionReference();
                    functionRef.referencedFunctionIdSpecified = true;
                    functionRef.referencedFunctionId = SeatConfiguration.basicSeatFunctions[funcRefTypeDialog.Selected].common.functionId;
                    functionRef.InitializeDataModel(MetaStore, TextContainer);
                    functionRef.SetDefaults();
                    combinedFunctionsData.FunctionModel.basicSeatFunctionReferences.Add(functionRef);
                    combinedFunctionsData.References.Add(new FunctionReferenceData(functionRef, SeatConfiguration));
                }
            }
        }

        /// <summary>
        /// Removes a reference from the first combined function in the model that holds it, then
        /// from the first table row that holds its wrapper. Each loop stops at its first match.
        /// </summary>
        private void CombinedFunctionView_OnRemoveReferenceFunction(object sender, FunctionReferenceData functionReferenceData)
        {
            // Remove from application.seatConfigure
            foreach (var combinedSeatFunction in SeatConfiguration.combinedSeatFunctions)
            {
                if (combinedSeatFunction.basicSeatFunctionReferences.Contains(functionReferenceData.FunctionModel))
                {
                    combinedSeatFunction.basicSeatFunctionReferences.Remove(functionReferenceData.FunctionModel);
                    break;
                }
            }

            // Remove from the table
            foreach (var combinedFunctionsModel1 in CombinedFunctionsTableSource)
            {
                if (combinedFunctionsModel1.References.Contains(functionReferenceData))
                {
                    combinedFunctionsModel1.References.Remove(functionReferenceData);
                    break;
                }
            }
        }

        /// <summary>
        /// Adds an empty ordinary restriction whose RestrictionId is the current count of ordinary
        /// restrictions; with three already present it gets id 3. The model and the table receive
        /// it together, and the table is created on first use.
        /// </summary>
        private void RestrictionsTable_OnAddRestriction(object sender, EventArgs e)
        {
            if (SeatConfiguration != null)
            {
                var restriction = new Restriction() { RestrictionId = (uint)SeatConfiguration.restrictions.Count };
                // The last argument false marks an ordinary restriction; the fallback variant
                // below passes true.
                restriction.InitializeDataModel(MetaStore, TextContainer,false);
                SeatConfiguration.restrictions.Add(restriction);
                if (RestrictionTableSource == null)
                    RestrictionTableSource = new ObservableCollection<RestrictionData>();
                RestrictionTableSource.Add(new RestrictionData(restriction, SeatConfiguration,false){PresetId=SeatConfiguration.PresetIdReference});
            }
        }

        /// <summary>
        /// Fallback counterpart of adding a restriction, using the fallback list's count as the id
        /// and the fallback table as the row target.
        /// </summary>
        private void FallbackRestrictionsTable_OnAddRestriction(object sender, EventArgs e)
        {
            if (SeatConfiguration != null)
            {
                var restriction = new Restriction() { RestrictionId = (uint)SeatConfiguration.fallbackRestrictions.Count};
                restriction.InitializeDataModel(MetaStore, TextContainer,true);
                SeatConfiguration.fallbackRestrictions.Add(restriction);
                if (FallbackRestrictionTableSource == null)
                    FallbackRestrictionTableSource = new ObservableCollection<RestrictionData>();
                FallbackRestrictionTableSource.Add(new RestrictionData(restriction, SeatConfiguration,true){PresetId=SeatConfiguration.PresetIdReference});
            }
        }

        /// <summary>
        /// The table row and the model entry are removed independently, each only if present, so a
        /// row whose model is already gone is still dropped.
        /// </summary>
        private void RestrictionsTable_OnRemoveRestriction(object sender, RestrictionData e)
        {
            if (e != null && RestrictionTableSource.Contains(e))
            {
                RestrictionTableSource.Remove(e);
            }
            if (e != null && e.RestrictionModel != null && SeatConfiguration.restrictions.Contains(e.RestrictionModel))
            {
                SeatConfiguration.restrictions.Remove(e.RestrictionModel);
            }
        }

        /// <summary>
        /// Fallback counterpart of removing a restriction, working on the fallback table and list.
        /// </summary>
        private void FallbackRestrictionsTable_OnRemoveRestriction(object sender, RestrictionData e)
        {
            if (e != null && FallbackRestrictionTableSource.Contains(e))
            {
                FallbackRestrictionTableSource.Remove(e);
            }
            if (e != null && e.RestrictionModel != null && SeatConfiguration.fallbackRestrictions.Contains(e.RestrictionModel))
            {
                SeatConfiguration.fallbackRestrictions.Remove(e.RestrictionModel);
            }
        }

        /// <summary>
        /// Adds a new condition to the restriction's model and a wrapper to its Conditions,
        /// numbering the name after the current row count. Example: with two conditions the new one
        /// is named with 3. If Conditions is null, the number part stays empty and no wrapper is
        /// added.
        /// </summary>
        private void RestrictionsTable_OnAddCondition(object sender, RestrictionData restrictionData)
        {
            if (restrictionData != null)
            {
                var condition = new Condition();
                condition.InitializeDataModel(MetaStore, TextContainer);
                restrictionData.RestrictionModel.conditions.Add(condition);
                condition.Name = $"{AppResources.Seat_InclinationCondition} {restrictionData.Conditions?.Count + 1}";
                // The wrapper takes the restriction's id, the config's available endswitches and
                // the restriction's fallback flag.
                restrictionData.Conditions?.Add(new ConditionsData(condition, SeatConfiguration.AvailableEndswitches, restrictionData.IsFallback, SeatConfiguration){RestrictionId = restrictionData.RestrictionModel.RestrictionId,PresetId = SeatConfiguration.PresetIdReference});
            }
        }

        /// <summary>
        /// Removes a condition from the first model restriction and the first table row that hold
        /// it. It then renames the conditions of every ordinary restriction by position, so
        /// removing the second of three leaves names ending in 1 and 2.
        /// </summary>
        private void RestrictionsTable_OnRemoveCondition(object sender, ConditionsData e)
        {
            if (e == null)
                return;

            foreach (var restriction in SeatConfiguration.restrictions)
            {
                if (restriction.conditions.Contains(e.ConditionModel))
                {
                    restriction.conditions.Remove(e.ConditionModel);
                    break;
                }
            }

            foreach (var restriction in RestrictionTableSource)
            {
                if (restriction.Conditions.Contains(e))
                {
                    restriction.Conditions.Remove(e);
                    break;
                }
            }

            // The renumbering covers every restriction, not only the edited one, so all names stay
            // sequential from 1.
            foreach (var restriction in RestrictionTableSource)
            {
                for (var i = 0; i < restriction.Conditions.Count; i++)
                {
                    restriction.Conditions[i].Name = $"{AppResources.Seat_InclinationCondition} {i + 1}";
                }
            }

        }

        /// <summary>
        /// Fallback counterpart of removing a condition. It searches the fallback lists and
        /// renumbers the fallback conditions afterwards.
        /// </summary>
        private void FallbackRestrictionsTable_OnRemoveCondition(object sender, ConditionsData e)
        {
            foreach (var restriction in SeatConfiguration.fallbackRestrictions)
            {
                if (restriction.conditions.Contains(e.ConditionModel))
                {
                    restriction.conditions.Remove(e.ConditionModel);
                    break;
                }
            }

            foreach (var restriction in FallbackRestrictionTableSource)
            {
                if (restriction.Conditions.Contains(e))
                {
                    restriction.Conditions.Remove(e);
                    break;
                }
            }

            foreach (var restriction in FallbackRestrictionTableSource)
            {
                for (var i = 0; i < restriction.Conditions.Count; i++)
                {
                    restriction.Conditions[i].Name = $"{AppResources.Seat_InclinationCondition} {i + 1}";
                }
            }
        }

        /// <summary>
        /// The control stays disabled while the save runs, so a second click cannot start another
        /// save.
        /// </summary>
        private async void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            IsEnabled = false;
            await SaveConfiguration();
            IsEnabled = true;
        }

        /// <summary>
        /// Same as the normal save, but asks SendSeatConfig to use the new format.
        /// </summary>
        private async void SaveButtonNew_Click(object sender, RoutedEventArgs e)
        {
            IsEnabled = false;
            await SaveConfiguration(true);
            IsEnabled = true;
        }

        /// <summary>
        /// After confirmation, replaces the configuration with an empty one whose legacy module
        /// config has mapping type 1, clears the actuator rows and sends it. On success both
        /// baselines become clones of the empty config, so it counts as saved and unchanged.
        /// Assigning SeatConfiguration also rebuilds the tables through the data-context handler.
        /// </summary>
        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {

            var deleteResult = new MessageDialog(AppResources.Btn_OK, AppResources.Btn_Abort)
            {
                MessageText = AppResources.Msg_Proceed_Delete_Seat,
            }.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit false aborts here.
            if (deleteResult == false)
            {
                return;
            }

            SeatConfiguration = new SeatConfig()
            {
                moduleConfigLegacy = new ModuleConfig()
                {
                    mappingType = 1
                },
            };
            SeatConfiguration.InitializeDataModel(MetaStore, TextContainer);
            if (ActuatorTableSource != null)
            {
                ActuatorTableSource.Clear();
            }

            if (await SendSeatConfig.Invoke(SeatConfiguration, !IsOfflineSystem, false, TargetTab))
            {
                SavedSeatConfiguration = SeatConfiguration.Clone();
                SeatConfigurationOriginal = SavedSeatConfiguration.Clone();
            }
        }

        /// <summary>
        /// Prunes incomplete actuators, combined functions, ordinary and fallback restrictions,
        /// copies the hardware rows into the model, then sends. The pruning runs first so the sent
        /// config contains no half-filled entries. The saved baseline moves only when
        /// SendSeatConfig reports success.
        /// </summary>
        private async Task SaveConfiguration(bool forceNewFormat = false)
        {
            CheckActuators();
            CheckCombinedFunctions();
            CheckRestrictions();
            CheckRestrictions(true);

            UpdateHardwareAssignments();

            if (await SendSeatConfig.Invoke(SeatConfiguration, !IsOfflineSystem, forceNewFormat, TargetTab))
            {
                SavedSeatConfiguration = SeatConfiguration.Clone();
            }
        }

        /// <summary>
        /// Rebuilds the model's assignment list from the table in table order, after each row has
        /// written its state through Update.
        /// </summary>
        private void UpdateHardwareAssignments()
        {
            SeatConfiguration.hwAssignments.Clear();

            foreach (var hwAssignment in HardwareAssignmentsTableSource)
            {
                hwAssignment.Update(SeatConfiguration);
                SeatConfiguration.hwAssignments.Add(hwAssignment.HwAssignmentModel);
            }
        }

        /// <summary>
        /// Public disposal always runs the full path, including the timer release.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Runs once. The timer is released only on the disposing path. The delegate, the config,
        /// the message subscription and the table contents are cleared in every case. Clearing the
        /// two restriction tables raises their change events, which rerun the derived-table updates
        /// on the now-empty sources.
        /// </summary>
        private void Dispose(bool isDispossing)
        {
            if (!_IsDisposed)
            {
                _IsDisposed = true;
                if (isDispossing)
                {
                    if (_TiteTimer != null)
                    {
                        _TiteTimer.Stop();
                        _TiteTimer.Dispose();
                        _TiteTimer = null;
                    }
                }
                SendSeatConfig = null;
                SeatConfiguration = null;
                App.GlobalMessageDistributer.DeleteSubscription(this);

                if (CombinedFunctionsTableSource != null)
                    CombinedFunctionsTableSource.Clear();

                if (ActuatorTableSource != null)
                    ActuatorTableSource.Clear();

                if (BasicFunctionsTableSource != null)
                    BasicFunctionsTableSource.Clear();

                if (RestrictionTableSource != null)
                    RestrictionTableSource.Clear();

                if (FallbackRestrictionTableSource != null)
                    FallbackRestrictionTableSource.Clear();
            }
        }


        /// <summary>
        /// Refreshes the derived inclination tables and every hardware row each time a tab is
        /// selected. HardwareAssignmentsTableSource must exist at that point.
        /// </summary>
        private void OnTabSelected(object sender, RoutedEventArgs e)
        {
            UpdateAngleRestrictions(this, null);
            UpdateAngleFallbackRestrictions(this, null);

            foreach (var hwAssignment in HardwareAssignmentsTableSource)
            {
                hwAssignment.Update(SeatConfiguration);
            }
        }

        /// <summary>
        /// Leaving the actuators view prunes actuators that still lack a logical id.
        /// </summary>
        private void ActuatorsConfigurationView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            CheckActuators();
        }

        /// <summary>
        /// Removes actuators without a specified, nonzero logical id from the model and then from
        /// the table. After each removal the index steps back so the element that moved into the
        /// slot is checked. Example: [ok, bad, bad, ok] removes both bad entries and keeps two.
        /// </summary>
        private void CheckActuators()
        {
            if (SeatConfiguration != null)
            {
                for (int i = 0; i < SeatConfiguration.actuators.Count; i++)
                {
                    Actuator actuator = SeatConfiguration.actuators.ElementAt(i);
                    if (!actuator.logicalActuatorIdSpecified || actuator.logicalActuatorId == 0)
                    {
                        SeatConfiguration.actuators.Remove(actuator);
                        i--;
                    }
                }
            }

            if (ActuatorTableSource != null)
            {
                for (int i = 0; i < ActuatorTableSource.Count; i++)
                {
                    ActuatorData actuatorData = ActuatorTableSource.ElementAt(i);
                    if (!actuatorData.ActuatorModel.logicalActuatorIdSpecified || actuatorData.ActuatorModel.logicalActuatorId == 0)
                    {
                        ActuatorTableSource.Remove(actuatorData);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Leaving the combined functions view prunes functions that still lack an id.
        /// </summary>
        private void CombinedFunctions_OnUnloaded(object sender, RoutedEventArgs e)
        {
            CheckCombinedFunctions();
        }

        /// <summary>
        /// Removes combined functions whose common function id is unspecified or 0 from the model
        /// and the table, stepping the index back after each removal as in CheckActuators.
        /// </summary>
        private void CheckCombinedFunctions()
        {
            if (SeatConfiguration != null)
            {
                for (int i = 0; i < SeatConfiguration.combinedSeatFunctions.Count; i++)
                {
                    CombinedSeatFunction combinedSeatFunction = SeatConfiguration.combinedSeatFunctions.ElementAt(i);
                    if (!combinedSeatFunction.common.functionIdSpecified || combinedSeatFunction.common.functionId == 0)
                    {
                        SeatConfiguration.combinedSeatFunctions.Remove(combinedSeatFunction);
                        i--;
                    }
                }
            }

            if (CombinedFunctionsTableSource != null)
            {
                for (int i = 0; i < CombinedFunctionsTableSource.Count; i++)
                {
                    CombinedFunctionsData combinedFunctionsModel = CombinedFunctionsTableSource.ElementAt(i);
                    if (!combinedFunctionsModel.FunctionModel.common.functionIdSpecified || combinedFunctionsModel.FunctionModel.common.functionId == 0)
                    {
                        CombinedFunctionsTableSource.Remove(combinedFunctionsModel);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Leaving a restrictions view prunes empty restrictions of that kind.
        /// </summary>
        private void Restrictions_OnUnloaded(object sender, RoutedEventArgs e)
        {
            CheckRestrictions();
        }

        private void FallbackRestrictions_OnUnloaded(object sender, RoutedEventArgs e)
        {
            CheckRestrictions(true);
        }

        /// <summary>
        /// A restriction is kept only if it has at least one of actuator, drive, seat or memory
        /// seating restriction. The flag selects the ordinary or fallback model list and table. The
        /// model and the table are pruned separately with the same test.
        /// </summary>
        private void CheckRestrictions(bool fallback = false)
        {
            if (SeatConfiguration!=null)
            {
                var restrictions = SeatConfiguration.restrictions;
                if (fallback)
                {
                    restrictions = SeatConfiguration.fallbackRestrictions;
                }

                for (var i = 0; i < restrictions.Count; i++)
                {
                    var restriction = restrictions.ElementAt(i);
                    if (restriction.actuatorRestriction == null
                        && restriction.driveRestriction == null
                        && restriction.seatRestriction == null
                        && restriction.memorySeatingRestriction ==  null)
                    {
                        restrictions.Remove(restriction);
                        i--;
                    }
                }
            }

            var restrictedFunctions = RestrictionTableSource;
            if (fallback)
            {
                restrictedFunctions = FallbackRestrictionTableSource;
            }
            if (restrictedFunctions != null)
            {
                for (var i = 0; i < restrictedFunctions.Count; i++)
                {
                    var restriction = restrictedFunctions.ElementAt(i);
                    if (restriction.RestrictionModel.actuatorRestriction == null
                        && restriction.RestrictionModel.driveRestriction == null
                        && restriction.RestrictionModel.seatRestriction == null
                        && restriction.RestrictionModel.memorySeatingRestriction == null)
                    {
                        restrictedFunctions.Remove(restriction);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every table from the new configuration. Adding actuator rows fires
        /// ActuatorsListChanged, which already rebuilds the restriction tables once per row; the
        /// explicit calls below rebuild them again from the final state. These methods dereference
        /// SeatConfiguration, so it must be set.
        /// </summary>
        private void SeatConfigurationMainWindow_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            InitializeActuatorsModel();
            InitializebasicFunctionsModel();
            InitializeCombinedFunctionsModel();
            InitializeRestrictionsModel();
            InitializeFallbackRestrictionsModel();
            InitializeHardwareAssignementModel();
        }

        /// <summary>
        /// Detaches the change handler from the old table before replacing it. The handler is
        /// attached only after the rows are filled, so building the table raises no handler calls.
        /// </summary>
        private void InitializeHardwareAssignementModel()
        {
            if (HardwareAssignmentsTableSource != null)
            {
                HardwareAssignmentsTableSource.CollectionChanged -= HardwareAssignmentsTableSourceChanged;
            }

            HardwareAssignmentsTableSource = new ObservableCollection<HardwareAssignmentData>();
            if (SeatConfiguration != null)
            {
                foreach (var hwAssignment in SeatConfiguration.hwAssignments)
                {
                    var hwAssignmentData = new HardwareAssignmentData(SeatConfiguration, hwAssignment);
                    HardwareAssignmentsTableSource.Add(hwAssignmentData);
                }
            }

            HardwareAssignmentsTableSource.CollectionChanged += HardwareAssignmentsTableSourceChanged;
        }

        /// <summary>
        /// Clearing the old table raises its change event and empties the derived fallback table.
        /// Assigning the new collection then triggers the property callback, which subscribes to it
        /// and fills the derived table again.
        /// </summary>
        private void InitializeFallbackRestrictionsModel()
        {
            var restrictionsModels = new ObservableCollection<RestrictionData>();

            if (FallbackRestrictionTableSource != null && FallbackRestrictionTableSource.Count > 0)
            {
                FallbackRestrictionTableSource.Clear();
            }


            foreach (var restrictionModel in SeatConfiguration.fallbackRestrictions)
            {
                restrictionsModels.Add(new RestrictionData(restrictionModel, SeatConfiguration, true){PresetId=SeatConfiguration.PresetIdReference});
            }

            FallbackRestrictionTableSource = restrictionsModels;
        }

        /// <summary>
        /// Same rebuild for ordinary restrictions; the new assignment refreshes the three derived
        /// inclination tables through the property callback.
        /// </summary>
        private void InitializeRestrictionsModel()
        {
            var restrictionsModels = new ObservableCollection<RestrictionData>();

            if (RestrictionTableSource != null && RestrictionTableSource.Count > 0)
            {
                RestrictionTableSource.Clear();
            }


            foreach (var restrictionModel in SeatConfiguration.restrictions)
            {
                restrictionsModels.Add(new RestrictionData(restrictionModel, SeatConfiguration, false){PresetId=SeatConfiguration.PresetIdReference});
            }

            RestrictionTableSource = restrictionsModels;
        }

        /// <summary>
        /// Replaces the combined functions table with fresh wrappers tagged with the config's
        /// preset reference.
        /// </summary>
        private void InitializeCombinedFunctionsModel()
        {
            var combinedFunctionsModels = new ObservableCollection<CombinedFunctionsData>();

            if (CombinedFunctionsTableSource != null && CombinedFunctionsTableSource.Count > 0)
            {
                CombinedFunctionsTableSource.Clear();
            }


            foreach (var combinedSeatFunction in SeatConfiguration.combinedSeatFunctions)
            {
                var combinedFunctionsData = new CombinedFunctionsData(combinedSeatFunction, SeatConfiguration){PresetId=SeatConfiguration.PresetIdReference};
                combinedFunctionsModels.Add(combinedFunctionsData);
            }

            CombinedFunctionsTableSource = combinedFunctionsModels;
        }

        /// <summary>
        /// Replaces the basic functions table with fresh wrappers, one per basic seat function.
        /// </summary>
        private void InitializebasicFunctionsModel()
        {
            BasicFunctionsTableSource = new ObservableCollection<BasicFunctionsData>();
            foreach (var basicSeatFunction in SeatConfiguration.basicSeatFunctions)
            {
                var basicFunctionsData = new BasicFunctionsData(){BasicFunctionModel = basicSeatFunction};
                BasicFunctionsTableSource.Add(basicFunctionsData);
            }
        }

        /// <summary>
        /// Runs only when the model has actuators; with none, the previous table is left as it is.
        /// Handlers are detached from the old rows and collection. The new collection is subscribed
        /// before filling, so each added row triggers a restriction rebuild. Every actuator is
        /// initialised against MetaStore before it is wrapped.
        /// </summary>
        private void InitializeActuatorsModel()
        {
            if (SeatConfiguration.actuators.Count > 0)
            {
                if (ActuatorTableSource != null)
                {
                    foreach (var actuatorData in ActuatorTableSource)
                    {
                        actuatorData.PropertyChanged -= ActuatorDataOnPropertyChanged;
                    }
                    ActuatorTableSource.CollectionChanged -= ActuatorsListChanged;
                }

                ActuatorTableSource = new ObservableCollection<ActuatorData>();

                ActuatorTableSource.CollectionChanged += ActuatorsListChanged; 

                foreach (var actuator in SeatConfiguration.actuators)
                {
                    actuator.InitializeDataModel(MetaStore, TextContainer);
                    var actuatorData = new ActuatorData(actuator, SeatConfiguration);
                    actuatorData.PropertyChanged += ActuatorDataOnPropertyChanged;
                    ActuatorTableSource.Add(actuatorData);
                }
            }
        }

        /// <summary>
        /// A row whose ActuatorTypeId changes triggers a rebuild of both restriction tables from
        /// the model.
        /// </summary>
        private void ActuatorDataOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ActuatorData && e != null)
            {
                if (e.PropertyName == "ActuatorTypeId")
                {
                    InitializeRestrictionsModel();
                    InitializeFallbackRestrictionsModel();
                }
            }
        }

        /// <summary>
        /// Any change in the actuator rows, including each add while the table is filled, rebuilds
        /// both restriction tables.
        /// </summary>
        private void ActuatorsListChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs  e)
        {
            InitializeRestrictionsModel();
            InitializeFallbackRestrictionsModel();
        }

        /// <summary>
        /// Add and remove events are told apart by which item list is set. A Replace event carries
        /// both lists and takes the first branch.
        /// </summary>
        private void HardwareAssignmentsTableSourceChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (notifyCollectionChangedEventArgs.NewItems != null)
            {
                foreach (var newItem in notifyCollectionChangedEventArgs.NewItems)
                {
                    var tmpStruct = new HardwareAssignment();

                    HardwareAssignment assignment = newItem as HardwareAssignment;
                    if (assignment != null)
                    {
                        tmpStruct.requiredModules.AddRange(assignment.requiredModules);
                    }

                }
            }
            else if (notifyCollectionChangedEventArgs.OldItems != null)
            {
                foreach (var oldItem in notifyCollectionChangedEventArgs.OldItems)
                {
                    for (int i = 0; i < SeatConfiguration.hwAssignments.Count; i++)
                    {
                        var entry = SeatConfiguration.hwAssignments[i];

                        HardwareAssignment assignment = oldItem as HardwareAssignment;
                        if (assignment != null)
                        {
                            SeatConfiguration.hwAssignments.Remove(assignment);
                            i--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the AllPresets and CompatiblePresets menus. A preset is compatible when its
        /// actuator count does not exceed what the system devices allow. With groups, each group
        /// visible under the TB4 filter yields one submenu in each menu; without groups, flat lists
        /// are added. Clicking an entry copies and initialises the preset config, makes it the
        /// current configuration, and stores a clone in the active data container.
        /// </summary>
        private void BuildPrestsSubmenu()
        {
            var maxNumberOfActuators = SeatConfig.GetMaxActuatorsCount(SystemDevices);

            if (SystemSeatPresets == null)
            {
                // Without a preset store the menu is hidden and nothing is built.
                Presets.Visibility = Visibility.Hidden;
                return;
            }
            if (SystemSeatPresets.PresetGroups != null && SystemSeatPresets.PresetGroups.Count > 0)
            {
                // A group is dropped when TB4 is hidden and any of its name texts contains "TB4"
                // in any letter case; for example, "Seat tb4 Basic" is dropped.
                var groups = SystemSeatPresets.PresetGroups.Where(group => TB4Visibility == Visibility.Visible || !group.Name.Any(text => text?.Text != null && text.Text.IndexOf("TB4", StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
                foreach (var group in groups)
                {
                    var text = GetText(group.Name, Jalvetia.Econ.Core.Logic.ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                    MenuItem groupMenu = new MenuItem
                    {
                        Header = string.IsNullOrEmpty(text) ? "Group" : text
                    };

                    var presets = SystemSeatPresets.Presets.Where(preset => group.PresetsIdReferences.Contains(preset.Id)).ToList();
                    foreach (var preset in presets)
                    {
                        var languageCode = ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage;
                        var name = GetText(preset.Name, Jalvetia.Econ.Core.Logic.ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                        // A preset without a usable name is labelled with its id followed by "
                        // -Seat Preset".
                        MenuItem menuItem = new MenuItem {Header = string.IsNullOrEmpty(name) ? $"{preset.Id} -Seat Preset" : name ?? ""};
                        menuItem.Click += (object sender, RoutedEventArgs args) =>
                        {
                            // The preset's config goes through CreateCopy and initialisation
                            // before it is assigned; the assignment rebuilds all tables through
                            // the data context.
                            var templateConfig = CreateCopy(preset.Config);
                            templateConfig.InitializeDataModel(MetaStore, TextContainer);
                            SeatConfiguration = templateConfig;
                            XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName).SeatConfiguration = SeatConfiguration.Clone();

                        };
                        groupMenu.Items.Add(menuItem);
                    }
                    AllPresets.Items.Add(groupMenu);
             
                    var filteredMenu = new MenuItem {Header = text};
                    // Example: if the devices allow 4 actuators, a preset with 5 appears only
                    // under AllPresets.
                    var filteredPresets = SystemSeatPresets.Presets.Where(preset => group.PresetsIdReferences.Contains(preset.Id) && preset.Config.actuators.Count <= maxNumberOfActuators).ToList();
                    foreach (var preset in filteredPresets)
                    {
                        var languageCode = ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage;
                        var name = GetText(preset.Name,Jalvetia.Econ.Core.Logic.ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                        var menuItem = new MenuItem {Header = string.IsNullOrEmpty(name) ? $"{preset.Id} -{"Seat Preset"}" : name ?? ""};
                        menuItem.Click += (object sender, RoutedEventArgs args) =>
                        {
                            var templateConfig = CreateCopy(preset.Config);
                            templateConfig.InitializeDataModel(MetaStore, TextContainer);
                            SeatConfiguration = templateConfig;
                            XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName).SeatConfiguration = SeatConfiguration.Clone();
                        };
                        filteredMenu.Items.Add(menuItem);
                    }
                    CompatiblePresets.Items.Add(filteredMenu);
                    
                }
            }
            else
            {
                // Without groups, the compatible list is filtered by the same actuator limit and
                // every preset goes into AllPresets.
                var filteredPresets = SystemSeatPresets.Presets.Where(preset => preset.Config.actuators.Count <= maxNumberOfActuators).ToList();
                foreach (var preset in filteredPresets)
                {
                    var languageCode =  ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage;
                    var name = GetText(preset.Name,Jalvetia.Econ.Core.Logic.ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                    var menuItem = new MenuItem {Header = string.IsNullOrEmpty(name) ? $"{preset.Id} -{"Seat Preset"}" : name};
                    menuItem.Click += (object sender, RoutedEventArgs args) =>
                    {
                        var templateConfig = CreateCopy(preset.Config);
                        templateConfig.InitializeDataModel(MetaStore, TextContainer);
                        SeatConfiguration = templateConfig;
                        XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName).SeatConfiguration = SeatConfiguration.Clone();

                    };
                    CompatiblePresets.Items.Add(menuItem);
                }
                foreach (var preset in SystemSeatPresets.Presets)
                {
                    var languageCode =  ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage;
                    var name = GetText(preset.Name, Jalvetia.Econ.Core.Logic.ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                    var menuItem = new MenuItem {Header = string.IsNullOrEmpty(name) ? $"{preset.Id} -{"Seat Preset"}" : name };
                    menuItem.Click += (object sender, RoutedEventArgs args) =>
                    {
                        var templateConfig = CreateCopy(preset.Config);
                        templateConfig.InitializeDataModel(MetaStore, TextContainer);
                        SeatConfiguration = templateConfig;
                        XpaDataContainer.getInstance().Search(XpaDataContainerBase.ActiveContainerName).SeatConfiguration = SeatConfiguration.Clone();
                    };
                    AllPresets.Items.Add(menuItem);
                }
            }
        }


        /// <summary>
        /// Returns the text for the requested language code. If that entry is missing or empty, the
        /// English entry is used instead, and if that is also missing or empty, the result is an
        /// empty string.
        /// </summary>
        private string GetText(List<LanguageText> name, string langCode)
        {
            var languageText = name.FirstOrDefault(text => text.LanguageCode == langCode);
            if (languageText == null || string.IsNullOrEmpty(languageText.Text))
            {
                languageText = name.FirstOrDefault(text => text.LanguageCode == ProtoApplicationContext.GetLanguageCode(ELanguage.ELanguage_EN));
            }

            if (languageText != null && !string.IsNullOrEmpty(languageText.Text))
            {
                return languageText.Text;
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets the name label at once, then starts a fresh repeating timer on every render.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            SetSeatConfigName();
            // OnRender can run more than once, so an earlier timer is stopped and disposed before
            // another one is created.
            if (_TiteTimer != null)
            {
                _TiteTimer.Stop();
                _TiteTimer.Dispose();
            }
            _TiteTimer = new Timer(1000) {AutoReset = true};
            _TiteTimer.Start();
            // System.Timers.Timer raises Elapsed on a pool thread, so the label update is
            // marshalled to the UI thread at ContextIdle priority.
            _TiteTimer.Elapsed += (sender, args) =>
            {
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(SetSeatConfigName));
            };
        }

        /// <summary>
        /// Writes the header label. For a config linked to a known preset it shows the group and
        /// preset name. It adds the saved marker when the config equals the saved baseline, or else
        /// the modified marker when it differs from a fresh copy of the preset. An unknown preset
        /// id shows the generic title with that id. A config without a preset shows none when null
        /// or empty, or else custom, with the saved marker if it matches the baseline.
        /// </summary>
        private void SetSeatConfigName()
        {
            String name;
            if (SeatConfiguration != null && SeatConfiguration.PresetIdReference != 0)
            {
                if (SystemSeatPresets != null)
                {
                    var preset = SystemSeatPresets.Presets.FirstOrDefault(seatPreset => SeatConfiguration.PresetIdReference == seatPreset.Id);
                    if (preset != null)
                    {
                        // A new copy of the preset's config is compared each time, so edits to the
                        // live config are measured against the preset itself.
                        var tmpConfig = preset.Config.CloneToNew();
                        var presetName = GetPresetName(preset);
                        // The saved check comes first, so a config that was saved after being
                        // changed from its preset shows as saved, not modified.
                        if (SavedSeatConfiguration != null && SavedSeatConfiguration.Compare(SeatConfiguration))
                        {
                            name = $"{presetName} " + AppResources.Txt_Saved;
                        }
                        else if (tmpConfig == null || !tmpConfig.Compare(SeatConfiguration))
                        {
                            name = $"{presetName} " + AppResources.Txt_Modified;
                        }
                        else
                        {
                            name = $"{presetName}";
                        }
                    }
                    else
                    {
                        name = string.Format(AppResources.Seat_Configuration + " - {0}", SeatConfiguration.PresetIdReference);
                    }
                }
                else
                {
                    name = string.Format(AppResources.Seat_Configuration + " - {0}", SeatConfiguration.PresetIdReference);
                }

                NameLabel.Content = name;
            }
            else
            {
                name = AppResources.Seat_Configuration + " -  ";
                if (SeatConfiguration == null || SeatConfiguration.IsEmpty)
                {
                    name += AppResources.Seat_None;
                }
                else
                {
                    name += AppResources.Seat_Custom;
                    if (SavedSeatConfiguration != null && SavedSeatConfiguration.Compare(SeatConfiguration))
                    {
                        name += AppResources.Txt_Saved;
                    }
                }

                NameLabel.Content = name;
            }
        }

        /// <summary>
        /// Returns "group / preset" using the first TB4-filtered group that lists the preset id.
        /// With no such group the group part is empty, giving " / preset". If the preset has no
        /// usable name, it falls back to the generic title with the preset id.
        /// </summary>
        private string GetPresetName(SeatPreset preset)
        {
            string presetName = null;
            string groupName = null;
            if (preset != null)
            {
                presetName = GetText(preset.Name,Jalvetia.Econ.Core.Logic.ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                var group = SystemSeatPresets.PresetGroups?.Where(g => TB4Visibility == Visibility.Visible || !g.Name.Any(text => text?.Text != null && text.Text.IndexOf("TB4", StringComparison.OrdinalIgnoreCase) >= 0)).ToList()
                    .FirstOrDefault(g => g.PresetsIdReferences.Any(guid => guid == preset.Id));
                if (group != null)
                    groupName = GetText(group.Name, Jalvetia.Econ.Core.Logic.ProtoApplicationContext.GetLanguageCode(ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
            }
            

            if (!string.IsNullOrEmpty(presetName))
            {
                return groupName + " / " + presetName;
            }

            return string.Format(AppResources.Seat_Configuration + " - {0}", SeatConfiguration.PresetIdReference);
        }


        /// <summary>
        /// Single point where preset configs are copied before being edited.
        /// </summary>
        SeatConfig CreateCopy(SeatConfig templateConfig)
        {
            return templateConfig.CloneToNew();
        }

        private void Restrictions_Loaded(object sender, RoutedEventArgs e)
        {
            //Force update, in case referenced values has been changed in the background (such as current_value)
            foreach (var restrictionData in RestrictionTableSource)
            {
                foreach (var conditionsData in restrictionData.Conditions)
                {
                    if (conditionsData.SwitchCondition != null)
                        conditionsData.SwitchCondition.Update();
                }
            }
        }

        /// <summary>
        /// Fallback counterpart of the load refresh, updating the switch conditions of the fallback
        /// restrictions.
        /// </summary>
        private void FallbackRestrictions_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (var restrictionData in FallbackRestrictionTableSource)
            {
                foreach (var conditionsData in restrictionData.Conditions)
                {
                    if (conditionsData.SwitchCondition != null)
                        conditionsData.SwitchCondition.Update();
                }
            }
        }

        private void Mapping_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Mapping_UnLoaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Appends one empty HardwareAssignment to the model and a row wrapping the same object to
        /// the table, creating the table on first use.
        /// </summary>
        private void AddNewMapping(object sender,HardwareAssignmentData hwAssignment)
        {
            var tmpStruct = new HardwareAssignment();
            SeatConfiguration.hwAssignments.Add(tmpStruct);
            if (HardwareAssignmentsTableSource == null)
                HardwareAssignmentsTableSource = new ObservableCollection<HardwareAssignmentData>();
            HardwareAssignmentsTableSource.Add(new HardwareAssignmentData(SeatConfiguration, tmpStruct));
        }

        /// <summary>
        /// Removes the row and its model object together.
        /// </summary>
        private void RemoveMapping(object sender, HardwareAssignmentData hwAssignment)
        {
            if (hwAssignment != null)
            {
                HardwareAssignmentsTableSource.Remove(hwAssignment);
                SeatConfiguration.hwAssignments.Remove(hwAssignment.HwAssignmentModel);
            }
        }

        /// <summary>
        /// On unload, compares the live config with the saved baseline if one exists, or else with
        /// the original. Any difference offers to save.
        /// </summary>
        private async void SeatUnloaded(object sender, RoutedEventArgs e)
        {
            if (SavedSeatConfiguration != null)
            {
                if (!SavedSeatConfiguration.Compare(SeatConfiguration))
                {
                    await DoSave();
                }
            }
            else
            {
                if (!SeatConfigurationOriginal.Compare(SeatConfiguration))
                {
                    await DoSave();
                }
            }

            return;
        }

        /// <summary>
        /// Offers to save unless a disconnect was reported. The prompt text depends on whether the
        /// system is offline, and only an explicit OK saves.
        /// </summary>
        private async Task DoSave()
        {
            if (!_DisConnected)
            {
                var saveResult = new MessageDialog(AppResources.Btn_OK, AppResources.Btn_Abort)
                {
                    Title = AppResources.Msg_SeatNotSaved,
                    MessageText = IsOfflineSystem ? AppResources.Txt_SeatSaveConfig : AppResources.Seat_SendConfirmation
                }.ShowDialog();
                if (saveResult == true)
                {
                    await SaveConfiguration();
                }
            }
        }

        /// <summary>
        /// Subscribes to device added or removed messages; Dispose deletes this subscription.
        /// </summary>
        void RegisterObservers(object sender, RoutedEventArgs e)
        {
            App.GlobalMessageDistributer.AddSubscription(this, new MessageTypeFilter(MessageType.DEVICE_ADDED_REMOVED));
        }

        /// <summary>
        /// Only the standard disconnect text has an effect: it marks the control as disconnected so
        /// later unsaved-changes prompts are skipped.
        /// </summary>
        public void GetMessage(MessageProvider messageProvider)
        {
            if (messageProvider.Text.Equals(StandardisedMessages.DISCONNECTED))
            {
                _DisConnected = true;
            }
        }

        /// <summary>
        /// Selects the first visible tab, so a tab collapsed by access level is never left
        /// selected. The sender must be a TabControl.
        /// </summary>
        private void SelectedItem(object sender, RoutedEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            foreach (var item in tabControl.Items)
            {
                TabItem tabItem = item as TabItem;
                if (tabItem != null && tabItem.IsVisible)
                {
                    tabControl.SelectedItem = tabItem;
                    return;
                }
            }
        }

        /// <summary>
        /// Closing disposes the control through the full path, releasing the timer as well.
        /// </summary>
        private void OnClosed(object sender, EventArgs eventArgs)
        {
            Dispose(true);
        }

        /// <summary>
        /// Overload for selection-change arguments; it does nothing, while the RoutedEventArgs
        /// overload refreshes the derived tables.
        /// </summary>
        private void OnTabSelected(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }
    }
}
