/*
 * Keeps the Restrictions table's row collection in step with the current brand and with its own
 * contents. Each read of RestrictionTableSource copies the brand's restriction-column visibility
 * flags onto every row. Each collection assigned through the property gets a CollectionChanged
 * subscription through OnPropertyChanged. On every add, remove or other change,
 * CreateRestrictionAutomationIds renumbers the automation ids within each restriction type.
 */
using DORRIFEN.Models.SeatMainWindow;
using DORRIFEN.SeatConfiguration.Restrictions;
using DORRIFEN.ViewModels.Features;
using System.Collections.ObjectModel;
using System.Linq;
using DORRIFEN.SeatConfiguration;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace DORRIFEN.ViewModels.Seat
{
    public class SeatRestrictionsViewModel : Prism.Mvvm.BindableBase
    {
        #region ViewModel Fields

        SeatConfigurationCommandsModel _commands;
        FeaturesViewModel _featuresModel;
        ObservableCollection<RestrictionData> _restrictionTableSource;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs the <see cref="SeatRestrictionsViewModel"/>.
        /// </summary>
        /// <param name="featuresModel">
        /// <see cref="FeaturesViewModel"/>
        /// </param>
        public SeatRestrictionsViewModel(
            FeaturesViewModel featuresModel)
            : base()
        {
            // Set fields
            RestrictionTableSource = new ObservableCollection<RestrictionData>();

            // The table source is assigned before FeaturesModel, so the getter's FeaturesModel
            // null check skips the visibility copy during construction.
            FeaturesModel = featuresModel;
        }

        #endregion

        #region ViewModel Methods

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            // Reacts only to a new collection assigned through SetProperty, which raises this
            // notification only when the reference actually changes.
            if (args.PropertyName == nameof(RestrictionTableSource))
            {
                // This subscribes the new collection, and the setter unsubscribes the old one, so
                // at most one collection at a time feeds the renumbering handler.
                if (_restrictionTableSource != null)
                    _restrictionTableSource.CollectionChanged += CreateRestrictionAutomationIds;
            }
        }

        #endregion

        #region ViewModel Properties

        /// <summary>
        /// Property holding <see cref="SeatRestrictionsViewModel"/>'s <see cref="SeatConfigurationCommandsModel"/>
        /// </summary>
        public SeatConfigurationCommandsModel Commands
        {
            get => _commands;
            set => SetProperty(ref _commands, value);
        }

        /// <summary>
        /// Holds a link to <see cref="FeaturesViewModel"/> view model.
        /// </summary>
        public FeaturesViewModel FeaturesModel
        {
            get => _featuresModel;
            set => SetProperty(ref _featuresModel, value);
        }

        /// <summary>
        /// This <see cref="ObservableCollection{T}"/> of type <see cref="RestrictionData"/>
        /// </summary>
        public ObservableCollection<RestrictionData> RestrictionTableSource
        {
            get
            {
                // Every read, including reads by bindings and by CreateRestrictionAutomationIds,
                // pushes the current brand's visibility flags onto every row, so rows added later
                // still pick them up.
                if (_restrictionTableSource != null)
                {
                    foreach (var item in _restrictionTableSource)
                    {
                        if (FeaturesModel != null)
                        {
                            item.IgnoreInILevelVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.IgnoreInILevel;
                            item.MemoryPositionVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.MemoryPosition;
                            item.MemorySeatingRestrictionVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.MemorySeatingRestriction;
                            item.MemorySeatingRestrictionTypeVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.MemorySeatingRestrictionType;
                            item.StartILevelVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.StartILevel;
                        }
                    }
                }

                return _restrictionTableSource;
            }
            set
            {
                // The old collection is detached first; a stale subscription would renumber rows
                // of a collection the table no longer shows.
                if(_restrictionTableSource != null)
                {
                    _restrictionTableSource.CollectionChanged -= CreateRestrictionAutomationIds;
                }

                SetProperty(ref _restrictionTableSource, value);
            }
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Rebuilds every row's automation id on any collection change, regardless of which items
        /// the event args name.
        /// </summary>
        private void CreateRestrictionAutomationIds(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Group by RestrictionType
            var groupedByBool = RestrictionTableSource.GroupBy(item => item.RestrictionType);

            // Convert to a Dictionary<int, List<RestrictionData>>
            var dictionary = groupedByBool.ToDictionary(
                group => group.Key,
                group => group.ToList());

            // Based on keys in the dictionary set the RestrictionAutomationId of each item e.g. Restriction_Function_1, Restriction_Actuator_2, etc.
            foreach (var kvp in dictionary)
            {
                int restrictionType = kvp.Key;
                // Sorting by the existing id keeps rows' relative order stable, and a null id
                // sorts first. For example, Actuator rows with ids null, "Restriction_Actuator_1"
                // and "Restriction_Actuator_2" come out as _1, _2 and _3, so the new row takes _1
                // and the others shift up one.
                List<RestrictionData> restrictionList = kvp.Value.OrderBy(r => r.RestrictionAutomationId).ToList();

                for (int i = 0; i < restrictionList.Count; i++)
                {
                    // Numbers start at 1 and run without gaps within each type, so a removal
                    // closes the gap in that type's numbering.
                    restrictionList[i].RestrictionAutomationId = $"{"Restriction_"}{GetRestrictionTypeName(restrictionType)}{"_"}{i + 1}";
                }
            }
        }

        /// <summary>
        /// Maps the restriction type constants to the words used in automation ids, and any other
        /// value gives "Unknown".
        /// </summary>
        private string GetRestrictionTypeName(int restrictionType)
        {
            if (restrictionType == RestrictionData.FUNCTION)
                return "Function";
            else if (restrictionType == RestrictionData.ACTUATOR)
                return "Actuator";
            else if (restrictionType == RestrictionData.DRIVE)
                return "Drive";
            else if (restrictionType == RestrictionData.POLARITY)
                return "Polarity";
            else if (restrictionType == RestrictionData.MEMORY)
                return "Memory";
            else
                return "Unknown";
        }
        #endregion
    }
}
