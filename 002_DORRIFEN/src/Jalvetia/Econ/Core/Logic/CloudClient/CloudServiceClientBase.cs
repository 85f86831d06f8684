/*
 * Abstract base for the cloud service client. A concrete subclass supplies the network calls for
 * device registration, configuration and error-log uploads, access-level queries and the
 * connection log. The class itself keeps process-wide static settings for the service address and
 * the idle timeouts.
 */
using System;
using System.Timers;
using System.Threading.Tasks;

namespace Jalvetia.Econ.Core.Logic.CloudClient
{
    public abstract class CloudServiceClientBase
    {
        protected static readonly string _MainServiceUrl = "https://service.example/ex1-web/econapi/";
        private static readonly string _LoginUrl = "https://service.example/ex1-web/";

        private static string _url = string.Empty;

        public static string Url
        {
            // A null or empty override falls back to the built-in service address, so assigning
            // null or "" restores the default.
            get => string.IsNullOrEmpty(_url) ? _MainServiceUrl : _url;

            set => _url = value;
        }

        public static string LoginUrl => _LoginUrl;

        public static TimeSpan IdleTimeout = new TimeSpan(0, 15, 0);
        /// <summary>
        /// Both timeouts are mutable public statics shared by every caller; with these values the
        /// warning point is three minutes before the 15-minute timeout.
        /// </summary>
        public static TimeSpan IdleWarningTimeout = new TimeSpan(0, 12, 0);

        public abstract DateTime TextToDateTime(string dateText, System.Globalization.CultureInfo parseCultureInfo);

        public abstract Task<bool> TryRegisterNewDevice(Device aDeviceInfo);

        public abstract Task<bool> SendConfigurationFile(string apiUrl, ChairConfiguration configData);

        public abstract Task<bool> SendErrorLog(ChairDiagnostics configData);

        public abstract Task<UserAccessLevelResponse> GetUsersAccessLevel(UserDetails userDetails);

        public abstract Task<bool> AddConnectionLogEntryAsync(ConnectionLogEntry entry);

        public abstract Task<ConnectionLogEntry[]> GetAllConnLogEntriesAsync();

        public abstract bool HasInternetConnection();
    }
}
