using Prism.Mvvm;
using DORRIFEN.Models.Features.MainWindow;
using DORRIFEN.Models.Features.Seat;

namespace DORRIFEN.Models.Features
{
    /// <summary>
    /// Groups the brand-dependent switch sets; each is created once in the constructor so bindings
    /// never see null.
    /// </summary>
    public class BrandFeaturesModel : BindableBase
    {
        #region Private Fields
        /// <summary>
        /// Every child is built here because two setters are private and the others default to null
        /// without it.
        /// </summary>
        public BrandFeaturesModel()
        {
            FeatureSeatComponentsVisibility = new SeatComponentsVisibility();
            FeaturesAvailability = new FeatureComponentsAvailability();
            FeaturesSeatEnabled = new SeatFeatureComponentsEnabled();
            SeatMappingFeatureEnabled = new SeatMappingFeature();
            SeatActuatorsFeatureEnabled = new SeatActuatorsFeature();
            SeatRestrictionsFeatureVisibility = new SeatRestrictionsFeatureVisibility();
        }

        /// <summary>Mainwindow component's functionalities depending which brand is being used</summary>
        private FeatureComponentsAvailability _FeaturesAvailability;

        /// <summary> Seat component's subcomponent visibilities</summary>
        private SeatComponentsVisibility _featureSeatComponentsVisibility;

        /// <summary>Seat component's functionalites in radio item's</summary>
        private SeatFeatureComponentsEnabled _featuresSeatEnabled;

        /// <summary> Gets or sets seat restrictions view visibilities. </summary>
        private SeatRestrictionsFeatureVisibility _seatrestrictionsFeatureVisibility;

        /// <summary> Gets or sets seat mapping page functionalites. </summary>
        private SeatMappingFeature _seatMappingfeatureEnabled;

        /// <summary> Gets or sets seat actuators view functionalities. </summary>
        private SeatActuatorsFeature _seatActuatorsFeatureEnabled;
        #endregion Private Fields

        #region Public Properties

        /// <summary>Gets  mainwindow component's functionalities depending which brand is being used</summary>
        public FeatureComponentsAvailability FeaturesAvailability
        {
            get { return _FeaturesAvailability; }
            // Private setter keeps this instance fixed, so brand data must be written into its
            // properties rather than by swapping the object.
            private set { SetProperty(ref _FeaturesAvailability, value); }
        }

        /// <summary>Gets Seat component's subcomponent's visibility defined by brand feature file</summary>
        public SeatComponentsVisibility FeatureSeatComponentsVisibility
        {
            get { return _featureSeatComponentsVisibility; }
            set { SetProperty(ref _featureSeatComponentsVisibility, value); }
        }

        /// <summary> Gets Seat component's functionalites in radio item's</summary>
        public SeatFeatureComponentsEnabled FeaturesSeatEnabled
        {
            get { return _featuresSeatEnabled; }
            // Private setter for the same reason: callers change flags on the existing object.
            private set { SetProperty(ref _featuresSeatEnabled, value); }
        }

        /// <summary> Gets or sets seat actuators view functionalities. </summary>
        public SeatActuatorsFeature SeatActuatorsFeatureEnabled
        {
            get { return _seatActuatorsFeatureEnabled; }
            set { SetProperty(ref _seatActuatorsFeatureEnabled, value); }
        }

        /// <summary> Gets or sets seat restrictions view visibilities. </summary>
        public SeatRestrictionsFeatureVisibility SeatRestrictionsFeatureVisibility
        {
            get { return _seatrestrictionsFeatureVisibility; }
            set { SetProperty(ref _seatrestrictionsFeatureVisibility, value); }
        }

        /// <summary> Gets or sets seat mapping page functionalites. </summary>
        public SeatMappingFeature SeatMappingFeatureEnabled { get => _seatMappingfeatureEnabled; set => _seatMappingfeatureEnabled = value; }

        #endregion Public Properties
    }
}
