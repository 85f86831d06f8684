/*
 * Switches on three seat feature flags of the current brand model: actuator mapping, endswitch
 * mapping and actuator cut-out current. Evaluate sets all three in that order, so
 * FeaturesViewModel and its CurrentBrandModel must be assigned before it is called.
 */
using Jalvetia.Drarodex.Output;

namespace DORRIFEN.ViewModels.Features
{
    public class SpecificSeatFeaturesEvaluations
    {
        public IFeaturesVisibilityService FeaturesViewModel { get; set; }
        public SpecificSeatFeaturesEvaluations()
        {
            
        }
        public void EvaluateMappingActuators()
        {
            FeaturesViewModel.CurrentBrandModel.SeatMappingFeatureEnabled.Actuators = true;
        }
        public void EvaluateMappingEndswitches()
        {
            FeaturesViewModel.CurrentBrandModel.SeatMappingFeatureEnabled.Endswitches = true;
        }

        public void EvaluateActuatorsCutOutCurrent()
        {
            FeaturesViewModel.CurrentBrandModel.SeatActuatorsFeatureEnabled.CutOutCurrent = true;
        }

        /// <summary>
        /// Each call sets the same three flags to true, whatever access level is passed in.
        /// </summary>
        public void Evaluate(EAccessLevel accessLevel)
        {
            EvaluateMappingActuators();
            EvaluateMappingEndswitches();
            EvaluateActuatorsCutOutCurrent();
        }
    }
}
