/*
 * Keeps one feature model per brand id and feeds change notifications into the seat feature
 * evaluators and the main toolbar. A brand event sets ActiveBrandId, and the property-changed
 * override then picks or creates the model for that id, moves the availability and enabled-state
 * subscriptions onto it, and re-runs the main seat evaluation. An access level change re-runs both
 * evaluators and then copies the restriction visibility flags from the feature visibility service
 * into the current model. A change on the shared AppFunctionParams instance recomputes which
 * toolbar tools are enabled, from load and connection state and from the devices in the active
 * data container.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Jalvetia.Econ.Branding.Logic.Feature;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Drarodex.Output;

using DORRIFEN.Data;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.DataTypes.Events.Branding;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Models.Features;
using DORRIFEN.Models.Features.MainWindow;
using DORRIFEN.Models.Features.Seat;
using DORRIFEN.ViewModels.Main;

using Prism.Events;

namespace DORRIFEN.ViewModels.Features
{
  /// <summary>
  /// Serves as the IFeaturesVisibilityService through which both evaluators read CurrentBrandModel
  /// and ReadModeOnly, so they work on whichever brand model is current when they run.
  /// </summary>
  public class FeaturesViewModel : BaseViewModel, IFeaturesVisibilityService
  {
    /// <summary>
    /// Key of the model created in InitModel before any brand event arrives.
    /// </summary>
    private const uint DummyBrandId = 0;
    /// <summary>
    /// Starts at a value different from DummyBrandId, so the assignment in InitModel is a real
    /// change of ActiveBrandId.
    /// </summary>
    private uint _activeBrandId = 0xFFFFFF;
    private bool _readModeOnly;
    private BrandFeaturesModel _currentBrandModel;

    private readonly MainSeatFeaturesEvaluations _seatMainFeaturesEvaluations;
    private readonly SpecificSeatFeaturesEvaluations _seatSpecificFeaturesEvaluations;

    private readonly IBrandAccessLevelService _brandAccessLevelService;
    private readonly IFeatureVisibilityService _featureVisibilityService;
    private readonly IMainToolBarViewModel _toolBarViewModel;

    public FeaturesViewModel(MainSeatFeaturesEvaluations mainSeatFeaturesEvaluations,
      SpecificSeatFeaturesEvaluations specificSeatFeaturesEvaluations, IMainToolBarViewModel toolBarViewModel,
      IFeatureVisibilityService featureVisibilityService, IBrandAccessLevelService brandAccessLevelService,
      IEventAggregator currentEventAggregator)
    {
      // Created before InitModel, which adds the dummy entry to it.
      BrandFeatureModelDictionary = new Dictionary<uint, BrandFeaturesModel>();

      _brandAccessLevelService = brandAccessLevelService;
      _toolBarViewModel = toolBarViewModel;

      _seatMainFeaturesEvaluations = mainSeatFeaturesEvaluations;
      // Back-references are set before InitModel runs, because the main evaluator returns early
      // while its FeaturesViewModel is null and the first evaluation would otherwise do nothing.
      _seatMainFeaturesEvaluations.FeaturesViewModel = this;

      _seatSpecificFeaturesEvaluations = specificSeatFeaturesEvaluations;
      _seatSpecificFeaturesEvaluations.FeaturesViewModel = this;

      _featureVisibilityService = featureVisibilityService;

      currentEventAggregator.GetEvent<BrandChangedEvent>().Subscribe(BrandChanged);
      currentEventAggregator.GetEvent<AccessLevelChangedEvent>().Subscribe(AccessLevelChanged);
      // An unsupported brand is only logged by its handler. Brand and access level events drive
      // the re-evaluation.
      currentEventAggregator.GetEvent<NotSupportedBrandEvent>().Subscribe(NotSupportedBrand);

      InitModel();
    }

    /// <summary>
    /// Grows by one entry per distinct brand id seen and this class never removes entries, so
    /// switching back to a brand reuses its earlier model and that model's state.
    /// </summary>
    public Dictionary<uint, BrandFeaturesModel> BrandFeatureModelDictionary{ get; }

    public uint ActiveBrandId
    {
      get => _activeBrandId;
      set => SetProperty(ref _activeBrandId, value);
    }

    // ReSharper disable once MemberCanBePrivate.Global
    public BrandFeaturesModel CurrentBrandModel
    {
      get => _currentBrandModel;
      set => SetProperty(ref _currentBrandModel, value);
    }

    public bool ReadModeOnly
    {
      get => _readModeOnly;
      set => SetProperty(ref _readModeOnly, value);
    }

    /// <summary>
    /// Re-runs the full evaluation with the access level the service holds now, whereas
    /// AccessLevelChanged uses the level carried by its event.
    /// </summary>
    public void EvaluateFeatures()
    {
      FeaturesAccessLevelVisibilityRecognition(_brandAccessLevelService.CurrentAccessLevel);
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs args)
    {
      base.OnPropertyChanged(args);
      // Example: a brand event with id 7 for an unseen brand creates a new model under key 7. A
      // later event with 0 finds the dummy model again and does not add a second entry, which
      // Dictionary.Add would reject as a duplicate key.
      if (args.PropertyName == nameof(ActiveBrandId))
      {
        BrandFeatureModelDictionary.TryGetValue(ActiveBrandId, out BrandFeaturesModel brandFeaturesModel);
        if (brandFeaturesModel == null)
        {
          brandFeaturesModel = new BrandFeaturesModel();
          BrandFeatureModelDictionary.Add(ActiveBrandId, brandFeaturesModel);
        }

        // Handlers are removed from the previous model first. This way only the current model's
        // changes drive evaluation, and a model selected again does not get a second subscription.
        if (CurrentBrandModel != null)
        {
          CurrentBrandModel.FeaturesSeatEnabled.PropertyChanged -= SeatFeaturesEnabledOnPropertyChanged;
          CurrentBrandModel.FeaturesAvailability.PropertyChanged -= AvailableFeaturesPropertyChanged;
        }

        brandFeaturesModel.FeaturesSeatEnabled.PropertyChanged += SeatFeaturesEnabledOnPropertyChanged;
        brandFeaturesModel.FeaturesAvailability.PropertyChanged += AvailableFeaturesPropertyChanged;

        // Assigned before EvaluateSeatFeatures because the evaluator reads CurrentBrandModel back
        // through the service interface.
        CurrentBrandModel = brandFeaturesModel;
        _seatMainFeaturesEvaluations.EvaluateSeatFeatures();
      }

      // ReadModeOnly reaches the evaluator only when EvaluateSeatFeatures copies it, so a full run
      // is needed to flip every enabled flag.
      if (args.PropertyName == nameof(ReadModeOnly))
      {
        _seatMainFeaturesEvaluations.EvaluateSeatFeatures();
      }
    }

    /// <summary>
    /// Registers on the shared AppFunctionParams instance, then seeds and selects the dummy model.
    /// Selecting it sets CurrentBrandModel through OnPropertyChanged before the first visibility
    /// refresh dereferences it.
    /// </summary>
    private void InitModel()
    {
      AppFunctionParams.Instance.PropertyChanged += AppFunctionParamsOnPropertyChanged;

      BrandFeaturesModel brandFeaturesModel = new BrandFeaturesModel();
      BrandFeatureModelDictionary.Add(DummyBrandId, brandFeaturesModel);

      ActiveBrandId = DummyBrandId;
      FeaturesAccessLevelVisibilityRecognition(_brandAccessLevelService.CurrentAccessLevel);
    }

    /// <summary>
    /// Only a SeatPresets change on the enabled-state object triggers the access-level evaluation
    /// and the visibility refresh. EvaluateSeatPresets writes that property, so a main evaluation
    /// can lead here when its setter raises PropertyChanged.
    /// </summary>
    private void SeatFeaturesEnabledOnPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (sender is SeatFeatureComponentsEnabled && args.PropertyName == nameof(SeatFeatureComponentsEnabled.SeatPresets))
      {
        _seatSpecificFeaturesEvaluations.Evaluate(_brandAccessLevelService.CurrentAccessLevel);
        RefreshFeaturesVisibility();
      }
    }

    /// <summary>
    /// Reads the flags from the instance that raised the event. Property names not listed in either
    /// branch are ignored.
    /// </summary>
    private void AppFunctionParamsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (sender is AppFunctionParams senderApp)
      {
        // Load, online and connection changes recompute every tool except chat, which has its own
        // branch below.
        if (e.PropertyName == nameof(AppFunctionParams.DataLoaded) ||
            e.PropertyName == nameof(AppFunctionParams.IsOnlineSystem) ||
            e.PropertyName == nameof(AppFunctionParams.IsConnected))
        {
          _toolBarViewModel.IsSeatEnabled = senderApp.DataLoaded;
          _toolBarViewModel.IsMioEnabled = senderApp.DataLoaded;
          _toolBarViewModel.IsErrorLogEnabled = senderApp.DataLoaded;
          // Infrared needs loaded data on an online system and none of the ten listed device types
          // in the active container. Photo album checks the same ten plus one more, but requires a
          // connection instead of loaded data.
          _toolBarViewModel.IsInfraredEnabled =
            senderApp.DataLoaded && senderApp.IsOnlineSystem && !HasDevice(Guids.InfraredTransmitter) &&
            !HasDevice(Guids.InfraredIndicator) && !HasDevice(Guids.ControlBox) && !HasDevice(Guids.ControlBoxHi) &&
            !HasDevice(Guids.JoystickMiniUserInterface) && !HasDevice(Guids.JoystickInDetailUserInterface) &&
            !HasDevice(Guids.JoystickExtenderUserInterface) && !HasDevice(Guids.ExtHeadAndLegRest) &&
            !HasDevice(Guids.ExtHeadAndLegRestHi) && !HasDevice(Guids.ExtHm3Hl);
          _toolBarViewModel.IsSystemInfoEnabled = senderApp.IsConnected || senderApp.DataLoaded;
          // Example: connected to an online system with no data loaded enables the monitor tree,
          // system info and battery statistics, but not seat, MIO or error log, which need
          // DataLoaded.
          _toolBarViewModel.IsMonitorTreeEnabled = senderApp.DataLoaded || (senderApp.IsConnected && senderApp.IsOnlineSystem);
          _toolBarViewModel.IsBatteryStatisticsEnabled = senderApp.IsConnected || senderApp.DataLoaded;
          _toolBarViewModel.IsPhotoAlbumEnabled = senderApp.IsConnected && senderApp.IsOnlineSystem &&
                                                  !HasDevice(Guids.InfraredTransmitter) &&
                                                  !HasDevice(Guids.InfraredIndicator) && !HasDevice(Guids.ControlBox) &&
                                                  !HasDevice(Guids.ControlBoxHi) &&
                                                  !HasDevice(Guids.JoystickMiniUserInterface) &&
                                                  !HasDevice(Guids.JoystickInDetailUserInterface) &&
                                                  !HasDevice(Guids.JoystickExtenderUserInterface) &&
                                                  !HasDevice(Guids.ExtHeadAndLegRest) &&
                                                  !HasDevice(Guids.ExtHeadAndLegRestHi) &&
                                                  !HasDevice(Guids.ExtHm3Hl) && !HasDevice(Guids.VelHmiDEInput);

          // The second entry of the active container's device list supplies the firmware version
          // checked for remote display. A list with fewer than two entries leaves the check false.
          var deviceList = XpaDataContainer.getInstance().Search(jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName)
            ?.DeviceList;

          bool isElephantFwProtocolVersionCompatible = false;
          if (deviceList != null && deviceList.Count >= 2 && deviceList[1] != null)
          {
            // Example: version 1.49 fails, while 1.50 and 2.0 pass.
            isElephantFwProtocolVersionCompatible = (deviceList[1].MainApplicationSwVersion.Major == 1 &&
                                                     deviceList[1].MainApplicationSwVersion.Minor >= 50) ||
                                                    (deviceList[1].MainApplicationSwVersion.Major > 1 &&
                                                     deviceList[1].MainApplicationSwVersion.Minor >= 0);
          }

          // Remote display excludes only the six joystick and head-and-leg-rest device types, not
          // the infrared or control box ones, and does not depend on IsConnected or DataLoaded.
          _toolBarViewModel.IsRemoteDisplayEnabled = senderApp.IsOnlineSystem && isElephantFwProtocolVersionCompatible &&
                                                     !HasDevice(Guids.JoystickMiniUserInterface) &&
                                                     !HasDevice(Guids.JoystickInDetailUserInterface) &&
                                                     !HasDevice(Guids.JoystickExtenderUserInterface) &&
                                                     !HasDevice(Guids.ExtHeadAndLegRest) &&
                                                     !HasDevice(Guids.ExtHeadAndLegRestHi) &&
                                                     !HasDevice(Guids.ExtHm3Hl);

          _toolBarViewModel.IsAccessAndChangeLogEnabled = senderApp.IsConnected && senderApp.IsOnlineSystem;
        }
        else if (e.PropertyName == nameof(AppFunctionParams.IsRemoteConnected) ||
                 e.PropertyName == nameof(AppFunctionParams.LoggedAndConnected))
        {
          _toolBarViewModel.IsChatEnabled = senderApp.IsConnected && senderApp.IsRemoteConnected;
        }
      }
    }

    /// <summary>
    /// Searches for the active container on every call, so each HasDevice in the toolbar
    /// expressions repeats the lookup. A missing container or device list counts as the device not
    /// being present.
    /// </summary>
    private bool HasDevice(Jalvetia.Drarodex.Output.Guids guid)
    {
      bool hasDevice = false;
      var deviceList = XpaDataContainer.getInstance().Search(jalvetia.x1menutree.v00.XpaDataContainerBase.ActiveContainerName)?.DeviceList;
      if (deviceList != null)
      {
        hasDevice = deviceList.HasDevice(guid);
      }

      return hasDevice;
    }

    /// <summary>
    /// Shared by the access level handler and EvaluateFeatures. The main seat evaluation runs
    /// first, then the evaluation for the given access level, and the restriction visibilities are
    /// refreshed last.
    /// </summary>
    public void FeaturesAccessLevelVisibilityRecognition(EAccessLevel eAccessLevel)
    {
      _seatMainFeaturesEvaluations.EvaluateSeatFeatures();
      _seatSpecificFeaturesEvaluations.Evaluate(eAccessLevel);
      RefreshFeaturesVisibility();
    }

    private void AvailableFeaturesPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      EvaluateSeatMainFeaturesChanges(args);
    }

    /// <summary>
    /// Maps an availability property name to the one evaluator that recomputes just that component.
    /// Names without a branch are ignored. Example: a change of Save availability calls
    /// EvaluateSeatSave only.
    /// </summary>
    private void EvaluateSeatMainFeaturesChanges(PropertyChangedEventArgs args)
    {
      if (args.PropertyName == nameof(FeatureComponentsAvailability.SeatPresets))
      {
        _seatMainFeaturesEvaluations.EvaluateSeatPresets();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.Save))
      {
        _seatMainFeaturesEvaluations.EvaluateSeatSave();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.Delete))
      {
        _seatMainFeaturesEvaluations.EvaluateSeatDelete();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.Actuators))
      {
        _seatMainFeaturesEvaluations.EvaluateActuators();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.Functions))
      {
        _seatMainFeaturesEvaluations.EvaluateFunctions();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.CombinedFunctions))
      {
        _seatMainFeaturesEvaluations.EvaluateCombinedFunctions();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.FunctionsOrder))
      {
        _seatMainFeaturesEvaluations.EvaluateFunctionsOrder();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.Restrictions))
      {
        _seatMainFeaturesEvaluations.EvaluateRestrictions();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.FallbackRestrictions))
      {
        _seatMainFeaturesEvaluations.EvaluateFallbackRestrictions();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.FallbackAngleRestrictions))
      {
        _seatMainFeaturesEvaluations.EvaluateFallbackAngleRestrictions();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.AngleRestrictions))
      {
        _seatMainFeaturesEvaluations.EvaluateAngleRestrictions();
      }
      else if (args.PropertyName == nameof(FeatureComponentsAvailability.Mapping))
      {
        _seatMainFeaturesEvaluations.EvaluateMapping();
      }
    }

    private void BrandChanged(BrandChangedEventArgs brandChangedEventArgs)
    {
      EconLogger.Log.Trace($"BrandId: {brandChangedEventArgs.BrandId}");
      // Only a different id is assigned, so a repeated event for the active brand leaves the model
      // and its subscriptions untouched.
      if (ActiveBrandId != brandChangedEventArgs.BrandId)
      {
        ActiveBrandId = brandChangedEventArgs.BrandId;
      }
    }

    private void AccessLevelChanged(AccessLevelChangedEventArgs accessLevelChangedEventArgs)
    {
      EconLogger.Log.Trace(
        $"AccessLevel: {accessLevelChangedEventArgs.AccessLevel}, MaxAccessLevel: {accessLevelChangedEventArgs.MaxAccessLevel}");
      FeaturesAccessLevelVisibilityRecognition(accessLevelChangedEventArgs.AccessLevel);
    }

    private void NotSupportedBrand(NotSupportedBrandEventArgs notSupportedBrandEventArgs)
    {
      EconLogger.Log.Error($"BrandId: {notSupportedBrandEventArgs.BrandId}");
    }

    /// <summary>
    /// Copies each restriction-related visibility from the service into the current model.
    /// CurrentBrandModel is read without a null check and is set during InitModel before the first
    /// call.
    /// </summary>
    private void RefreshFeaturesVisibility()
    {
      CurrentBrandModel.SeatRestrictionsFeatureVisibility.StartILevel = _featureVisibilityService.CheckVisibility(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.SeatRestrictionsPermission);
      CurrentBrandModel.SeatRestrictionsFeatureVisibility.IgnoreInILevel = _featureVisibilityService.CheckVisibility(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.SeatRestrictionsIgnore);
      CurrentBrandModel.SeatRestrictionsFeatureVisibility.MemorySeatingRestriction = _featureVisibilityService.CheckVisibility(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.SeatRestrictionsMemorySeating);
      CurrentBrandModel.SeatRestrictionsFeatureVisibility.MemorySeatingRestrictionType = _featureVisibilityService.CheckVisibility(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.SeatRestrictionsMemorySeatingType);
      CurrentBrandModel.SeatRestrictionsFeatureVisibility.MemoryPosition = _featureVisibilityService.CheckVisibility(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.SeatRestrictionsMemoryPosition);
      CurrentBrandModel.SeatRestrictionsFeatureVisibility.UnreliableAngleConditionVisibility = _featureVisibilityService.CheckVisibility(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.SeatRestrictionsUnreliableAngleCondition);
      CurrentBrandModel.SeatRestrictionsFeatureVisibility.DriveConditionVisibility = _featureVisibilityService.CheckVisibility(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.SeatRestrictionsDriveCondition);
      CurrentBrandModel.SeatRestrictionsFeatureVisibility.DriveRestrictionAccelLimitVisibility = _featureVisibilityService.CheckVisibility(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.SeatRestrictionsDriveRestrictionAccelLimitationLevel);
      CurrentBrandModel.SeatRestrictionsFeatureVisibility.DriveRestrictionDeccelLimitVisibility = _featureVisibilityService.CheckVisibility(Jalvetia.Econ.Core.DataModel.FeatureVisibility.FeatureType.SeatRestrictionsDriveRestrictionDeccelLimitationLevel);
    }
  }
}
