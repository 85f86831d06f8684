using System;
using System.Diagnostics;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.Utilities
{
    /// <summary>
    /// Opens web addresses in the user's browser.
    /// </summary>
    public static class WebHelper
    {
        /// <summary>
        /// Opens the address with the program the system has for it; false when it is empty or can't be opened.
        /// </summary>
        public static bool TryOpenUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                return true;
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error($"Can't open {url}: {ex.Message}");
                return false;
            }
        }
    }
}
