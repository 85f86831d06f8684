using System.Collections.Generic;
using Jalvetia.Drarodex.Output;

namespace Jalvetia.Econ.Branding.Logic.AccessLevel
{
    /// <summary>
    /// The access levels known per brand (keyed by brand id)
    /// </summary>
    public class AccessLevelModel
    {
        public BrandedAccessLevel BrandedAccessLevel { get; } = new BrandedAccessLevel();
    }

    /// <summary>
    /// Current and maximal access level per brand id
    /// </summary>
    public class BrandedAccessLevel
    {
        public Dictionary<uint, EAccessLevel> AccessLevel { get; } = new Dictionary<uint, EAccessLevel>();
        public Dictionary<uint, EAccessLevel> AccessLevelMaximal { get; } = new Dictionary<uint, EAccessLevel>();
    }
}
