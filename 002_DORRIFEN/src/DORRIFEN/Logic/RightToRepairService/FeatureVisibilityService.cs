/*
 * Singleton that maps a feature to Visible or Collapsed for the current access level.
 * GetVisibility shows a feature only when the active table has an entry for it and AccessLevel is
 * at least that entry's level. Unknown features collapse and take no layout space. Unlike
 * FeatureEnabledService, it does not check the application settings on each lookup.
 */
using System.Windows;
using Jalvetia.Econ.Core.DataModel;
using FeatureVisibility = Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Data;

namespace DORRIFEN.Logic.RightToRepairService
{
    public class FeatureVisibilityService : FeatureServiceBase
    {
        public static FeatureVisibilityService Instance { get; } = new FeatureVisibilityService
        {
            AccessLevel = ApplicationStettingsProvider.ApplicationSettings.AccessLevel
        };

        private FeatureVisibilityService()
        {
        }

        public virtual Visibility this[FeatureVisibility.FeatureType feature]
        {
            get { return GetVisibility(feature); }
        }

        private Visibility GetVisibility(FeatureVisibility.FeatureType feature)
        {
            var neededLevel = EAccessLevel.EE_AL_USER;
            var hasEntryForFeature = _Model != null && ActiveModel != null && ActiveModel.TryGetValue(feature, out neededLevel);
            var retVal = Visibility.Collapsed;

            if (hasEntryForFeature && AccessLevel >= neededLevel)
            {
                retVal = Visibility.Visible;
            }

            return retVal;
        }
    }
}
