using System.Windows;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;

namespace Jalvetia.Econ.Branding.Logic.Feature
{
    /// <summary>
    /// Visibilities set locally per feature; they take precedence over the brand and cloud rules
    /// </summary>
    public interface IFeatureVisibilityService
    {
        bool ContainsFeature(FeatureType feature);
        Visibility CheckVisibility(FeatureType feature);
        void AddFeature(FeatureType feature, Visibility visibility);
        void RemoveFeature(FeatureType feature);
    }
}
