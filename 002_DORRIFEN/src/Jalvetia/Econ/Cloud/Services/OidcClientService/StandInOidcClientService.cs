using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalvetia.Econ.Cloud.DataTypes.Enums;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Cloud.Models.DataStorage;
using Jalvetia.Econ.Cloud.Models.Request;
using Jalvetia.Econ.Cloud.Models.Response;

namespace Jalvetia.Econ.Cloud.Services.OidcClientService
{
    /// <summary>
    /// Stand-in for the sign-in through identity providers (OIDC, a browser sign-in service): no
    /// provider is contacted. It answers with the user it was set up with; set up without one, every
    /// sign-in is refused. Offline users are stored for real through the users storage.
    /// </summary>
    public class StandInOidcClientService : IOidcClientService
    {
        private readonly IUsersStorageWrapper _usersStorage;
        private readonly UserDetailsResponse _user;
        private readonly Dictionary<string, List<FeatureAccess>> _features;

        /// <param name="features">The feature accesses of the signed-in user's licence resources, by
        /// request url (for example "/pro?domainCode=3").</param>
        public StandInOidcClientService(IUsersStorageWrapper usersStorage, UserDetailsResponse user = null, Dictionary<string, List<FeatureAccess>> features = null)
        {
            _usersStorage = usersStorage;
            _user = user;
            _features = features ?? new Dictionary<string, List<FeatureAccess>>();
        }

        public event EventHandler LoginStarted;
        public event EventHandler LoginFinished;

        public Task<CloudResponse> GetAuthorization()
        {
            LoginStarted?.Invoke(this, EventArgs.Empty);
            var response = new CloudResponse { StatusCode = _user != null ? ResponseStatusCode.Success : ResponseStatusCode.NotLoggedIn };
            LoginFinished?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(response);
        }

        public Task<UserDetailsResponse> GetUserDetails()
        {
            if (_user == null)
            {
                return Task.FromResult(new UserDetailsResponse { StatusCode = ResponseStatusCode.NotLoggedIn });
            }

            _user.StatusCode = ResponseStatusCode.Success;
            _user.LastOnlineLogin = DateTime.Now;
            return Task.FromResult(_user);
        }

        public Task<CloudResponse> RegisterProgrammingDevice(RegisterProgrammingDeviceRequest request)
        {
            if (_user == null)
            {
                return Task.FromResult(new CloudResponse { StatusCode = ResponseStatusCode.NotLoggedIn });
            }

            _user.ProgrammingDevice ??= new ProgrammingDeviceList { RegisteredDevices = new List<RegisteredProgrammingDevice>() };
            _user.ProgrammingDevice.RegisteredDevices.Add(new RegisteredProgrammingDevice { Name = request.Name });
            return Task.FromResult(new CloudResponse { StatusCode = ResponseStatusCode.Success });
        }

        /// <summary>
        /// The features set up for the url; signed out, or for a url not set up, none.
        /// </summary>
        public Task<FeatureAccessResponse> GetFeatures(string url)
        {
            if (_user == null || !_features.TryGetValue(url, out var features))
            {
                return Task.FromResult(new FeatureAccessResponse { StatusCode = _user == null ? ResponseStatusCode.NotLoggedIn : ResponseStatusCode.Error });
            }

            return Task.FromResult(new FeatureAccessResponse { StatusCode = ResponseStatusCode.Success, FeatureAccess = features });
        }

        /// <summary>
        /// Nothing runs in the background here, so there is nothing to stop.
        /// </summary>
        public void StopOidcAuthorizationService()
        {
        }

        public void UpdateUserStorage(IOfflineLogin offlineLogin, UserDetailsResponse userDetails)
        {
            var user = _usersStorage.FindUser(offlineLogin.Id) ?? new OfflineUserDetails { UserId = offlineLogin.Id };
            user.Details = userDetails;
            _usersStorage.SaveUser(user);
        }
    }
}
