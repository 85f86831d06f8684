/*
 * Holds the current brand, process, registration flag and the current and maximum access levels
 * for the session. Access levels are looked up by uint ids, and the Load methods fill those
 * lookups from dictionaries. SetAccess feeds them from cloud user access entries.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Drarodex.Output;
using jalvetia_ex1_branding_PB;

namespace DORRIFEN.Logic.Branded
{
    /// <summary>
    /// Manages the active brand and the access levels derived from it
    /// </summary>
    public interface IBrandAccessLevelService
    {
        IProcess CurrentProcess { get; }
        ActiveBrand CurrentBrand { get; set; }
        bool DeviceRegistrationOk { get; set; }
        EAccessLevel CurrentAccessLevel { get; set; }
        EAccessLevel CurrentMaxAccessLevel { get; set; }
        bool BrandIsValid { get; set; }

        void LoadDeviceBranding(DeviceBranding deviceBranding);
        /// <summary>
        /// Both Load methods take uint-keyed maps, matching the uint ids that SetBrandedAccessLevel
        /// and the two Get methods accept.
        /// </summary>
        void LoadExtendAccessLevels(Dictionary<uint, EAccessLevel> accessLevels);
        void LoadExtendMaxAccessLevels(Dictionary<uint, EAccessLevel> accessLevels);
        void ResetAccessLevel();
        void SetBrandedAccessLevel(uint id);
        EAccessLevel GetBrandedAccessLevel(uint oemId);
        EAccessLevel GetBrandedMaxAccessLevel(uint oemId);
        void LogOut();
        bool BrandIsAvailable(uint brandId);
        void SetAccess(ICollection<CloudUserAccess> access);
        /// <summary>
        /// Checks a list of topology devices and reports the outcome as a SystemValidationResponse
        /// rather than a bool.
        /// </summary>
        SystemValidationResponse IsSystemValid(List<X1TopoDevice> x1Devices);
    }
}
