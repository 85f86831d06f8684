/*
 * Edits the restriction held by the RestrictionData in the DataContext, choosing among seat
 * function, drive and actuator kinds through the RestrictionType combo box. On load, the kind
 * already present picks the combo index. The resulting selection change runs
 * UpdateSelectedRestrictionType, which clears the other two kinds in both the RestrictionModel and
 * the data wrappers and creates the chosen one only if it is missing, then puts the remaining
 * restriction into RestrictionDetails. SetSelected does the same switch but always starts a fresh
 * restriction.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ch.jalvetia.econ.Resx;
using jalvetia.x1menutree.v00;
using prineNia;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    /// <summary>
    /// Interaction logic for RestrictionView.xaml
    /// </summary>
    public partial class RestrictionView : UserControl
    {
        public RestrictionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised both by the user and by the Loaded handler setting SelectedIndex, so existing
        /// data must survive a repeated pass. The editor below shows the restriction the choice
        /// left in place.
        /// </summary>
        private void RestrictionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A sender that is not a ComboBox is tolerated: the update below does nothing for it,
            // but the details area is still refreshed.
            ComboBox selector = sender as ComboBox;
            UpdateSelectedRestrictionType(selector);
            RestrictionData data = DataContext as RestrictionData;
            if (data != null)
            {
                // If no kind matched, or nothing is selected, the data is left as it was and the
                // first non-null in the order function, drive, actuator is shown; with none set
                // the content becomes null.
                RestrictionDetails.Content = (object)data.FunctionRestriction ?? (object)data.DriveRestriction ?? data.ActuatorRestriction;
            }
        }

        private void UpdateSelectedRestrictionType(ComboBox selector)
        {
            if (selector != null)
            {
                // The kind is recognised by testing whether the selected item's text contains a
                // resource string, checked in the order seat, drive, actuator, so the first match
                // wins; the cast assumes every item is a ComboBoxItem.
                if (selector.SelectedValue != null && ((ComboBoxItem)selector.SelectedItem).Content.ToString().Contains(AppResources.Seat_Seat_Restriction))
                {
                    RestrictionData data = DataContext as RestrictionData;

                    if (data != null)
                    {
                        // Both layers are cleared, the fields on RestrictionModel and the wrapper
                        // properties, so the model and the wrappers name the same single kind.
                        data.RestrictionModel.driveRestriction = null;
                        data.RestrictionModel.actuatorRestriction = null;
                        data.DriveRestriction = null;
                        data.ActuatorRestriction = null;

                        // An existing seat restriction is kept, so reselecting the same kind, or
                        // the Loaded pass, keeps values already entered.
                        if (data.FunctionRestriction == null)
                        {
                            // A new restriction is initialised from the current data container's
                            // meta store and text container, given its defaults, and only then
                            // wrapped together with the seat configuration.
                            data.RestrictionModel.seatRestriction = new SeatFunctionRestriction();
                            data.RestrictionModel.seatRestriction.InitialiazeDataModel(XpaDataContainerBase.Current().MetaStore, XpaDataContainerBase.Current().TextContainer);
                            data.RestrictionModel.seatRestriction.SetDefaults();
                            data.FunctionRestriction = new SeatFunctionRestrictionData(data.RestrictionModel.seatRestriction, data._SeatConfiguration);
                                    
                        }

                    }
                }
                else if (selector.SelectedValue != null && ((ComboBoxItem)selector.SelectedItem).Content.ToString().Contains(AppResources.Seat_Drive_Restriction))
                {
                    RestrictionData data = DataContext as RestrictionData;

                    if (data != null)
                    {
                        data.RestrictionModel.actuatorRestriction = null;
                        data.RestrictionModel.seatRestriction = null;
                        data.FunctionRestriction = null;
                        data.ActuatorRestriction = null;

                        // Same rule as the seat branch: the drive data is only created when none
                        // exists.
                        if (data.DriveRestriction == null)
                        {
                            data.RestrictionModel.driveRestriction = new DriveRestriction();
                            data.RestrictionModel.driveRestriction.InitialiazeDataModel(XpaDataContainerBase.Current().MetaStore, XpaDataContainerBase.Current().TextContainer);
                            data.RestrictionModel.driveRestriction.SetDefaults();
                            data.DriveRestriction = new DriveRestrictionData(data.RestrictionModel.driveRestriction, data._SeatConfiguration);
                                    
                        }
                    }
                }
                else if (selector.SelectedValue != null && ((ComboBoxItem)selector.SelectedItem).Content.ToString().Contains(AppResources.Seat_Actuator_Restriction))
                {
                    RestrictionData data = DataContext as RestrictionData;

                    if (data != null)
                    {
                        data.RestrictionModel.driveRestriction = null;
                        data.RestrictionModel.seatRestriction = null;
                        data.FunctionRestriction = null;
                        data.DriveRestriction = null;

                        if (data.ActuatorRestriction == null)
                        {
                            data.RestrictionModel.actuatorRestriction = new ActuatorRestriction();
                            data.RestrictionModel.actuatorRestriction.InitialiazeDataModel(XpaDataContainerBase.Current().MetaStore, XpaDataContainerBase.Current().TextContainer);
                            data.RestrictionModel.actuatorRestriction.SetDefaults();
                            // Unlike the seat and drive wrappers, the actuator wrapper is built
                            // from the model alone, without the seat configuration.
                            data.ActuatorRestriction = new ActuatorRestrictionData(data.RestrictionModel.actuatorRestriction);
                                    
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches the kind like UpdateSelectedRestrictionType but replaces the chosen restriction
        /// even when one exists, so earlier values are lost, and it skips SetDefaults, leaving the
        /// new model as initialised. It reads SelectedItem without the SelectedValue check used
        /// above.
        /// </summary>
        private void SetSelected(ComboBox selector)
        {
            if (selector != null)
            {
                if (((ComboBoxItem)selector.SelectedItem).Content.ToString().Contains(AppResources.Seat_Seat_Restriction))
                {
                    RestrictionData data = DataContext as RestrictionData;

                    if (data != null)
                    {
                        data.RestrictionModel.driveRestriction = null;
                        data.RestrictionModel.actuatorRestriction = null;
                        data.RestrictionModel.seatRestriction = null;
                        data.DriveRestriction = null;
                        data.ActuatorRestriction = null;

                        // The seatRestriction field was just cleared above, so the seat
                        // restriction is always rebuilt from scratch here.
                        data.RestrictionModel.seatRestriction = new SeatFunctionRestriction();
                        data.RestrictionModel.seatRestriction.InitialiazeDataModel(XpaDataContainerBase.Current().MetaStore, XpaDataContainerBase.Current().TextContainer);
                        data.FunctionRestriction = new SeatFunctionRestrictionData(data.RestrictionModel.seatRestriction, data._SeatConfiguration);

                    }
                }
                else if (((ComboBoxItem)selector.SelectedItem).Content.ToString().Contains(AppResources.Seat_Drive_Restriction))
                {
                    RestrictionData data = DataContext as RestrictionData;

                    if (data != null)
                    {
                        data.RestrictionModel.driveRestriction = null;
                        data.RestrictionModel.actuatorRestriction = null;
                        data.RestrictionModel.seatRestriction = null;
                        data.FunctionRestriction = null;
                        data.ActuatorRestriction = null;

                        // As in the seat branch, the old drive restriction is discarded before a
                        // new one is made.
                        data.RestrictionModel.driveRestriction = new DriveRestriction();
                        data.RestrictionModel.driveRestriction.InitialiazeDataModel(XpaDataContainerBase.Current().MetaStore, XpaDataContainerBase.Current().TextContainer);
                        data.DriveRestriction = new DriveRestrictionData(data.RestrictionModel.driveRestriction, data._SeatConfiguration);
                    }
                }
                else if (((ComboBoxItem)selector.SelectedItem).Content.ToString().Contains(AppResources.Seat_Actuator_Restriction))
                {
                    RestrictionData data = DataContext as RestrictionData;

                    if (data != null)
                    {
                        data.RestrictionModel.driveRestriction = null;
                        data.RestrictionModel.actuatorRestriction = null;
                        data.RestrictionModel.seatRestriction = null;
                        data.FunctionRestriction = null;
                        data.DriveRestriction = null;

                        data.RestrictionModel.actuatorRestriction = new ActuatorRestriction();
                        data.RestrictionModel.actuatorRestriction.InitialiazeDataModel(XpaDataContainerBase.Current().MetaStore, XpaDataContainerBase.Current().TextContainer);
                        data.ActuatorRestriction = new ActuatorRestrictionData(data.RestrictionModel.actuatorRestriction);
                    }
                }
            }
        }

        /// <summary>
        /// Selects the combo entry matching the restriction already present: seat 0, drive 1,
        /// actuator 2. Drive is tested first, so if several kinds are set at once the drive entry
        /// wins; with none set the index is left alone.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RestrictionData data = DataContext as RestrictionData;

            if (data != null)
            {
                if (data.DriveRestriction != null)
                {
                    // When this changes the index, SelectionChanged runs, and its handler finds
                    // DriveRestriction already set and reuses it instead of overwriting it.
                    RestrictionType.SelectedIndex = 1;
                }
                else if (data.FunctionRestriction != null)
                {
                    RestrictionType.SelectedIndex = 0;
                }
                else if (data.ActuatorRestriction != null)
                {
                    RestrictionType.SelectedIndex = 2;
                }
            }
        }
    }
}
