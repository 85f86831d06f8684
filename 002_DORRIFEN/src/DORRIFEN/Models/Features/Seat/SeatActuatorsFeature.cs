using Prism.Mvvm;

namespace DORRIFEN.Models.Features.Seat
{
    /// <summary> Defines enabled  seat actuatos view buttons</summary>
    public class SeatActuatorsFeature : BindableBase, ISeatActuatorsFeature
    {
        #region Private Fields

        /// <summary>
        /// Every actuator button starts enabled until brand data says otherwise.
        /// </summary>
        private bool _cutOutCurrent = true;
        private bool _delete = true;
        private bool _resqueDriveDirection = true;
        #endregion Private Fields

        #region Public Properties

        /// <summary> Gets or sets a value indicating whether  [resquedrive direction] is enabled.</summary>
        public bool ResquedriveDirection { get { return _resqueDriveDirection; } set { SetProperty(ref _resqueDriveDirection, value); } }

        /// <summary> Gets or sets a value indicating whether [delete] is enabled.</summary>
        public bool Delete { get { return _delete; } set { SetProperty(ref _delete, value); } }

        /// <summary> Gets or sets a value indicating whether [cut out current] is enabled.</summary>
        public bool CutOutCurrent { get { return _cutOutCurrent; } set { SetProperty(ref _cutOutCurrent, value); } }
        #endregion Public Properties

    }
}
