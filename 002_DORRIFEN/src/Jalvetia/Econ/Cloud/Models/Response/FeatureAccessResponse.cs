using System.Collections.Generic;

namespace Jalvetia.Econ.Cloud.Models.Response
{
    /// <summary>
    /// The cloud's answer to a feature request: the feature accesses of one licence resource.
    /// </summary>
    public class FeatureAccessResponse : CloudResponse
    {
        public List<FeatureAccess> FeatureAccess { get; set; }
    }
}
