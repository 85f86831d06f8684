using System.Collections.Generic;
using System.Windows;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;

namespace Jalvetia.Econ.Branding.Logic.Feature
{
    /// <summary>
    /// The list of locally set feature visibilities; a feature not in the list is collapsed here
    /// and left to the cloud rules by the translators.
    /// </summary>
    public class FeatureVisibilityService : IFeatureVisibilityService
    {
        private readonly Dictionary<FeatureType, Visibility> _features = new Dictionary<FeatureType, Visibility>();

        public bool ContainsFeature(FeatureType feature)
        {
            return this._features.ContainsKey(feature);
        }

        public Visibility CheckVisibility(FeatureType feature)
        {
            return this._features.TryGetValue(feature, out var visibility) ? visibility : Visibility.Collapsed;
        }

        public void AddFeature(FeatureType feature, Visibility visibility)
        {
            this._features.Add(feature, visibility);
        }

        public void RemoveFeature(FeatureType feature)
        {
            this._features.Remove(feature);
        }
    }
}
