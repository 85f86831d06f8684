/*
 * Persists typed settings under the current user's registry hive, with one subkey per kind:
 * strings, 32-bit integers, binary blobs and 64-bit unsigned integers. Each Load method opens its
 * subkey read-only and accepts the value only when the registry returns the expected CLR type.
 * Otherwise it leaves the out value at null or the given default and returns false. Store methods
 * create the subkey when it is missing. Every method catches registry exceptions, and most report
 * them through EconEnvironment.EconMessage; SetingNames holds the value names callers pass in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DORRIFEN;
using MessageHandler;
using Microsoft.Win32;

namespace Jalvetia.Utilities
{
    internal static class ConfUtilities
    {
        /// <summary>
        /// All four subkeys sit under this root. The same value name used for different kinds
        /// therefore lands in separate subkeys and does not collide.
        /// </summary>
        private const string RegistryRoot = "Software\\GalviTixruments\\DORRIFEN\\";
        private const string StringSettingsKey = RegistryRoot + "StrSet\\";
        private const string IntegerSettingsKey = RegistryRoot + "IntSet\\";
        private const string BinarySettingsKey = RegistryRoot + "BinSet\\";
        private const string UInt64SettingsKey = RegistryRoot + "UInt64Set\\";

        /// <summary>
        /// Returns the default only when the value is missing or is not a string; a stored empty
        /// string is returned as it is.
        /// </summary>
        public static string LoadStringSetting(string stringPersistName, string defaultVal)
        {
            string value;
            if (LoadStringSetting(stringPersistName, out value))
            {
                return value;
            }
            return defaultVal;
        }

        /// <summary>
        /// Splits the stored list by hand: each pass takes the text before the next ';' and removes
        /// it together with the ';'. For "de;en;" the passes yield "de" and then "en", leaving an
        /// empty string that ends the loop. A missing setting leaves languages null, so the list
        /// comes back empty. Every entry, including the last, is expected to end with ';'.
        /// </summary>
        public static List<string> GetAvailableLanguages()
        {
            string languages;
            LoadStringSetting(SetingNames.AvailableLanguages, out languages);

            List<string> result = new List<string>();
            while (!string.IsNullOrEmpty(languages))
            {
                int separator = languages.IndexOf(";", StringComparison.Ordinal);
                result.Add(languages.Substring(0, separator));
                languages = languages.Remove(0, separator + 1);
            }
            return result;
        }

        /// <summary>
        /// stringVal is null on every false return. DoNotExpandEnvironmentNames returns expandable
        /// strings with their %VAR% references left intact.
        /// </summary>
        public static bool LoadStringSetting(string stringPersistName, out string stringVal)
        {
            stringVal = null;
            try
            {
                // OpenSubKey returns null when the subkey does not exist yet, which counts as a
                // missing setting rather than an error.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StringSettingsKey))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(stringPersistName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                        if (value is string)
                        {
                            stringVal = (string)value;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(MessageType.Warning, ex.ToString());
            }
            return false;
        }

        public static void StoreStringSetting(string stringPersistName, string stringVal)
        {
            try
            {
                // CreateSubKey opens the subkey with write access and creates it first if needed.
                // Failures here are reported as errors, whereas the load methods report warnings.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StringSettingsKey))
                {
                    if (key != null)
                    {
                        key.SetValue(stringPersistName, stringVal, RegistryValueKind.String);
                    }
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(MessageType.Error, ex.ToString());
            }
        }

        /// <summary>
        /// integerVal keeps defaultVal unless a DWORD value is found. DWORD data comes back from
        /// the registry as int, so other kinds, such as a string "5", are rejected.
        /// </summary>
        public static bool LoadIntegerSetting(string integerPersistName, out int integerVal, int defaultVal)
        {
            integerVal = defaultVal;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(IntegerSettingsKey))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(integerPersistName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                        if (value is int)
                        {
                            integerVal = (int)value;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(MessageType.Warning, ex.ToString());
            }
            return false;
        }

        public static void StoreIntegerSetting(string integerPersistName, int integerVal)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(IntegerSettingsKey))
                {
                    if (key != null)
                    {
                        // DWord stores the int's 32 bits, which LoadIntegerSetting reads back as
                        // the same int.
                        key.SetValue(integerPersistName, integerVal, RegistryValueKind.DWord);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static void StoreBinarySetting(string binaryPersistName, byte[] binaryVal)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BinarySettingsKey))
                {
                    if (key != null)
                    {
                        // Passing null for binaryVal makes SetValue throw, which is caught and
                        // reported as a warning.
                        key.SetValue(binaryPersistName, binaryVal, RegistryValueKind.Binary);
                    }
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(MessageType.Warning, ex.ToString());
            }
        }

        /// <summary>
        /// The returned MemoryStream wraps the registry bytes and belongs to the caller to dispose.
        /// It is null whenever false is returned.
        /// </summary>
        public static bool LoadBinarySetting(string binaryPersistName, out MemoryStream binaryValueStream)
        {
            binaryValueStream = null;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(BinarySettingsKey))
                {
                    if (key != null)
                    {
                        // The as cast turns any non-binary value into null, which is treated as a
                        // missing setting.
                        byte[] value = key.GetValue(binaryPersistName, null, RegistryValueOptions.DoNotExpandEnvironmentNames) as byte[];
                        if (value != null)
                        {
                            binaryValueStream = new MemoryStream(value);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(MessageType.Warning, ex.ToString());
            }
            return false;
        }

        public static bool LoadUInt64Setting(string integerPersistName, out ulong integerVal, ulong defaultVal)
        {
            integerVal = defaultVal;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UInt64SettingsKey))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(integerPersistName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                        // QWORD data comes back from the registry as long. The unchecked cast
                        // keeps all 64 bits, so a stored -1 reads as 18446744073709551615.
                        if (value is long)
                        {
                            integerVal = unchecked((ulong)(long)value);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(MessageType.Warning, ex.ToString());
            }
            return false;
        }

        public static void StoreUInt64Setting(string integerPersistName, ulong integerVal)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UInt64SettingsKey))
                {
                    if (key != null)
                    {
                        // QWord writes 64 bits, which LoadUInt64Setting reads back through its
                        // long check.
                        key.SetValue(integerPersistName, integerVal, RegistryValueKind.QWord);
                    }
                }
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(MessageType.Warning, ex.ToString());
            }
        }

        /// <summary>
        /// Registry value names passed to the load and store methods, grouped by the prefix before
        /// the dot.
        /// </summary>
        public static class SetingNames
        {
            public const string MonitorBulkEnabled = "connDlg.MonitorBulkEnabled";
            public const string ParamFilePath = "connDlg.Param";
            public const string TextFilePath = "connDlg.Text";
            public const string HelpFilePath = "connDlg.Help";
            public const string MenuTreeFilePath = "connDlg.MenuTree";
            /// <summary>
            /// GetAvailableLanguages reads this value as a list whose entries each end with ';'.
            /// </summary>
            public const string AvailableLanguages = "connDlg.AvalLang";
            public const string ConfiguredLanguag = "connDlg.ConfLang";
            public const string SeatPresetsFilePath = "connDlg.SeatPresets";
            public const string SystemFunctionsFilePath = "connDlg.SystemFunctions";
            public const string MonitorMenuTreeFilePath = "connDlg.MonitorTree";
            public const string MonitorMetaFilePath = "connDlg.MonitorMeta";
            public const string PhotoAlbumPath = "connDlg.PhotoPath";
            public const string DefaultParam = "connDlg.DefaultParam";
            public const string XfwListPath = "connDlg.XfwListPath";
            public const string ErrorDataPath = "connDlg.ErrorDataPath";
            public const string MaxBulkSize = "connDlg.MaxBulkSize";
            public const string AuthenticatedUsername = "cloud.UserName";
            public const string AuthenticatedUserPassword = "cloud.Password";
            public const string AuthenticationPeriod = "cloud.Period";
            public const string AuthenticatedAccessLevel = "cloud.AccessLevel";
            public const string AuthenticatedUserDetails = "cloud.UserDetails";
            public const string AuthenticationTimeStamp = "cloud.TimeStamp";
            public const string AuthenticationTimeShift = "cloud.TimeShift";
            public const string AuthenticationIAssistSubsEnd = "cloud.IAssistSubscriptionEnd";
        }
    }
}
