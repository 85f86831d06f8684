using System.Collections.Generic;
using System.Linq;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Cloud.Services;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;

namespace Jalvetia.Econ.Branding.Logic.Feature
{
    /// <summary>
    /// The feature rules of the signed-in user's cloud access, as the cloud sent them with the user
    /// (the user that CloudServiceProvider keeps in the cloud service): a feature may be seen or
    /// changed at an access level when a valid access of the user for the brand (any of the user's
    /// accesses while no brand is known) lists it with a read or write level no higher. No signed-in
    /// user, no such access or no rule for the feature: not allowed. The level is the caller's.
    /// </summary>
    public class CloudFeatureVisibilityService : ICloudFeatureVisibilityService
    {
        private readonly ICloudService _cloudService;

        public CloudFeatureVisibilityService(ICloudService cloudService)
        {
            _cloudService = cloudService;
        }

        public bool CheckReadVisibility(FeatureType feature, EAccessLevel accessLevel, uint? brandId)
        {
            return FeatureRules(feature, brandId).Any(rule => accessLevel >= rule.ReadAccessLevel);
        }

        public bool IsWriteAccessLevel(FeatureType feature, EAccessLevel accessLevel, uint? brandId)
        {
            return FeatureRules(feature, brandId).Any(rule => accessLevel >= rule.WriteAccessLevel);
        }

        private IEnumerable<FeatureAccess> FeatureRules(FeatureType feature, uint? brandId)
        {
            return (_cloudService.CurrentUserDetails?.Access ?? new List<CloudUserAccess>())
                .Where(access => (brandId == null || access.DomainCode == brandId) && access.IsValid())
                .SelectMany(access => access.FeatureAccess ?? new List<FeatureAccess>())
                .Where(rule => rule.Feature == feature);
        }
    }
}
