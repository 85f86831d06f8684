using System;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Text comparisons of the menu and monitor search
    /// </summary>
    public static class StringCompare
    {
        /// <summary>
        /// True if searchItem occurs in text; a null text or search item never matches
        /// </summary>
        public static bool ContainSubstring(string text, string searchItem, bool matchCase = false)
        {
            if (text == null || searchItem == null)
            {
                return false;
            }
            return text.IndexOf(searchItem, matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
