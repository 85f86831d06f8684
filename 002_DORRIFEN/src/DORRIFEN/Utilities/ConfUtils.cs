using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace DORRIFEN.Utilities
{
    #region Conf Utils
    /// <summary>
    /// Each kind of setting is kept under its own subkey (StrSet, IntSet, BinSet, UInt64Set). A
    /// load looks only under the matching subkey and checks the returned type, so a value stored as
    /// one kind is reported as not found by the others.
    /// </summary>
    internal static class ConfUtils
    {
        /// <summary>
        /// Reads "connDlg.AvalLang" as a list where every entry, including the last, ends in ';'.
        /// For example, "de;en;" gives ["de", "en"]. A missing or empty setting gives an empty
        /// list.
        /// </summary>
        public static List<string> GetAvailableLanguages()
        {
            LoadStringSetting("connDlg.AvalLang", out var availableLanguages);
            var avail = new List<string>();
            while (!string.IsNullOrEmpty(availableLanguages))
            {
                // Takes the text before the first ';' as one entry.
                avail.Add(new string(availableLanguages.ToCharArray(), 0,
                    availableLanguages.IndexOf(";", System.StringComparison.Ordinal)));
                // Removes that entry and its ';' so the loop moves on.
                availableLanguages = availableLanguages.Remove(0,
                    availableLanguages.IndexOf(";", System.StringComparison.Ordinal) + 1);
            }
            return avail;
        }

        /// <summary>
        /// Loads a string setting from the registry. If the specified string
        /// setting cannot be found, the specified default string value is returned.
        /// </summary>
        /// <param name="stringPersistName">Registry key of the string setting to be loaded.</param>
        /// <param name="defaultVal">String to be returned if specified key cannot be found.</param>
        /// <returns></returns>
        public static string LoadStringSetting(string stringPersistName, string defaultVal)
        {
            // The default is used only when the value is missing or is not a string. A stored
            // empty string is returned as is.
            return LoadStringSetting(stringPersistName, out var stringVal) ? stringVal : defaultVal;
        }

        /// <summary>
        /// Loads a string setting from the registry. Returns false if the setting
        /// cannot be found (ie. no action has been taken to save the specified value).
        /// </summary>
        /// <param name="valueName">Registry key of the string setting to be loaded.</param>
        /// <param name="stringVal">
        /// String to be returned containing the desired strinng value, provided the setting
        /// is found in the registry.
        /// </param>
        public static bool LoadStringSetting(string valueName, out string stringVal)
        {
            // Stays null unless the value comes back as a string.
            stringVal = null;

            // Grab value from registry and return it.
            if (RegistryUtils.ReadRegistryValue("StrSet", valueName, null) is string val)
            {
                stringVal = val;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads an integer setting from the registry. If the specified integer
        /// setting cannot be found, the specfied default integer value is returned.
        /// </summary>
        public static bool LoadIntegerSetting(string valueName, out int integerVal, int defaultVal)
        {
            // integerVal holds the default even when false is returned, so callers may ignore the
            // result.
            integerVal = defaultVal;

            // Grab value from registry and return it.
            var val = RegistryUtils.ReadRegistryValue("IntSet", valueName, null);
            // A value of any other type, such as a string, counts as not found.
            if (val is int val1)
            {
                integerVal = val1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads a binary setting from the registry. If the specified binary setting
        /// cannot be found, null is returned in the supplied memory stream reference.
        /// </summary>
        public static bool LoadBinarySetting(string valueName, out MemoryStream binaryValueStream)
        {
            // Stays null unless a byte array is stored. The stream wraps those bytes and starts at
            // position 0.
            binaryValueStream = null;

            // Grab value from registry and return it.
            if (RegistryUtils.ReadRegistryValue("BinSet", valueName, null) is byte[] val)
            {
                binaryValueStream = new MemoryStream(val);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads an integer setting from the registry. If the specified integer
        /// setting cannot be found, the specified default integer value is returned.
        /// </summary>
        public static bool LoadUInt64Setting(string valueName, out ulong integerVal, ulong defaultVal)
        {
            // As with the int version, integerVal keeps the default unless the value comes back as
            // a QWord (a long).
            integerVal = defaultVal;

            // Grab value from the registry and return it.
            var val = RegistryUtils.ReadRegistryValue("UInt64Set", valueName, null);
            if (val is long val1)
            {
                integerVal = unchecked((ulong)val1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves a string setting to the registry. If the setting already exists,
        /// its current value is updated.
        /// </summary>
        /// <param name="stringPersistName">Registry key of the string setting to be saved.</param>
        /// <param name="stringVal">Contains the string value to be saved.</param>
        public static void StoreStringSetting(string stringPersistName, string stringVal)
        {
            RegistryUtils.WriteRegistryValue("StrSet", stringPersistName, stringVal, RegistryValueKind.String);
        }

        /// <summary>
        /// Saves an integer setting to the registry. If the setting already exists,
        /// its current value is updated.
        /// </summary>
        /// <param name="integerPersistName">Registry key of the integer setting to be saved.</param>
        /// <param name="integerVal">Contains the integer value to be saved.</param>
        public static void StoreIntegerSetting(string integerPersistName, int integerVal)
        {
            RegistryUtils.WriteRegistryValue("IntSet", integerPersistName, integerVal, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Saves an binary setting to the registry. If the setting already exists,
        /// its current value is updated.
        /// </summary>
        /// <param name="binaryPersistName">Several binary setting to be saved.</param>
        /// <param name="binaryVal">Contains the integer value to be saved.</param>
        public static void StoreBinarySetting(string binaryPersistName, byte[] binaryVal)
        {
            RegistryUtils.WriteRegistryValue("BinSet", binaryPersistName, binaryVal, RegistryValueKind.Binary);
        }

        /// <summary>
        /// Saves an integer setting to the registry. If the setting already exists,
        /// its current value is updated.
        /// </summary>
        /// <param name="integerPersistName">The const setting to be saved.</param>
        /// <param name="integerVal">Contains the integer value to be saved.</param>
        public static void StoreUInt64Setting(string integerPersistName, ulong integerVal)
        {
            RegistryUtils.WriteRegistryValue("UInt64Set", integerPersistName, integerVal, RegistryValueKind.QWord);
        }
        public static void StoreDeviceBrandingStream(byte[] deviceBrandingInformation)
        {
            // Null is stored as an empty array, so the value always exists after this call.
            StoreBinarySetting("connDlg.DeviceBranding", deviceBrandingInformation ?? new byte[0]);
        }

        public static byte[] GetBranding()
        {
            LoadBinarySetting("connDlg.DeviceBranding", out var memoryStream);
            // Never returns null. A missing setting gives an empty array, the same as a stored
            // null.
            return memoryStream?.ToArray() ?? new byte[0];
        }
        #endregion Conf Utils
    }
}
