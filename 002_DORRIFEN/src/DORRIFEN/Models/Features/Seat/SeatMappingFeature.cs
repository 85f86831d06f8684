using Prism.Mvvm;

namespace DORRIFEN.Models.Features.Seat
{
    /// <summary>Defines seat mapping view feature visibility</summary>
    public class SeatMappingFeature : BindableBase, ISeatMappingFeature
    {
        #region Private Fields

        /// <summary>
        /// Mapping actions all start enabled, so brand data only has to switch them off.
        /// </summary>
        private bool _actuators = true;
        private bool _copy = true;
        private bool _endswitches = true;
        private bool _remove = true;
        #endregion Private Fields

        #region Public Properties

        /// <summary>Gets or sets a value indicating whether [actuators] is enabled</summary>
        public bool Actuators { get => _actuators; set => SetProperty(ref _actuators, value); }

        /// <summary> Gets or sets a value indicating whether [endswitches] is enabled</summary>
        public bool Endswitches { get => _endswitches; set => SetProperty(ref _endswitches, value); }

        /// <summary>Gets or sets a value indicating whether [copy] is enabled</summary>
        public bool Copy { get => _copy; set => SetProperty(ref _copy, value); }

        /// <summary>Gets or sets a value indicating whether [remove] is enabled </summary>
        public bool Remove { get => _remove; set => SetProperty(ref _remove, value); }

        #endregion Public Properties
    }
}
