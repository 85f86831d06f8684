using Prism.Mvvm;

namespace DORRIFEN.Models.Features.Seat
{
    /// <summary>Defines Seat component functionalities</summary>
    public class SeatFeatureComponentsEnabled : BindableBase, ISeatFeatureComponents
    {
        #region Private Fields

        /// <summary>
        /// Unlike FeatureComponentsAvailability, these start false, so a seat feature stays
        /// disabled until explicitly enabled.
        /// </summary>
        private bool _actuators;
        private bool _angleRestrictions;
        private bool _combinedFunctions;
        private bool _delete;
        private bool _functions;
        private bool _functionsOrder;
        private bool _mapping;
        private bool _restrictions;
        private bool _save;
        /// <summary>
        /// Named without the leading underscore, unlike its siblings; the property below refers to
        /// it by this name.
        /// </summary>
        private bool fallbackAngleRestrictions;
        private bool _fallbackRestrictions;
        /// <summary>
        /// Seat presets is the only flag here that starts enabled.
        /// </summary>
        private bool _seatPresets = true;
        #endregion Private Fields

        #region Public Properties

        /// <summary>Gets or sets a value indicating whether [actuators]</summary>
        public bool Actuators { get => _actuators; set => SetProperty(ref _actuators, value); }

        /// <summary>Gets or sets a value indicating whether [functions]</summary>
        public bool Functions { get => _functions; set => SetProperty(ref _functions, value); }

        /// <summary>Gets or sets a value indicating whether [combinedfunctions] is enabled </summary>
        public bool CombinedFunctions { get => _combinedFunctions; set => SetProperty(ref _combinedFunctions, value); }

        /// <summary>Gets or sets a value indicating whether [functions order] is enabled </summary>
        public bool FunctionsOrder { get => _functionsOrder; set => SetProperty(ref _functionsOrder, value); }

        /// <summary>Gets or sets a value indicating whether [restrictions] is enabled </summary>
        public bool Restrictions { get => _restrictions; set => SetProperty(ref _restrictions, value); }

        /// <summary>Gets or sets a value indicating whether [fallback restrictions] is enabled </summary>
        public bool FallbackRestrictions { get => _fallbackRestrictions; set => SetProperty(ref _fallbackRestrictions, value); }

        /// <summary>Gets or sets a value indicating whether [mapping]</summary>
        public bool Mapping { get => _mapping; set => SetProperty(ref _mapping, value); }

        /// <summary>Gets or sets a value indicating whether[seat presets] is enabled</summary>
        public bool SeatPresets { get => _seatPresets; set => SetProperty(ref _seatPresets, value); }

        /// <summary> Gets or sets a value indicating whether [save] is enabled </summary>
        public bool Save { get => _save; set => SetProperty(ref _save, value); }

        /// <summary>Gets or sets a value indicating whether [delete] is enabled</summary>
        public bool Delete { get => _delete; set => SetProperty(ref _delete, value); }

        /// <summary> Gets or sets a value indicating whether [angle restrictions] is enabled</summary>
        public bool AngleRestrictions { get => _angleRestrictions; set => SetProperty(ref _angleRestrictions, value); }

        /// <summary>Gets or sets a value indicating whether [fallback angle restrictions]</summary>
        public bool FallbackAngleRestrictions { get => fallbackAngleRestrictions; set => SetProperty(ref fallbackAngleRestrictions, value); }

        #endregion Public Properties
    }
}
