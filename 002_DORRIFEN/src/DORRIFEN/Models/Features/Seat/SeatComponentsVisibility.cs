using System.Windows;

using Prism.Mvvm;

namespace DORRIFEN.Models.Features.Seat
{
    /// <summary> Defines seat visible components  </summary>
    public class SeatComponentsVisibility : BindableBase, ISeatFeatureComponentsVisibility
    {
        #region Private Fields

        /// <summary>
        /// All fields start as Visible, so every seat sub-page shows until brand data collapses it.
        /// </summary>
        private Visibility _actuatorsVisibility;

        private Visibility _angleRestrictionsVisibility;
        private Visibility _combinedFunctionsVisibility;
        private Visibility _deleteVisibility;
        private Visibility _fallbackRestrictionsVisibility;
        /// <summary>
        /// Typed as object, not Visibility, so any value can be stored; bindings must supply
        /// something convertible to Visibility.
        /// </summary>
        private object _fallbackAngleRestrictionsVisibility;
        private Visibility _functionsOrderVisibility;

        private Visibility _functionsVisibility;

        private Visibility _mappingVisibility;

        private Visibility _restrictionsVisibility;

        private Visibility _saveVisibility;

        private Visibility _seatPresetsVisibility;
        #endregion Private Fields

        #region Public Constructors

        /// <summary>Constructor for SeatComponentVisibility </summary>
        public SeatComponentsVisibility()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>Gets or sets a value indicating whether [actuators visible].</summary>
        /// <value><c>true</c> if [actuators] is visible; otherwise, <c>false</c>.</c></value>
        public Visibility ActuatorsVisibility { get => _actuatorsVisibility; set => SetProperty(ref _actuatorsVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [functions] is visible</summary>
        /// <value> <c>true</c> if [functions]; otherwise, <c>false</c>.</c></value> .
        public Visibility FunctionsVisibility { get => _functionsVisibility; set => SetProperty(ref _functionsVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [combined functions]</summary>
        /// <value> <c>true</c> if [combined functions]; otherwise, <c>false</c>.</c></value>
        public Visibility CombinedFunctionsVisibility { get => _combinedFunctionsVisibility; set => SetProperty(ref _combinedFunctionsVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [functions order] is visible.</summary>
        /// <value> <c>true</c> if [functions order]; otherwise, <c>false</c>.</c></value> .
        public Visibility FunctionsOrderVisibility { get => _functionsOrderVisibility; set => SetProperty(ref _functionsOrderVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [restrictions]</summary>
        /// <value> <c>true</c> if [restrictions]; otherwise, <c>false</c>.</c></value>
        public Visibility RestrictionsVisibility { get => _restrictionsVisibility; set => SetProperty(ref _restrictionsVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [fallback restructions]</summary>
        /// <value><c>true</c> if [fallback restrictions]; otherwise, <c>false</c>.</c></value>
        public Visibility FallbackRestrictionsVisibility { get => _fallbackRestrictionsVisibility; set => SetProperty(ref _fallbackRestrictionsVisibility, value); }

        /// <summary> Gets or sets a value indicating whether  [angle restrictions] is visible.</summary>
        /// <value> <c>true</c> if [angle restrictions]; otherwise, <c>false</c>.</c></value>
        public Visibility AngleRestrictionsVisibility { get => _angleRestrictionsVisibility; set => SetProperty(ref _angleRestrictionsVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [mapping] is visible</summary>
        /// <value> <c>true</c> if [mapping]; otherwise, <c>false</c>.</c></value>
        public Visibility MappingVisibility { get => _mappingVisibility; set => SetProperty(ref _mappingVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [save] is visible</summary>
        /// <value> <c>true</c> if [save]; otherwise, <c>false</c> .</value>.
        public Visibility SaveVisibility { get => _saveVisibility; set => SetProperty(ref _saveVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [delete] is visible </summary>
        /// <value> <c>true</c> if [delete]; otherwise, <c>false</c> .</value>
        public Visibility DeleteVisibility { get => _deleteVisibility; set => SetProperty(ref _deleteVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [seatpresets] is visible</summary>
        /// <value>  <c>true</c> if [seatprsets]; otherwise, <c>false</c>. </value>
        public Visibility SeatPresetsVisibility { get => _seatPresetsVisibility; set => SetProperty(ref _seatPresetsVisibility, value); }

        /// <summary>Gets or sets a value indicating whether [fallback angle restrictions]</summary>
        public object FallbackAngleRestrictionsVisibility { get => _fallbackAngleRestrictionsVisibility; set => SetProperty(ref _fallbackAngleRestrictionsVisibility, value); }

        #endregion Public Properties
    }
}
