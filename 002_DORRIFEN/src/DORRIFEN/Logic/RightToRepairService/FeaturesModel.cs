/*
 * Holds the two fixed tables that map each feature to the lowest access level allowed to use it.
 * FeatureServiceBase picks the right-to-repair table while ServiceIsActivated is true and the
 * standard table otherwise. Both feature services compare the current AccessLevel against the
 * entry found there. A feature with no entry in the chosen table is collapsed and disabled for
 * every access level. For example, Dashboard needs EE_AL_USER under the right-to-repair table but
 * EE_AL_SERVICE under the standard one, and Admin needs EE_AL_DEVELOPER in both.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using FeatureVisibility = Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Drarodex.Output;

namespace DORRIFEN.Logic.RightToRepairService
{
    public class FeaturesModel
    {
        /// <summary>
        /// Used while the service is not activated; it has 30 entries. Dashboard,
        /// AccessIdAccessLevel, AccessIdAllFunctionsAndChangeLog, AccessIdGeneral and
        /// AccessIdSpecial need EE_AL_SERVICE, Admin needs EE_AL_DEVELOPER, and the rest need
        /// EE_AL_USER. AccessIdCompany and FaultLogTabReadFaultLog have no entry here, so they stay
        /// hidden and disabled for every access level whenever this table is active.
        /// </summary>
        private static readonly Dictionary<FeatureVisibility.FeatureType, EAccessLevel> _standardAccessLevelDefinitions = new Dictionary<FeatureVisibility.FeatureType, EAccessLevel>
        {
            {FeatureVisibility.FeatureType.Dashboard, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.AccessIdAccessLevel, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.AccessIdAllFunctionsAndChangeLog, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.AccessIdGeneral, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.EdtFlashUpload, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.InfoTabMenuEms, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.AccessIdSpecial, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.Proto, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.ProtoFlasherVer41, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.ProtoFlasherVer42, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.ProtoFlasherVer43, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.DiagnosticTabHardwareCoupler, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.DiagnosticTabCheckInput, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadTutorialLinksMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadCloudMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadFavoritesMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.SaveJsonConfigMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadJsonConfigMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadConfigurationTabUploadFromJson, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadConfigurationTabDownloadAsJson, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadConfigurationTabOpenJson, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadConfigurationTabSaveAsJson, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.FaultLogTabResetFaultLog, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.AccessLogReadAccessLog, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.FeatureVisibilityTab, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.EdtUpload, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.ServicePartNumber, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.DebugTab, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.SettingsTab, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.Admin, EAccessLevel.EE_AL_DEVELOPER}
        };

        /// <summary>
        /// Used while the service is activated; it has 32 entries. Compared with the standard
        /// table, Dashboard, AccessIdAccessLevel, AccessIdAllFunctionsAndChangeLog and
        /// AccessIdSpecial need only EE_AL_USER. Proto, ProtoFlasherVer41 and ProtoFlasherVer42
        /// need EE_AL_SERVICE, while ProtoFlasherVer43 stays at EE_AL_USER and AccessIdGeneral
        /// stays at EE_AL_SERVICE. This table adds AccessIdCompany at EE_AL_SERVICE and
        /// FaultLogTabReadFaultLog at EE_AL_USER. Each initializer entry is a Dictionary.Add, so
        /// listing a feature twice in either table makes the first use of FeaturesModel throw.
        /// </summary>
        private static readonly Dictionary<FeatureVisibility.FeatureType, EAccessLevel> _rightToRepairAccessLevelDefinitions = new Dictionary<FeatureVisibility.FeatureType, EAccessLevel>
        {
            {FeatureVisibility.FeatureType.Dashboard, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.AccessIdAccessLevel, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.AccessIdAllFunctionsAndChangeLog, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.AccessIdGeneral, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.EdtFlashUpload, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.InfoTabMenuEms, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.AccessIdSpecial, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.Proto, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.ProtoFlasherVer41, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.ProtoFlasherVer42, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.ProtoFlasherVer43, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.AccessIdCompany, EAccessLevel.EE_AL_SERVICE},
            {FeatureVisibility.FeatureType.DiagnosticTabHardwareCoupler, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.DiagnosticTabCheckInput, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadTutorialLinksMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadCloudMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadFavoritesMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.SaveJsonConfigMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadJsonConfigMenu, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadConfigurationTabUploadFromJson, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadConfigurationTabDownloadAsJson, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadConfigurationTabOpenJson, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.LoadConfigurationTabSaveAsJson, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.FaultLogTabReadFaultLog, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.FaultLogTabResetFaultLog, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.AccessLogReadAccessLog, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.FeatureVisibilityTab, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.EdtUpload, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.ServicePartNumber, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.DebugTab, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.SettingsTab, EAccessLevel.EE_AL_USER},
            {FeatureVisibility.FeatureType.Admin, EAccessLevel.EE_AL_DEVELOPER}
        };

        /// <summary>
        /// Returns the shared static dictionary itself, not a copy. An entry changed through any
        /// FeaturesModel instance therefore changes lookups for both feature services.
        /// </summary>
        public Dictionary<FeatureVisibility.FeatureType, EAccessLevel> RightToRepairAccessLevelDefinitions
        {
            get { return _rightToRepairAccessLevelDefinitions; }
        }

        /// <summary>
        /// Also the single static table: the two services' separate _Model objects read this same
        /// standard dictionary.
        /// </summary>
        public Dictionary<FeatureVisibility.FeatureType, EAccessLevel> StandardAccessLevelDefinitions
        {
            get { return _standardAccessLevelDefinitions; }
        }
    }
}
