/*
 * Holds the state behind a seat-configuration window: the tables of basic functions, combined
 * functions and restriction rows, the child view models for actuators, restrictions and mapping,
 * the shown, system and original seat configurations, the system devices and presets, and a few
 * flags. Properties with backing fields go through Prism's SetProperty, which assigns and raises
 * PropertyChanged only when the new value differs, so bound views follow them. The auto-properties
 * raise nothing, so a view bound to one of them does not refresh when it is reassigned. The class
 * only holds data; other code fills and reads it.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using DORRIFEN.SeatConfiguration;
using DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration;
using DORRIFEN.SeatConfiguration.Restrictions;
using DORRIFEN.ViewModels;
using DORRIFEN.ViewModels.Seat;
using Prism.Events;
using Prism.Mvvm;
using jalvetia.x1meta;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Controls.DataModel.Text;
using Jalvetia.Econ.Resource.Localization;
using System.Windows.Controls;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using prineNia;
#endregion

namespace DORRIFEN.Models.SeatMainWindow {
	public class SeatConfigurationDataModel : BindableBase {
		/// <summary>
		/// The table sources start null and are replaced whole through their properties; because
		/// SetProperty compares with the stored reference, a notification fires only when a
		/// different collection instance is assigned.
		/// </summary>
		private ObservableCollection<BasicFunctionsData> _basicFunctionsTableSource;

		private ObservableCollection<CombinedFunctionsData> _combinedFunctionsTableSource;

		private ObservableCollection<InclinationConditionRestrictionData> _angleRestrictionTableSource;
		private ObservableCollection<InclinationConditionRestrictionData> _angleFallbackRestrictionTableSource;

		private SeatConfig _seatConfiguration;

		private List<X1TopoDevice> _systemDevices;
		private uint _systemSeatPresetsUpdateNo;
		private SeatActuatorViewModel _actuatorsViewModel;
		private SeatRestrictionsViewModel _restrictionsViewModel;
		private SeatFallbackRestrictionsViewModel _fallbackRestrictionsViewModel;
		/// <summary>
		/// Both flags start true; since SetProperty compares with the stored value, a first
		/// assignment of true raises no notification.
		/// </summary>
		private bool _isValidConfig = true;
		private bool _isEnabled = true;
		/// <summary>
		/// These menu collections are created once and have private setters, so bindings keep the
		/// same instances for the model's lifetime; their contents change by adding or removing
		/// items, which ObservableCollection announces itself.
		/// </summary>
		public ObservableCollection<MenuItem> CompatiblePresetsItems { get; private set; } = new ObservableCollection<MenuItem>();
		public ObservableCollection<MenuItem> AllPresetsItems { get; private set; } = new ObservableCollection<MenuItem>();

		/// <summary>
		/// Only the text context is built here, from the given event aggregator; the tables, view
		/// models, configurations and device list stay null until outside code assigns them.
		/// </summary>
		public SeatConfigurationDataModel(IEventAggregator currentEventAggregator) {
			TextDataContext = new SeatConfigTextContext(currentEventAggregator);
		}
		public SeatActuatorViewModel ActuatorsViewModel {
			get
			{
				return this._actuatorsViewModel;
			}
			set
			{
				base.SetProperty<SeatActuatorViewModel>(ref this._actuatorsViewModel, value, "ActuatorsViewModel");
			}
		}

		public SeatRestrictionsViewModel RestrictionsViewModel {
			get
			{
				return this._restrictionsViewModel;
			}
			set
			{
				base.SetProperty<SeatRestrictionsViewModel>(ref this._restrictionsViewModel, value, "RestrictionsViewModel");
			}
		}
		public SeatFallbackRestrictionsViewModel FallbackRestrictionsViewModel {
			get
			{
				return this._fallbackRestrictionsViewModel;
			}
			set
			{
				base.SetProperty<SeatFallbackRestrictionsViewModel>(ref this._fallbackRestrictionsViewModel, value, "FallbackRestrictionsViewModel");
			}
		}

		public ObservableCollection<BasicFunctionsData> BasicFunctionsTableSource {
			get
			{
				return this._basicFunctionsTableSource;
			}
			set
			{
				base.SetProperty<ObservableCollection<BasicFunctionsData>>(ref this._basicFunctionsTableSource, value, "BasicFunctionsTableSource");
			}
		}
		public ObservableCollection<CombinedFunctionsData> CombinedFunctionsTableSource {
			get
			{
				return this._combinedFunctionsTableSource;
			}
			set
			{
				base.SetProperty<ObservableCollection<CombinedFunctionsData>>(ref this._combinedFunctionsTableSource, value, "CombinedFunctionsTableSource");
			}
		}

		private SeatMappingViewModel _mappingViewModel;

		public SeatMappingViewModel MappingViewModel {
			get
			{
				return this._mappingViewModel;
			}
			set
			{
				base.SetProperty<SeatMappingViewModel>(ref this._mappingViewModel, value, "MappingViewModel");
			}
		}

		private ObservableCollection<InclinationConditionRestrictionData> _speedRestrictionTableSource;

		public ObservableCollection<InclinationConditionRestrictionData> SpeedRestrictionTableSource {
			get
			{
				return this._speedRestrictionTableSource;
			}
			set
			{
				base.SetProperty<ObservableCollection<InclinationConditionRestrictionData>>(ref this._speedRestrictionTableSource, value, "SpeedRestrictionTableSource");
			}
		}

		private ObservableCollection<InclinationConditionRestrictionData> _actuatorMovementAngleRestrictionTableSource;

		public ObservableCollection<InclinationConditionRestrictionData> ActuatorMovementAngleRestrictionTableSource {
			get
			{
				return this._actuatorMovementAngleRestrictionTableSource;
			}
			set
			{
				base.SetProperty<ObservableCollection<InclinationConditionRestrictionData>>(ref this._actuatorMovementAngleRestrictionTableSource, value, "ActuatorMovementAngleRestrictionTableSource");
			}
		}
		public ObservableCollection<InclinationConditionRestrictionData> AngleRestrictionTableSource {
			get
			{
				return this._angleRestrictionTableSource;
			}
			set
			{
				base.SetProperty<ObservableCollection<InclinationConditionRestrictionData>>(ref this._angleRestrictionTableSource, value, "AngleRestrictionTableSource");
			}
		}
		public ObservableCollection<InclinationConditionRestrictionData> AngleFallbackRestrictionTableSource {
			get
			{
				return this._angleFallbackRestrictionTableSource;
			}
			set
			{
				base.SetProperty<ObservableCollection<InclinationConditionRestrictionData>>(ref this._angleFallbackRestrictionTableSource, value, "AngleFallbackRestrictionTableSource");
			}
		}

		/// <summary>
		/// Virtual, so a derived model can change how the shown configuration is read or set;
		/// unlike CurrentSystemSeatConfiguration and SeatConfigurationOriginal below, assigning it
		/// notifies bindings.
		/// </summary>
		public virtual SeatConfig DisplayedSeatConfiguration {
			get
			{
				return this._seatConfiguration;
			}
			set
			{
				base.SetProperty<SeatConfig>(ref this._seatConfiguration, value, "DisplayedSeatConfiguration");
			}
		}

		public X1MetaStore MetaStore {
			get;
			set;
		}

		public SeatConfig CurrentSystemSeatConfiguration {
			get;
			set;
		}

		/// <summary>
		/// A plain List: SetProperty notifies only when a different list is assigned, so adding to
		/// or removing from the current list is not seen by bindings.
		/// </summary>
		public List<X1TopoDevice> SystemDevices {
			get
			{
				return this._systemDevices;
			}
			set
			{
				base.SetProperty<List<X1TopoDevice>>(ref this._systemDevices, value, "SystemDevices");
			}
		}

		public SeatConfig SeatConfigurationOriginal {
			get;
			set;
		}

		public SeatConfigTextContext TextDataContext {
			get;
			set;
		}
		public bool IsOfflineSystem {
			get;
			set;
		}
		public bool IsValidConfig {
			get
			{
				return this._isValidConfig;
			}
			set
			{
				base.SetProperty<bool>(ref this._isValidConfig, value, "IsValidConfig");
			}
		}

		public bool IsEnabled {
			get
			{
				return this._isEnabled;
			}
			set
			{
				base.SetProperty<bool>(ref this._isEnabled, value, "IsEnabled");
			}
		}

		public string TargetTab { get; set; }
		public SeatPresetStore SystemSeatPresets {
			get;
			internal set;
		}
		/// <summary>
		/// The setter bypasses SetProperty: it stores the number and rebuilds PresetsToolTip on
		/// every assignment, with no change notification for either. For example, assigning 7 gives
		/// the load-presets resource text followed by " Ver. (7)".
		/// </summary>
		public uint SystemSeatPresetsUpdateNo {
			get => this._systemSeatPresetsUpdateNo;
			internal set {
				_systemSeatPresetsUpdateNo = value;
				PresetsToolTip = AppResources.Txt_LoadPresets + string.Format(" Ver. ({0})", _systemSeatPresetsUpdateNo);
			}
		}

		internal SystemLanguageStorage TextContainer { get; set; }

		private string _nameLabelContent;
		
		/// <summary>
		/// Stays null until SystemSeatPresetsUpdateNo is first assigned; as a plain auto-property
		/// it does not announce the text built there, so a view already showing it keeps the old
		/// text.
		/// </summary>
		public string PresetsToolTip { get; set; }

		public string NameLabelContent
		{
			get
			{
				return this._nameLabelContent;
			}
			set
			{
				base.SetProperty<string>(ref this._nameLabelContent, value, "NameLabelContent");
			}
		}
	}
}
