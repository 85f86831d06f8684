/*
 * Recomputes the enabled flag and the visibility of each seat feature component in the current
 * brand model. Every enabled flag is set to the inverse of a cached read-only flag. Visibilities
 * follow the model's availability flags, with extra conditions for presets and the fallback
 * components; save and delete visibilities follow the enabled flag just written.
 * EvaluateSeatFeatures refreshes the cached flag from the back-reference and runs all twelve
 * component methods. The single-component methods may also be called alone, and then they use the
 * flag cached by the last full run.
 */
using DORRIFEN.DataTypes.Events.Branding;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Models.Features.MainWindow;
using DORRIFEN.Models.Features.Seat;
using Prism.Events;
using System.Windows;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using jalvetia.x1menutree.v00;

namespace DORRIFEN.ViewModels.Features
{
  public class MainSeatFeaturesEvaluations
  {
    /// <summary>
    /// Copied from FeaturesViewModel.ReadModeOnly only in EvaluateSeatFeatures. It defaults to
    /// false, so before the first full run every component is written as enabled.
    /// </summary>
    private bool _readModeOnly;

    public MainSeatFeaturesEvaluations()
    {

    }

    /// <summary>
    /// Back-reference assigned by the FeaturesViewModel constructor. While it is null, every method
    /// leaves the model untouched.
    /// </summary>
    public IFeaturesVisibilityService FeaturesViewModel { get; set; }

    /// <summary>
    /// The enabled flag and the visibility are each written only if their target object exists. The
    /// visibility is Collapsed when availability is missing or false.
    /// </summary>
    public void EvaluateMapping()
    {
      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.Mapping = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.MappingVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesAvailability?.Mapping == true
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    public void EvaluateAngleRestrictions()
    {
      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.AngleRestrictions = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.AngleRestrictionsVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesAvailability?.AngleRestrictions == true
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    public virtual void EvaluateFallbackAngleRestrictions()
    {
      // The meta type lookup in the current container's meta store runs before the back-reference
      // check. This method is virtual, as is EvaluateFallbackRestrictions.
      var metatype = MetaTypeFactory.Instance.GetIntegerTypeFromMetaStore(Guids.FallbackTreeAngleMetatype, XpaDataContainerBase.Current()?.MetaStore);
      bool metaTypeExist = metatype != null;

      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.FallbackAngleRestrictions = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        // Needs both the fallback meta type and the availability flag, so on a container without
        // that meta type the component is collapsed even when it is available.
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.FallbackAngleRestrictionsVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesAvailability != null &&
          (metaTypeExist && FeaturesViewModel.CurrentBrandModel.FeaturesAvailability.FallbackAngleRestrictions)
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    public virtual void EvaluateFallbackRestrictions()
    {
      // Looks up the same FallbackTreeAngleMetatype as the angle variant, so on a given container
      // the meta type condition is the same for both fallback components.
      var metatype = MetaTypeFactory.Instance.GetIntegerTypeFromMetaStore(Guids.FallbackTreeAngleMetatype, XpaDataContainerBase.Current()?.MetaStore);
      bool metaTypeExist = metatype != null;

      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.FallbackRestrictions = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.FallbackRestrictionsVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesAvailability != null &&
          (metaTypeExist && FeaturesViewModel.CurrentBrandModel.FeaturesAvailability.FallbackRestrictions)
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    public void EvaluateRestrictions()
    {
      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.Restrictions = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.RestrictionsVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesAvailability?.Restrictions == true
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    public void EvaluateFunctionsOrder()
    {
      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.FunctionsOrder = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.FunctionsOrderVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesAvailability?.FunctionsOrder == true
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    public void EvaluateCombinedFunctions()
    {
      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.CombinedFunctions = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.CombinedFunctionsVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesAvailability?.CombinedFunctions == true
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    public void EvaluateFunctions()
    {
      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.Functions = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.FunctionsVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesAvailability?.Functions == true
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    public void EvaluateActuators()
    {
      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.Actuators = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.ActuatorsVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesAvailability?.Actuators == true
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    public void EvaluateSeatDelete()
    {
      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.Delete = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        // Follows the enabled flag set just above rather than availability, so it is Visible
        // unless in read-only mode. Hidden keeps the control's layout space, unlike Collapsed.
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.DeleteVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled?.Delete == true
            ? Visibility.Visible
            : Visibility.Hidden;
      }
    }

    public void EvaluateSeatPresets()
    {
      // Unlike the other methods, this one returns before writing anything when the enabled-state
      // object is missing.
      if (FeaturesViewModel?.CurrentBrandModel?.FeaturesSeatEnabled == null)
      {
        return;
      }

      FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.SeatPresets = !_readModeOnly;

      // If the service or its current process cannot be resolved, the comparison with false fails
      // and the presets are collapsed, just as for a generic process.
      if (App.ResolveInstance<IBrandAccessLevelService>()?.CurrentProcess?.IsGeneric() == false)
      {
        if (FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility != null)
        {
          // Example: available, not read-only and a non-generic process gives Visible. Read-only
          // gives Hidden, because the enabled flag was just set to false.
          FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.SeatPresetsVisibility =
            FeaturesViewModel.CurrentBrandModel.FeaturesAvailability != null &&
            FeaturesViewModel.CurrentBrandModel.FeaturesAvailability.SeatPresets &&
            FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.SeatPresets
              ? Visibility.Visible
              : Visibility.Hidden;
        }
      }
      else
      {
        if (FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility != null)
        {
          FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.SeatPresetsVisibility = Visibility.Collapsed;
        }
      }
    }

    public void EvaluateSeatSave()
    {
      if (FeaturesViewModel == null)
      {
        return;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeaturesSeatEnabled != null)
      {
        FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled.Save = !_readModeOnly;
      }

      if (FeaturesViewModel.CurrentBrandModel?.FeatureSeatComponentsVisibility != null)
      {
        // Same rule as delete: Visible when not in read-only mode, otherwise Hidden, whatever the
        // availability.
        FeaturesViewModel.CurrentBrandModel.FeatureSeatComponentsVisibility.SaveVisibility =
          FeaturesViewModel.CurrentBrandModel.FeaturesSeatEnabled?.Save == true
            ? Visibility.Visible
            : Visibility.Hidden;
      }
    }

    public void EvaluateSeatFeatures()
    {
      if (FeaturesViewModel != null)
      {
        // Refreshed before the container check, so the cached flag updates even when the
        // evaluations below are skipped for lack of a current container.
        _readModeOnly = FeaturesViewModel.ReadModeOnly;
      }

      if (XpaDataContainerBase.Current() == null)
        return;

      // Example: with ReadModeOnly true and Actuators available, Actuators becomes disabled but
      // Visible, while Save and Delete become disabled and Hidden.
      EvaluateSeatPresets();
      EvaluateSeatSave();
      EvaluateSeatDelete();
      EvaluateActuators();
      EvaluateFunctions();
      EvaluateCombinedFunctions();
      EvaluateFunctionsOrder();
      EvaluateRestrictions();
      EvaluateFallbackRestrictions();
      EvaluateAngleRestrictions();
      EvaluateFallbackAngleRestrictions();
      EvaluateMapping();
    }
  }
}
