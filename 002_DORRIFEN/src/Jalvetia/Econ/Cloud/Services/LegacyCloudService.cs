/*
 * Talks to the cloud over HTTP with JSON: a status check, the name-and-password login, device
 * registration and reading feature accesses. Request failures are logged and come back as false or
 * as a response with status Error, not as exceptions. A successful online or offline login sets
 * CurrentUserDetails, which the feature rules read, and an online login also stamps
 * LastOnlineLogin, from which the offline period counts. Offline login, saving details and PINs,
 * and the offline-time check all go through the injected users storage, keyed by the login's id.
 * HasOfflineTime is only meaningful after UpdateOfflineTime has run.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Jalvetia.Econ.Cloud.DataTypes.Enums;
using Jalvetia.Econ.Cloud.Models.DataStorage;
using Jalvetia.Econ.Cloud.Models.Request;
using Jalvetia.Econ.Cloud.Models.Response;
using Jalvetia.Econ.Core.Logic.CloudClient;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace Jalvetia.Econ.Cloud.Services
{
    /// <summary>
    /// The cloud service reached with name and password over HTTP (JSON), and the offline users
    /// kept through the users storage.
    /// </summary>
    public class LegacyCloudService : ICloudService
    {
        /// <summary>
        /// Web defaults give camelCase names and case-insensitive reading, and the converter sends
        /// and reads enums such as the status code by name.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>
        /// One client serves every request of this instance; a request slower than 30 seconds
        /// throws, and the catch blocks turn that into false or Error.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly IUsersStorageWrapper _usersStorage;

        public LegacyCloudService(IUsersStorageWrapper usersStorage)
        {
            _usersStorage = usersStorage;
        }

        /// <summary>
        /// The cloud's API address, read on each call: CloudServiceClientBase.Url, which the main window's address box sets.
        /// </summary>
        public string ApiUrl => CloudServiceClientBase.Url.EndsWith("/") ? CloudServiceClientBase.Url : CloudServiceClientBase.Url + "/";
        public UserDetailsResponse CurrentUserDetails { get; set; }
        /// <summary>
        /// Stays false until UpdateOfflineTime sets it.
        /// </summary>
        public bool HasOfflineTime { get; private set; }

        public async Task<bool> IsCloudHostServiceAccessibleAsync()
        {
            try
            {
                // Any 2xx answer counts as reachable; another status gives false, and an exception
                // such as no connection or a timeout is logged and gives false.
                using (var response = await _httpClient.GetAsync(ApiUrl + "status"))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Debug($"Cloud not reachable: {ex.Message}");
                return false;
            }
        }

        public async Task<UserDetailsResponse> GetUserDetails(ICloudLogin cloudLogin)
        {
            // An anonymous object sends only the name and password, not the Id, as "username" and
            // "password" under the Web naming.
            var login = new { cloudLogin.Username, cloudLogin.Password };
            var userDetails = await PostAsync<UserDetailsResponse>("user/login", login);
            // A failed post comes back with Error, so only a real cloud success is stamped and
            // becomes the current user.
            if (userDetails.StatusCode == ResponseStatusCode.Ok)
            {
                // This is local time; RemainingTime adds the access's RevalidatePeriod to it once
                // the details are saved. For example, a login at 10:00 with 3600 s allows offline
                // login until 11:00.
                userDetails.LastOnlineLogin = DateTime.Now;
                CurrentUserDetails = userDetails;
            }

            return userDetails;
        }

        public Task<CloudResponse> RegisterProgrammingDevice(ICloudLogin cloudLogin, RegisterProgrammingDeviceRequest request)
        {
            // The credentials are written into the caller's request object before it is posted.
            request.Username = cloudLogin.Username;
            request.Password = cloudLogin.Password;
            return PostAsync<CloudResponse>("programmingDevice/register", request);
        }

        /// <summary>
        /// Logs a stored user in when the PIN matches his stored one. A storage that cannot be read
        /// answers ServerStorageDeviceError.
        /// </summary>
        public UserDetailsResponse GetUserDetailsOffline(IOfflineLogin offlineLogin)
        {
            OfflineUserDetails user;
            try
            {
                user = _usersStorage.FindUser(offlineLogin.Id);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Cannot read the stored cloud users");
                return new UserDetailsResponse { StatusCode = ResponseStatusCode.ServerStorageDeviceError, Message = ex.Message };
            }

            // An unknown id, a record without details, a record without a PIN and a wrong PIN all
            // give the same InvalidCredentials answer.
            if (user?.Details == null || !user.CheckPin(offlineLogin.Pin))
            {
                return new UserDetailsResponse { Id = offlineLogin.Id, StatusCode = ResponseStatusCode.InvalidCredentials };
            }

            // The status is forced to Ok whatever was saved; LastOnlineLogin is left as it is, so
            // an offline login does not extend the offline period.
            user.Details.StatusCode = ResponseStatusCode.Ok;
            CurrentUserDetails = user.Details;
            return user.Details;
        }

        public void UpdateUserStorage(ICloudLogin cloudLogin, UserDetailsResponse userDetails)
        {
            StoreUser(cloudLogin.Id, userDetails, null);
        }

        public void UpdateUserStorage(IOfflineLogin offlineLogin, UserDetailsResponse userDetails)
        {
            StoreUser(offlineLogin.Id, userDetails, null);
        }

        public void UpdateOfflinePin(IOfflineLogin offlineLogin, UserDetailsResponse userDetails)
        {
            StoreUser(offlineLogin.Id, userDetails, user => user.SetPin(offlineLogin.Pin));
        }

        public void UpdateOfflineTime(IOfflineLogin offlineLogin, uint brandId)
        {
            var user = _usersStorage.FindUser(offlineLogin.Id);
            // This reads the stored record, not CurrentUserDetails; an unknown user or a used-up
            // period gives false, and brand 0 uses the user's first access.
            HasOfflineTime = user != null && user.RemainingTime(brandId) > TimeSpan.Zero;
        }

        /// <summary>
        /// Reads the feature accesses of a licence resource; no answer gives Error.
        /// </summary>
        public async Task<FeatureAccessResponse> GetFeatures(string url)
        {
            try
            {
                // TrimStart keeps a single slash between ApiUrl's trailing slash and a url such as
                // "/pro?domainCode=9".
                using (var response = await _httpClient.GetAsync(ApiUrl + url.TrimStart('/')))
                {
                    // The HTTP status is not checked: a body that is not JSON, or JSON without the
                    // required status code, throws and becomes Error.
                    var text = await response.Content.ReadAsStringAsync();
                    return JsonSerializer.Deserialize<FeatureAccessResponse>(text, JsonOptions) ?? throw new JsonException("Empty answer");
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, $"Cloud request {url} failed");
                return new FeatureAccessResponse { StatusCode = ResponseStatusCode.Error, Message = ex.Message };
            }
        }

        private void StoreUser(int userId, UserDetailsResponse userDetails, Action<OfflineUserDetails> change)
        {
            // Starting from the stored record keeps its PIN salt and hash, so saving new details
            // does not remove the offline login.
            var user = _usersStorage.FindUser(userId) ?? new OfflineUserDetails { UserId = userId };
            user.Details = userDetails;
            // This runs before the single save, so UpdateOfflinePin writes the new salt and hash,
            // or clears them for an empty PIN, together with the details.
            change?.Invoke(user);
            _usersStorage.SaveUser(user);
        }

        /// <summary>
        /// Posts the body as JSON and reads the answer, whatever its HTTP status. No answer, or one
        /// that is not a cloud response, gives Error.
        /// </summary>
        private async Task<T> PostAsync<T>(string path, object body) where T : CloudResponse, new()
        {
            try
            {
                // Serializing by body.GetType() writes all properties of the runtime type,
                // including those of anonymous objects.
                using (var response = await _httpClient.PostAsync(ApiUrl + path, JsonContent.Create(body, body.GetType(), options: JsonOptions)))
                {
                    var text = await response.Content.ReadAsStringAsync();
                    return JsonSerializer.Deserialize<T>(text, JsonOptions) ?? throw new JsonException("Empty answer");
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, $"Cloud request {path} failed");
                // The new() constraint lets a failure return the caller's response type, carrying
                // Error and the exception message.
                return new T { StatusCode = ResponseStatusCode.Error, Message = ex.Message };
            }
        }
    }
}
