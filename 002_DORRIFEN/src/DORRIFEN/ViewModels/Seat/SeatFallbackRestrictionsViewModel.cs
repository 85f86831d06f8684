namespace DORRIFEN.ViewModels.Seat
{
	using System.Collections.ObjectModel;
	using DORRIFEN.Models.SeatMainWindow;
	using DORRIFEN.SeatConfiguration.Restrictions;
	using DORRIFEN.ViewModels.Features;
	using Prism.Mvvm;

	/// <summary>
	/// View model for the seat restrictions page
	/// </summary>
	public class SeatFallbackRestrictionsViewModel : BindableBase
	{
		/// <summary>
		/// Private: SeatConfigurationCommandsModel
		/// </summary>
		private SeatConfigurationCommandsModel _commands;

		/// <summary>
		/// Private: FeaturesViewModel
		/// </summary>
		private FeaturesViewModel _featuresModel;

		/// <summary>
		/// Private: observable collection for restriction table
		/// </summary>
		private ObservableCollection<RestrictionData> _restrictionTableSource;

		/// <summary>
		/// Initializes a new instance of the <see cref="SeatFallbackRestrictionsViewModel"/> class.
		/// </summary>
		/// <param name="featuresModel">The features model.</param>
		public SeatFallbackRestrictionsViewModel(FeaturesViewModel featuresModel)
		{
			_restrictionTableSource = new ObservableCollection<RestrictionData>();
			FeaturesModel = featuresModel;
		}

		/// <summary>
		/// Gets and sets seat configuration commands model
		/// </summary>
		public SeatConfigurationCommandsModel Commands
		{
			get { return _commands; }
			set { SetProperty(ref _commands, value); }
		}

		/// <summary>
		/// Gets and sets the features model
		/// </summary>
		public FeaturesViewModel FeaturesModel
		{
			get
			{
				return _featuresModel;
			}

			set
			{
				SetProperty(ref _featuresModel, value);
			}
		}

		/// <summary>
		/// Gets and sets the restriction table for seat restriction settings
		/// </summary>
		public ObservableCollection<RestrictionData> RestrictionTableSource
		{
			// Each read copies the current brand's restriction column visibilities onto every
			// entry, so the table columns follow the active brand's feature set.
			get
			{
				if (_restrictionTableSource != null)
				{
					foreach (var entry in _restrictionTableSource)
					{
						// This assumes CurrentBrandModel is set whenever FeaturesModel is not
						// null.
						if (FeaturesModel != null)
						{
							entry.IgnoreInILevelVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.IgnoreInILevel;
							entry.MemoryPositionVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.MemoryPosition;
							entry.MemorySeatingRestrictionVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.MemorySeatingRestriction;
							entry.MemorySeatingRestrictionTypeVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.MemorySeatingRestrictionType;
							entry.StartILevelVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.StartILevel;
							entry.UnreliableAngleConditionVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.UnreliableAngleConditionVisibility;
							entry.DriveConditionVisibility = FeaturesModel.CurrentBrandModel.SeatRestrictionsFeatureVisibility.DriveConditionVisibility;
						}
					}
				}

				return _restrictionTableSource;
			}

			set
			{
				SetProperty(ref _restrictionTableSource, value);
			}
		}
	}
}
