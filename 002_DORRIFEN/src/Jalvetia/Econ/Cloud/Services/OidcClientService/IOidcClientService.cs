/*
 * Declares the sign-in contract and the calls that depend on it: reading user details, registering
 * a programming device, looking up features by url, storing offline users, and events raised
 * around a login.
 */
using System;
using System.Threading.Tasks;
using Jalvetia.Econ.Cloud.Models.Request;
using Jalvetia.Econ.Cloud.Models.Response;

namespace Jalvetia.Econ.Cloud.Services.OidcClientService
{
    /// <summary>
    /// Sign-in through an identity provider (OIDC), and the calls made with that sign-in.
    /// </summary>
    public interface IOidcClientService
    {
        event EventHandler LoginStarted;
        event EventHandler LoginFinished;

        /// <summary>
        /// In the implementation shown, LoginStarted fires before the status is chosen and
        /// LoginFinished after it, even when the answer is NotLoggedIn.
        /// </summary>
        Task<CloudResponse> GetAuthorization();
        Task<UserDetailsResponse> GetUserDetails();
        Task<CloudResponse> RegisterProgrammingDevice(RegisterProgrammingDeviceRequest request);
        void StopOidcAuthorizationService();
        void UpdateUserStorage(IOfflineLogin offlineLogin, UserDetailsResponse userDetails);
        /// <summary>
        /// The url is matched exactly as a dictionary key, so "/pro?domainCode=3" and
        /// "/pro?domainCode=03" are different entries.
        /// </summary>
        Task<FeatureAccessResponse> GetFeatures(string url);
    }
}
