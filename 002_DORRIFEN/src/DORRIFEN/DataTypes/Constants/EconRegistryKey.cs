using System.IO;
using DORRIFEN.DataTypes.Constants;

namespace DORRIFEN.DataTypes.Constants
{
    /// <summary>
    /// Registry keys and value names used to store the application settings.
    /// </summary>
    public static class EconRegistryKey
    {
        // Sub keys

        /// <summary>
        /// Base registry key of the application.
        /// </summary>
        public static readonly string BaseKey = Path.Combine("Software", "Jalvetia Instruments", "DORRIFEN");

        /// <summary>
        /// Sub key for binary settings.
        /// </summary>
        public const string BinarySettingsKey = @"BinSet";

        /// <summary>
        /// Sub key for string settings.
        /// </summary>
        public const string StringSettingsKey = @"StrSet";

        /// <summary>
        /// Sub key for integer settings.
        /// </summary>
        public const string IntegerSettingsKey = @"IntSet";

        /// <summary>
        /// Sub key for 64 bit unsigned integer settings.
        /// </summary>
        public const string UInt64SettingsKey = @"UInt64Set";

        // Monitor
        /// <summary>
        /// connDlg.MonitorBulkEnabled
        /// </summary>
        public const string MonitorBulkEnabled = @"connDlg.MonitorBulkEnabled";

        // File paths

        /// <summary>
        /// connDlg.Param
        /// </summary>
        public const string ParamFilePath = @"connDlg.Param";

        /// <summary>
        /// connDlg.Text
        /// </summary>
        public const string TextFilePath = @"connDlg.Text";

        /// <summary>
        /// connDlg.Help
        /// </summary>
        public const string HelpFilePath = @"connDlg.Help";

        /// <summary>
        /// connDlg.MenuTree
        /// </summary>
        public const string MenuTreeFilePath = @"connDlg.MenuTree";

        /// <summary>
        /// connDlg.AvalLang
        /// </summary>
        public const string AvailableLanguages = @"connDlg.AvalLang";

        /// <summary>
        /// connDlg.ConfLang
        /// </summary>
        public const string ConfiguredLanguage = @"connDlg.ConfLang";

        /// <summary>
        /// connDlg.SeatPresets
        /// </summary>
        public const string SeatPresetsFilePath = @"connDlg.SeatPresets";

        /// <summary>
        /// connDlg.SystemFunctions
        /// </summary>
        public const string SystemFunctionsFilePath = @"connDlg.SystemFunctions";

        /// <summary>
        /// connDlg.MonitorTree
        /// </summary>
        public const string MonitorMenuTreeFilePath = @"connDlg.MonitorTree";

        /// <summary>
        /// connDlg.MonitorMeta
        /// </summary>
        public const string MonitorMetaFilePath = @"connDlg.MonitorMeta";

        /// <summary>
        /// connDlg.PhotoPath
        /// </summary>
        public const string PhotoAlbumPath = @"connDlg.PhotoPath";

        /// <summary>
        /// connDlg.DefaultParam
        /// </summary>
        public const string DefaultParam = @"connDlg.DefaultParam";

        /// <summary>
        /// connDlg.XfwListPath
        /// </summary>
        public const string XfwListPath = @"connDlg.XfwListPath";

        /// <summary>
        /// Stores the log data path.
        /// </summary>
        public const string ErrorDataPath = @"connDlg.ErrorDataPath";
        
        /// <summary>
        /// connDlg.MaxBulkSize
        /// </summary>
        public const string MaxBulkSize = @"connDlg.MaxBulkSize";


        //Cloud settings       

        /// <summary>
        /// Stores the cloud automatic login setting.
        /// </summary>               
        public const string CloudAutomaticLogin = @"cloud.AutomaticLogin";

        /// <summary>
        /// Stores the cloud user name.
        /// </summary>               
        public const string AuthenticatedUsername = @"cloud.UserName";

        /// <summary>
        /// Stores the cloud session UId.
        /// </summary>               
        public const string AuthenticatedUserId = @"cloud.Id";

        /// <summary>
        /// Stores the cloud user pin.
        /// </summary>               
        public const string AuthenticatedUserPin = @"cloud.Pin";

        /// <summary>
        /// Stores the cloud authentication period.
        /// </summary>               
        public const string AuthenticationPeriod = @"cloud.Period";

        /// <summary>
        /// Stores the brand data path.
        /// </summary>
        public const string DeviceBrandingInfo = @"connDlg.DeviceBranding";

        /// <summary>
        /// Stores access level
        /// </summary>
        public const string AuthenticatedAccessLevel = @"cloud.AccessLevel";

        /// <summary>
        /// Stores user details
        /// </summary>
        public const string AuthenticatedUserDetails = @"cloud.UserDetails";

        /// <summary>
        /// Auth timestamp
        /// </summary>
        public const string AuthenticationTimeStamp = @"cloud.TimeStamp";

        /// <summary>
        /// Auth timeshift
        /// </summary>
        public const string AuthenticationTimeShift = @"cloud.TimeShift";

        /// <summary>
        /// Subscription end
        /// </summary>
        public const string AuthenticationIAssistSubsEnd = @"cloud.IAssistSubscriptionEnd";
    }
}
