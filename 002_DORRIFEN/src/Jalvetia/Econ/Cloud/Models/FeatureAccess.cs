using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Drarodex.Output;

namespace Jalvetia.Econ.Cloud.Models
{
    /// <summary>
    /// The access levels a user needs to read and to change one feature.
    /// </summary>
    public class FeatureAccess
    {
        public FeatureType Feature { get; set; }
        public EAccessLevel ReadAccessLevel { get; set; }
        public EAccessLevel WriteAccessLevel { get; set; }
    }
}
