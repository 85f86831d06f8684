/*
 * Singleton that tells whether a feature is enabled for the current access level. The indexer
 * returns true only when the application settings exist, the active table from FeatureServiceBase
 * lists the feature, and AccessLevel is not below the listed level. A feature missing from the
 * table is disabled. For example, Admin needs EE_AL_DEVELOPER in both tables.
 */
using Jalvetia.Econ.Core.DataModel;
using FeatureVisibility = Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Data;

namespace DORRIFEN.Logic.RightToRepairService
{
    public class FeatureEnabledService : FeatureServiceBase
    {
        public static FeatureEnabledService Instance { get; } = new FeatureEnabledService
        {
            AccessLevel = ApplicationStettingsProvider.ApplicationSettings.AccessLevel,
        };

        private FeatureEnabledService()
        {
        }

        public bool this[FeatureVisibility.FeatureType feature]
        {
            get
            {
                var retVal = false;
                if (ApplicationStettingsProvider.ApplicationSettings != null)
                {
                    var neededLevel = EAccessLevel.EE_AL_USER;
                    retVal = _Model != null && ActiveModel != null && ActiveModel.TryGetValue(feature, out neededLevel) &&
                             !(AccessLevel < neededLevel);
                }

                return retVal;
            }
        }
    }
}
