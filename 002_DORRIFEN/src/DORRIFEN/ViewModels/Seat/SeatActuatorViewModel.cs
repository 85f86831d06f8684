namespace DORRIFEN.ViewModels.Seat
{
	using System.Collections.ObjectModel;
	using DORRIFEN.Models.SeatMainWindow;
	using DORRIFEN.ViewModels.Features;
	using Prism.Mvvm;

	/// <summary>
	/// View model for the seat actuator page
	/// </summary>
	public class SeatActuatorViewModel : BindableBase
	{
		/// <summary>
		/// Private: observable collection for actuator table
		/// </summary>
		private ObservableCollection<Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData> _actuatorTableSource;

		/// <summary>
		/// Private: SeatConfigurationCommandsModel
		/// </summary>
		private SeatConfigurationCommandsModel _commands;

		/// <summary>
		/// Private: FeaturesViewModel
		/// </summary>
		private FeaturesViewModel _featuresModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="SeatActuatorViewModel"/> class.
		/// </summary>
		/// <param name="featuresModel">The features model.</param>
		public SeatActuatorViewModel(FeaturesViewModel featuresModel)
		{
			_actuatorTableSource = new ObservableCollection<Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData>();
			FeaturesModel = featuresModel;
		}

		/// <summary>
		/// Gets and sets the seat configuration commands model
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

			private set
			{
				SetProperty(ref _featuresModel, value);
			}
		}

		/// <summary>
		/// Gets and sets the actuator table source for seat actuator settings
		/// </summary>
		public ObservableCollection<Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model.ActuatorData> ActuatorTableSource
		{
			get
			{
				// The getter pushes the current brand's actuator feature flags into every entry on
				// each read, so entries added later or a brand change take effect on the next
				// access.
				if (_actuatorTableSource != null)
				{
					foreach (var entry in _actuatorTableSource)
					{
						// With no features model, entries keep whatever flags they already had.
						if (FeaturesModel != null)
						{
							entry.CutOutCurrentEnabled = FeaturesModel.CurrentBrandModel.SeatActuatorsFeatureEnabled.CutOutCurrent;
							entry.ResqueDriveDirectionEnabled = FeaturesModel.CurrentBrandModel.SeatActuatorsFeatureEnabled.ResquedriveDirection;
						}
					}
				}

				return _actuatorTableSource;
			}

			set
			{
				SetProperty(ref _actuatorTableSource, value);
			}
		}
	}
}
