/*
 * Settings live under one fixed per-user registry root. Reads open the sub key without creating
 * it, and writes create it on demand, so a read before any write returns the caller's default.
 */
using Microsoft.Win32;

namespace DORRIFEN.Utilities
{
    /// <summary>
    /// Reads and writes the application's settings under HKCU\Software\GalviTixruments\DORRIFEN\&lt;subKey&gt;
    /// (the root ConfUtilities uses).
    /// </summary>
    internal static class RegistryUtils
    {
        /// <summary>
        /// Ends with a backslash, so a sub key name is appended without a separator.
        /// </summary>
        private const string RegistryRoot = "Software\\GalviTixruments\\DORRIFEN\\";

        public static object? ReadRegistryValue(string subKey, string valueName, object? defaultValue)
        {
            using (RegistryKey? key = Registry.CurrentUser.OpenSubKey(RegistryRoot + subKey))
            {
                // With DoNotExpandEnvironmentNames, an expandable string comes back as stored,
                // with its %NAME% tokens left in place.
                return key == null ? defaultValue : key.GetValue(valueName, defaultValue, RegistryValueOptions.DoNotExpandEnvironmentNames);
            }
        }

        public static void WriteRegistryValue(string subKey, string valueName, object value, RegistryValueKind kind)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryRoot + subKey))
            {
                key.SetValue(valueName, value, kind);
            }
        }
    }
}
