using DORRIFEN.Models.SeatMainWindow;
using DORRIFEN.SeatConfiguration.MappingConfiguration;
using DORRIFEN.ViewModels.Features;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows;
using DORRIFEN.Models;

namespace DORRIFEN.ViewModels.Seat
{
    /// <summary>
    /// View model designed to work with the Mapping tab.
    /// </summary>
    public class SeatMappingViewModel : Prism.Mvvm.BindableBase
    {
        #region ViewModel Fields

        FeaturesViewModel _featuresModel;
        ObservableCollection<HardwareAssignmentData> _hardwareAssignmentsTableSource;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs the <see cref="SeatMappingViewModel"/>.
        /// </summary>
        /// <param name="featuresModel">
        /// <see cref="FeaturesViewModel"/> that has brand feature detail.
        /// </param>
        public SeatMappingViewModel(
            FeaturesViewModel featuresModel)
            : base()
        {
            FeaturesModel = featuresModel;
        }

        #endregion
        /// <summary>
        /// This is private, so the view cannot bind to it. It only supplies the brand settings that
        /// the table getter reads.
        /// </summary>
        private FeaturesViewModel FeaturesModel
        {
            get => _featuresModel;
            set => SetProperty(ref _featuresModel, value);
        }

        /// <summary>
        /// This <see cref="ObservableCollection{T}"/> of type <see cref="HardwareAssignmentData"/>
        /// which holds all of the <see cref="HardwareAssignmentData"/> shown on the Mapping tab.
        /// </summary>
        public ObservableCollection<HardwareAssignmentData> HardwareAssignmentsTableSource
        {
            get
            {
                // Each read stamps every row with the current brand's actuator and end-switch
                // enablement. A brand change therefore reaches the rows only when the property is
                // read again.
                if (_hardwareAssignmentsTableSource != null)
                {
                    foreach (var item in _hardwareAssignmentsTableSource)
                    {
                        item.CopyVisibility = Visibility.Visible;
                        // FeaturesModel is dereferenced here without a null check, so it must be
                        // set before a non-null table is read.
                        item.ActuatorsEnabled = FeaturesModel.CurrentBrandModel.SeatMappingFeatureEnabled.Actuators;
                        item.EndswitchesEnabled = FeaturesModel.CurrentBrandModel.SeatMappingFeatureEnabled.Endswitches;
                    }
                }
            
                return _hardwareAssignmentsTableSource;
            }
            set
            {
                // Unlike the restrictions table, nothing subscribes to this collection's changes,
                // so stored rows are only updated through reads of the getter.
                SetProperty(ref _hardwareAssignmentsTableSource, value);
            }
        }
    }
}
