using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Drarodex.Output;

namespace DORRIFEN.Logic.RightToRepairService
{
    /// <summary>
    /// Two tables of the minimum access level needed per feature; FeatureServiceBase picks one by
    /// ServiceIsActivated.
    /// </summary>
    public class FeaturesModel
    {
        /// <summary>
        /// Standard scheme. A feature left out of a table is hidden and disabled in that scheme, so
        /// FaultLogTabReadFaultLog and AccessIdCompany are unavailable here.
        /// </summary>
        private static readonly Dictionary<FeatureVisibility.FeatureType, EAccessLevel> _standardAccessLevelDefinitions = new Dictionary<FeatureVisibility.FeatureType, EAccessLevel>
        {
            {FeatureVisibility.FeatureType.Dashboard, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.AccessIdAccessLevel, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.AccessIdAllFunctionsAndChangeLog, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.AccessIdGeneral, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.EdtFlashUpload, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.InfoTabMenuEms, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.AccessIdSpecial, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.Proto, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.ProtoFlasherVer41, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.ProtoFlasherVer42, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.ProtoFlasherVer43, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.DiagnosticTabHardwareCoupler, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.DiagnosticTabCheckInput, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadTutorialLinksMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadCloudMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadFavoritesMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.SaveJsonConfigMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadJsonConfigMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadConfigurationTabUploadFromJson, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadConfigurationTabDownloadAsJson, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadConfigurationTabOpenJson, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadConfigurationTabSaveAsJson, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.FaultLogTabResetFaultLog, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.AccessLogReadAccessLog, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.FeatureVisibilityTab, EAccessLevel.EAL_Invalid},
            {FeatureVisibility.FeatureType.EdtUpload, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.ServicePartNumber, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.DebugTab, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.SettingsTab, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.Admin, EAccessLevel.EAL_Admin}
        };

        /// <summary>
        /// Right-to-repair scheme. Entries set to EAL_Invalid need the lowest check, so whether
        /// they pass depends on where EAL_Invalid sits in the enum order. Here several service-only
        /// features drop to that level and some user features rise to Service.
        /// </summary>
        private static readonly Dictionary<FeatureVisibility.FeatureType, EAccessLevel> _rightToRepairAccessLevelDefinitions = new Dictionary<FeatureVisibility.FeatureType, EAccessLevel>
        {
            {FeatureVisibility.FeatureType.Dashboard, EAccessLevel.EAL_Invalid},
            {FeatureVisibility.FeatureType.AccessIdAccessLevel, EAccessLevel.EAL_Invalid},
            {FeatureVisibility.FeatureType.AccessIdAllFunctionsAndChangeLog, EAccessLevel.EAL_Invalid},
            {FeatureVisibility.FeatureType.AccessIdGeneral, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.EdtFlashUpload, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.InfoTabMenuEms, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.AccessIdSpecial, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.Proto, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.ProtoFlasherVer41, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.ProtoFlasherVer42, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.ProtoFlasherVer43, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.AccessIdCompany, EAccessLevel.EAL_Service},
            {FeatureVisibility.FeatureType.DiagnosticTabHardwareCoupler, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.DiagnosticTabCheckInput, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadTutorialLinksMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadCloudMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadFavoritesMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.SaveJsonConfigMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadJsonConfigMenu, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadConfigurationTabUploadFromJson, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadConfigurationTabDownloadAsJson, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadConfigurationTabOpenJson, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.LoadConfigurationTabSaveAsJson, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.FaultLogTabReadFaultLog, EAccessLevel.EAL_Invalid},
            {FeatureVisibility.FeatureType.FaultLogTabResetFaultLog, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.AccessLogReadAccessLog, EAccessLevel.EAL_Invalid},
            {FeatureVisibility.FeatureType.FeatureVisibilityTab, EAccessLevel.EAL_Invalid},
            {FeatureVisibility.FeatureType.EdtUpload, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.ServicePartNumber, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.DebugTab, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.SettingsTab, EAccessLevel.EAL_User},
            {FeatureVisibility.FeatureType.Admin, EAccessLevel.EAL_Admin}
        };

        /// <summary>
        /// Returns the shared static dictionary itself, so any change a caller makes affects every
        /// instance.
        /// </summary>
        public Dictionary<FeatureVisibility.FeatureType, EAccessLevel> RightToRepairAccessLevelDefinitions
        {
            get { return _rightToRepairAccessLevelDefinitions; }
        }

        public Dictionary<FeatureVisibility.FeatureType, EAccessLevel> StandardAccessLevelDefinitions
        {
            get { return _standardAccessLevelDefinitions; }
        }
    }
}
