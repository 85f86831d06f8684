using System;
using System.IO;
using System.Reflection;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using Jalvetia.Econ.Core.Utilities.Logging;
using MessageHandler;

namespace DORRIFEN
{
    /// <summary>
    /// The program's environment: user messages, the data folders and files, and the version of
    /// this build.
    /// </summary>
    public static class EconEnvironment
    {
        /// <summary>Container name of the system read from the connected controller.</summary>
        public const string ONLINESYSTEMFILE = "OnlineSystem.XPA";

        /// <summary>Container name of the factory defaults of the connected controller.</summary>
        public const string FACTORYDEFAULTFILE = "FactoryDefaults.XPA";

        /// <summary>Meta data version that this program reads.</summary>
        public const string ECON_SUPPORTED_METADATAVERSION = "Pb0v00";

        /// <summary>Meta data version that this program writes and asks the web update for.</summary>
        public const string ECON_CURRENT_METADATAVERSION = "Pb0v00";

        /// <summary>After this day the program no longer signs in; a newer version must be installed.</summary>
        private static readonly DateTime EconExpirationDate = new DateTime(2027, 12, 31);

        private static readonly Version ProgrammerVersion = typeof(EconEnvironment).Assembly.GetName().Version ?? new Version(1, 0, 0, 0);

        /// <summary>
        /// Logs the message and hands it to the registered message receiver, if one is registered.
        /// </summary>
        public static void EconMessage(MessageType type, string text)
        {
            switch (type)
            {
                case MessageType.Error:
                case MessageType.ERROR:
                case MessageType.CodeError:
                case MessageType.Critical:
                case MessageType.TECH_ERROR:
                    EconLogger.Log.Error(text);
                    break;
                case MessageType.Warning:
                case MessageType.WARNING:
                    EconLogger.Log.Warn(text);
                    break;
                case MessageType.TRACE:
                    EconLogger.Log.Trace(text);
                    break;
                case MessageType.DEBUG_MESSAGE:
                    EconLogger.Log.Debug(text);
                    break;
                default:
                    EconLogger.Log.Info(text);
                    break;
            }

            if (MessageProviderBase.IsReceiverRegistered)
            {
                MessageProviderBase.SendMessage(new MessageProvider(type, text));
            }
        }

        /// <summary>
        /// The program's notification service, set by the App once its container is built; while
        /// it is null (no app, as in tests) messages are only logged.
        /// </summary>
        public static INotificationDialogService NotificationService { get; set; }

        /// <summary>
        /// Logs the message and, while the app runs, shows it to the user (a trace is only logged).
        /// </summary>
        public static void EconMessage(NotificationType type, string text)
        {
            switch (type)
            {
                case NotificationType.Error:
                    EconLogger.Log.Error(text);
                    break;
                case NotificationType.Warning:
                    EconLogger.Log.Warn(text);
                    break;
                case NotificationType.Trace:
                    EconLogger.Log.Trace(text);
                    return;
                default:
                    EconLogger.Log.Info(text);
                    break;
            }

            NotificationService?.ShowNotificationDialog(type, text);
        }

        public static string EconLocalAppDataPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DORRIFEN");

        public static string EconUserAppDataPath => Path.Combine(EconLocalAppDataPath, "UserData");

        public static string EconXfwPath => Path.Combine(EconLocalAppDataPath, "Xfw");

        public static string EconWebUpdateCachePath => Path.Combine(EconLocalAppDataPath, "WebUpdateCache");

        public static string EconChangeLogCachePath => Path.Combine(EconLocalAppDataPath, "ChangeLogCache");

        public static string EconEmergencyUpdateCachePath => Path.Combine(EconLocalAppDataPath, "EmergencyUpdateCache");

        public static string EconSystemConfigsXpaCachePath => Path.Combine(EconLocalAppDataPath, "SystemConfigsCache");

        public static string EconRemoteDisplayCachePath => Path.Combine(EconLocalAppDataPath, "RemoteDisplayCache");

        public static string EconSetupExeFilePath => Path.Combine(EconWebUpdateCachePath, "DORRIFENSetup.exe");

        public static string EconSetupPdfFilePath => Path.Combine(EconWebUpdateCachePath, "ECON-W_OEM_Setup.pdf");

        public static string EconFirmwarePackageBinFilePath => Path.Combine(EconWebUpdateCachePath, "FirmwarePackage.bin");

        public static string EconFirmwarePackagePdfFilePath => Path.Combine(EconWebUpdateCachePath, "FW_Package.pdf");

        public static string EconSeatPresetsBinFilePath => Path.Combine(EconWebUpdateCachePath, "SeatPresets.bin");

        public static string EconSeatPresetsPdfFilePath => Path.Combine(EconWebUpdateCachePath, "seatpres.pdf");

        public static int GetProgrammerMajorVersion => ProgrammerVersion.Major;

        public static int GetProgrammerMinorVersion => ProgrammerVersion.Minor;

        public static int GetProgrammerReleaseVersion => Math.Max(ProgrammerVersion.Build, 0);

        /// <summary>
        /// Major.Minor.Release-Revision of this program. Readers of the XPA header take the text
        /// before the '-' as the release.
        /// </summary>
        public static string GetVersionsInfo => GetVersionsInfoSimple + "-" + VersionInfo.SvnRevision + VersionInfo.TestVersionFlagStr;

        /// <summary>Major.Minor.Release of this program.</summary>
        public static string GetVersionsInfoSimple =>
            $"{GetProgrammerMajorVersion}.{GetProgrammerMinorVersion}.{GetProgrammerReleaseVersion}";

        public static string GetApplicationInfo => "DORRIFEN " + GetVersionsInfo;

        /// <summary>The build marks a test version in VersionInfo.</summary>
        public static bool IsTestVersion => VersionInfo.TestVersionFlag != "0";

        /// <summary>The generic build is the one that is not made for an OEM.</summary>
        public static bool IsGeneric => !EconConditional.IsOemMode;

        public static bool IsEconExpirationDateExpired => DateTime.Today > EconExpirationDate;

        public static string GetUserName()
        {
            return Environment.UserName;
        }
    }
}
