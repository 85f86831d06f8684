/*
 * Names the user's region in English, preferring the Nation geo ID stored in the current user's
 * registry and otherwise the current RegionInfo.
 */
using System;
using System.Globalization;
using System.Linq;
using Jalvetia.Econ.Core.Utilities.Logging;
using Microsoft.Win32;

namespace DORRIFEN.Utilities
{
    public static class Region
    {
        public static string GetCurrentRegion()
        {
            try
            {
                var geoKey = Registry.CurrentUser.OpenSubKey(
                    @"Control Panel\International\Geo");

                var geoID = (string)geoKey.GetValue("Nation");

                // Builds a RegionInfo for every specific culture and picks the first whose GeoId
                // equals the stored ID. No match falls back to the current region, while a missing
                // key or a non-numeric ID throws and lands in the catch.
                return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                          .Select(x => new RegionInfo(x.ToString()))
                          .FirstOrDefault(r => r.GeoId == int.Parse(geoID))?.EnglishName ??
                       RegionInfo.CurrentRegion.EnglishName;
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                //return default value in case of exception
                return RegionInfo.CurrentRegion.EnglishName;
            }
        }
    }    
}
