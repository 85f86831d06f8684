using System.Windows;

using Prism.Mvvm;

namespace DORRIFEN.Models.Features.Seat
{
    /// <summary> Defines which seat restrictions features are visible </summary>
    public class SeatRestrictionsFeatureVisibility : BindableBase, ISeatRestrictionFeatureVisibility
    {
        #region Private Fields

        /// <summary>
        /// Visibility fields default to Visible, the enum's zero value, so every restriction
        /// control shows until set otherwise.
        /// </summary>
        private Visibility _accelLimitVisibility;
        private Visibility _deccelLimitVisibility;
        private Visibility _driveConditionVisibility;
        /// <summary>
        /// The value docs talk of true/false, but these are Visibility values; Hidden keeps layout
        /// space and Collapsed removes it.
        /// </summary>
        private Visibility _ignoreInILevel;
        private Visibility _memoryPosition;
        private Visibility _memorySeatingRestriction;
        private Visibility _memorySeatingRestrictionType;
        private Visibility _startILevel;
        /// <summary>
        /// The field name is spelled differently from its property; rename both together.
        /// </summary>
        private Visibility _ureliableAngleConditionVisibility;
        #endregion Private Fields

        #region Public Properties
        /// <summary>Gets or sets a value indicating whether [start ilevel]</summary>
        /// <value> <c>true</c> if [start ilevel]; otherwise, <c>false</c>.</value>
        public Visibility StartILevel { get => _startILevel; set => SetProperty(ref _startILevel, value); }

        /// <summary>Gets or sets a value indicating whether [ignore in ilevel]</summary>
        /// <value><c>true</c> if [ignore in ilevel]; otherwise, <c>false</c>.</c></value>
        public Visibility IgnoreInILevel { get => _ignoreInILevel; set => SetProperty(ref _ignoreInILevel, value); }

        /// <summary>Gets or sets a value indicating whether [memory seating restriction]</summary>
        /// <value> <c>true</c> if [memory seating restriction], otherwise, <c>false</c>.</value>
        public Visibility MemorySeatingRestriction { get => _memorySeatingRestriction; set => SetProperty(ref _memorySeatingRestriction, value); }

        /// <summary>Gets or sets a value indicating whether [memory seating restriction type]</summary>
        /// <value> <c>true</c> if [memory seating restriction type]; otherwise, <c>false</c>.</value>
        public Visibility MemorySeatingRestrictionType { get => _memorySeatingRestrictionType; set => SetProperty(ref _memorySeatingRestrictionType, value); }

        /// <summary>Gets or sets a value indicating whether [memory position]</summary>
        /// <value> <c>true</c> if [memory position]; otherwise, <c>false</c>.</value>
        public Visibility MemoryPosition { get => _memoryPosition; set => SetProperty(ref _memoryPosition, value); }

        /// <summary>Gets or sets a value indicating whether [unreliable angle condition visible]</summary>
        /// <value> <c>true</c> if [unreliable angle condition visibile]; otherwise, <c>false</c>.</value>
        public Visibility UnreliableAngleConditionVisibility { get => _ureliableAngleConditionVisibility; set => SetProperty(ref _ureliableAngleConditionVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [drive condition visible]</summary>
        /// <value> <c>true</c> if [drive condition visible]; otherwise, <c>false</c> .</value>
        public Visibility DriveConditionVisibility { get => _driveConditionVisibility; set => SetProperty(ref _driveConditionVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [drive restriction accelearion limit]</summary>
        /// <value> <c>true</c> if [restriction accelearation limit]; otherwise, <c>false</c>.</value>
        public Visibility DriveRestrictionAccelLimitVisibility { get => _accelLimitVisibility; set => SetProperty(ref _accelLimitVisibility, value); }

        /// <summary> Gets or sets a value indicating whether [drive restriction deceleration]</summary>
        /// <value> <c>true</c> if [restriction deceleration]; otherwise, <c>false</c>.</value>
        public Visibility DriveRestrictionDeccelLimitVisibility { get => _deccelLimitVisibility; set => SetProperty(ref _deccelLimitVisibility, value); }
        #endregion Public Properties
    }
}
