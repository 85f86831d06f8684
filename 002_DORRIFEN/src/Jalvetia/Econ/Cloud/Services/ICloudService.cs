using System.Threading.Tasks;
using Jalvetia.Econ.Cloud.Models.Request;
using Jalvetia.Econ.Cloud.Models.Response;

namespace Jalvetia.Econ.Cloud.Services
{
    /// <summary>
    /// Cloud login with name and password, device registration, and the users kept on this
    /// computer for offline login.
    /// </summary>
    public interface ICloudService
    {
        /// <summary>
        /// Base address of the cloud's API.
        /// </summary>
        string ApiUrl { get; }

        /// <summary>
        /// The user of the last successful online or offline login.
        /// </summary>
        UserDetailsResponse CurrentUserDetails { get; set; }

        /// <summary>
        /// Whether the user of the last UpdateOfflineTime still has offline time left.
        /// </summary>
        bool HasOfflineTime { get; }

        Task<bool> IsCloudHostServiceAccessibleAsync();
        Task<UserDetailsResponse> GetUserDetails(ICloudLogin cloudLogin);
        UserDetailsResponse GetUserDetailsOffline(IOfflineLogin offlineLogin);
        Task<CloudResponse> RegisterProgrammingDevice(ICloudLogin cloudLogin, RegisterProgrammingDeviceRequest request);
        void UpdateUserStorage(ICloudLogin cloudLogin, UserDetailsResponse userDetails);
        void UpdateUserStorage(IOfflineLogin offlineLogin, UserDetailsResponse userDetails);
        void UpdateOfflinePin(IOfflineLogin offlineLogin, UserDetailsResponse userDetails);
        void UpdateOfflineTime(IOfflineLogin offlineLogin, uint brandId);

        /// <summary>
        /// The feature accesses of a licence resource, url relative to the API, for example
        /// "/pro?domainCode=9".
        /// </summary>
        Task<FeatureAccessResponse> GetFeatures(string url);
    }
}
