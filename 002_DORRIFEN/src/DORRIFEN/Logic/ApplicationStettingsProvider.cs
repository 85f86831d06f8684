using System;
using System.IO;
using System.Xml.Serialization;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// The program's settings, kept as an XML file in the user's data folder.
    /// </summary>
    public static class ApplicationStettingsProvider
    {
        /// <summary>
        /// The settings file; a test may point it elsewhere.
        /// </summary>
        public static string SettingsFilePath { get; set; } = Path.Combine(EconEnvironment.EconUserAppDataPath, "EconSettings.xml");

        /// <summary>
        /// Reads the settings file; null when there is none or it cannot be read.
        /// </summary>
        internal static T LoadSettingsFile<T>() where T : class
        {
            if (!File.Exists(SettingsFilePath))
            {
                return null;
            }

            try
            {
                using (FileStream file = File.OpenRead(SettingsFilePath))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(file);
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException || e is UnauthorizedAccessException)
            {
                EconLogger.Log.Error(e, "Settings file not read: " + SettingsFilePath);
                return null;
            }
        }

        /// <summary>
        /// Writes the settings file.
        /// </summary>
        internal static void SaveSettingsFile<T>(T settings) where T : class
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFilePath));
                using (FileStream file = File.Create(SettingsFilePath))
                {
                    new XmlSerializer(typeof(T)).Serialize(file, settings);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                EconLogger.Log.Error(e, "Settings file not written: " + SettingsFilePath);
            }
        }
    }
}
