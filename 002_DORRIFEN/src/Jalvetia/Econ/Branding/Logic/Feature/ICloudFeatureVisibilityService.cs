using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;

namespace Jalvetia.Econ.Branding.Logic.Feature
{
    /// <summary>
    /// The feature rules of the signed-in user's cloud access: whether a feature may be seen
    /// (read) or changed (write) at an access level for a brand
    /// </summary>
    public interface ICloudFeatureVisibilityService
    {
        bool CheckReadVisibility(FeatureType feature, EAccessLevel accessLevel, uint? brandId);
        bool IsWriteAccessLevel(FeatureType feature, EAccessLevel accessLevel, uint? brandId);
    }
}
