using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Models.Settings;
using GalviTix.CanOpen;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Prism.Events;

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
        /// The program's settings; null until ApplicationConfigLoad has run.
        /// </summary>
        public static EconSettings ApplicationSettings { get; private set; }

        /// <summary>
        /// Builds the settings with the services their access levels come from and takes the stored
        /// values over; a missing or unreadable file leaves the defaults. Access levels are not stored.
        /// </summary>
        public static EconSettings ApplicationConfigLoad(IEventAggregator eventAggregator, IBrandAccessLevelService brandAccessLevelService)
        {
            var settings = new EconSettings(eventAggregator, brandAccessLevelService);
            var stored = LoadSettingsFile<EconSettings>();
            if (stored != null)
            {
                settings.Copy(stored);
            }

            ApplicationSettings = settings;
            return settings;
        }

        /// <summary>
        /// Writes the settings to the settings file.
        /// </summary>
        public static void ApplicationConfigSave()
        {
            if (ApplicationSettings != null)
            {
                SaveSettingsFile(ApplicationSettings);
            }
        }

        /// <summary>
        /// The CAN driver chosen in the settings.
        /// </summary>
        public static void SetConnectingType(CanDriverApi connectingType)
        {
            EconLogger.Log.Trace("Connecting type: " + connectingType);
        }

        /// <summary>
        /// The program's texts follow the chosen language.
        /// </summary>
        public static void SetCurrentGuiLanguage(ELanguage language)
        {
            switch (language)
            {
                case ELanguage.EE_LANGUAGE_DEUTSCH:
                    AppResources.Culture = new CultureInfo("de");
                    break;
                case ELanguage.EE_LANGUAGE_ITALIANO:
                    AppResources.Culture = new CultureInfo("it");
                    break;
                case ELanguage.EE_LANGUAGE_FRANCAIS:
                    AppResources.Culture = new CultureInfo("fr");
                    break;
                case ELanguage.EE_LANGUAGE_ESPANOL:
                    AppResources.Culture = new CultureInfo("es");
                    break;
                default:
                    AppResources.Culture = new CultureInfo("en");
                    break;
            }
        }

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
