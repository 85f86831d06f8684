/*
 * Describes the cloud session: login online, offline or automatically, device registration, user
 * details, connection log sessions, uploads of configuration files and diagnostics, and the idle
 * service and timers. Most operations return Tasks, so any failure surfaces only when the caller
 * awaits them. The current login, user details and automatic-login flag are exposed as properties
 * for other services to read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Jalvetia.Econ.Cloud.DataTypes;
using Jalvetia.Econ.Cloud.DataTypes.Enums;
using Jalvetia.Econ.Cloud.Models.Response;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.CloudClient;
using DeviceException = jalvetia.ex1.logicalMaster.errorHandling.Exception;

namespace DORRIFEN.Logic.CloudService
{
    public interface ICloudServiceProvider : IBaseCloudServiceProvider
    {
        string LoginUrl { get; }

        Task<bool> Login(ICloudLogin userCloudLogin);
        Task<bool> LoginOffline(IOfflineLogin userLogin);
        Task<ResponseStatusCode> RegisterDevice(ICloudLogin cloudLogin);
        /// <summary>
        /// Synchronous, unlike the login calls, so it returns before any network work and takes
        /// only a PIN string.
        /// </summary>
        void SaveOfflineUser(string offlineUserPin);
        Task<List<UserDetailInfo>> UserDetailInfos(List<int> userIds);
        void ConfigureUserDetails(UserDetailsResponse userDetails, bool canLogin);
        Task AddConnectionLogEntryAsync(ConnectionLogEntry entry);
        /// <summary>
        /// The connection log calls are async, so an unawaited call can finish after later code
        /// runs and its exceptions go unobserved.
        /// </summary>
        Task<string> CreateConnectionLogSessionAsync(ConnectionLogSessionCreate entry);
        Task EndConnectionLogSessionAsync(ConnectionLogSessionEnd entry);

        ICloudLogin CurrentUserCloudLogin { get; }
        UserDetailsResponse CurrentUserDetails { get; set; }
        bool CanCloudAutomaticLogin { get; }

        Task<bool> HasInternetConnection();
        /// <summary>
        /// StopTimer, ConfigureTimer and CountDownTimerIsRunning act on timer state that this
        /// provider keeps internally.
        /// </summary>
        void StopTimer();
        Task<bool> CloudAutomaticLogin();
        Task<bool> UserLogin();
        void StartIdleService();
        void StopIdleService();
        /// <summary>
        /// The serial number arrives here as a string, while SendDiagnostics takes it as a uint, so
        /// callers convert between the two forms.
        /// </summary>
        Task SendConfigFile(FileStream fileStream, string filename, string chairSerialNumber);
        /// <summary>
        /// DeviceException is the file's alias for the device library's Exception type, not
        /// System.Exception.
        /// </summary>
        Task SendDiagnostics(List<X1TopoDevice> systemInfo, List<DeviceException> exceptions, uint chairSerialNumber);
        Task AddToConnectionLogSessionAsync(ConnectionLogSessionAdd entry);
        /// <summary>
        /// Returns a DateTime synchronously, so it can only report values already held by the
        /// provider.
        /// </summary>
        DateTime GetIAssistSubscriptionEnd();
        bool CountDownTimerIsRunning();
        void SetDeviceRegistrationStatus(bool canRegisterDevice);
        void SetAccessLevelToDefault();
        Task ConfigureTimer(bool isAuthenticated);
    }
}
