/*
 * Talks to a cloud service over HTTP and defines the JSON contracts it exchanges. Most calls
 * serialize a request object with DataContractJsonSerializer and post it through SendRequest to
 * the base address Url plus a path. They read the reply first as a BaseResponse and compare its
 * Status with a ResponseCodes string. A match yields true or a second, typed parse of the same
 * bytes, and any other status throws an Exception carrying the server's message. The configuration
 * upload instead builds a multipart body by hand and posts it to a caller-given URL on a worker
 * thread. Failures inside SendRequest reach callers as plain Exceptions carrying only the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Net.Mime;
using System.Security.Cryptography;

namespace Jalvetia.Econ.Core.Logic.CloudClient
{
    class CloudServiceClient : CloudServiceClientBase
    {
        /// <summary>
        /// Parses a server timestamp into local time. The timestamp has an optional weekday, a
        /// month abbreviation in parseCultureInfo, the day, the time, an optional zone token and
        /// the year. The zone comes from the text first: UTC, or the Eastern zone for both EST and
        /// EDT. IST is stripped but picks no zone, so such a time is returned unconverted, as is
        /// one with no token. A null text gives default(DateTime), and text that does not match the
        /// pattern after stripping makes ParseExact throw FormatException.
        /// </summary>
        public override DateTime TextToDateTime(string dateText, System.Globalization.CultureInfo parseCultureInfo)
        {
            if (dateText != null)
            {
                string timezone = null;
                if (dateText.Contains("UTC"))
                {
                    timezone = "UTC";
                }
                else if (dateText.Contains("EST"))
                {
                    timezone = "Eastern Standard Time";
                }
                else if (dateText.Contains("EDT"))
                {
                    // EDT uses the same Eastern zone; its rules already apply daylight saving to a
                    // summer date, so no hour is added.
                    timezone = "Eastern Standard Time";
                }

                // Weekday and zone tokens are removed together with their adjoining space. A text
                // ending in the time, a UTC token and the year therefore collapses to month, day,
                // time and year separated by single spaces, which matches the format string.
                DateTime dateTime = DateTime.ParseExact(dateText.Replace(" UTC", "").Replace("Mon ", "").Replace("Tue ", "").Replace("Wed ", "").Replace("Thu ", "").Replace("Fri ", "").Replace("Sun ", "").Replace("Sat ", "").Replace("EST ", "").Replace("EDT ", "").Replace("IST ", ""), "MMM dd HH:mm:ss yyyy", parseCultureInfo);

                if (!string.IsNullOrEmpty(timezone))
                {
                    // Treats the parsed wall-clock value as a time in the detected zone and shifts
                    // it to the machine's local zone.
                    dateTime = TimeZoneInfo.ConvertTime(dateTime, TimeZoneInfo.FindSystemTimeZoneById(timezone), TimeZoneInfo.Local);
                }
                return dateTime;
            }
            return new DateTime();
        }
        /// <summary>
        /// Serializes request to JSON, posts it to Url plus uri with a JSON content type, and
        /// returns the reply bytes re-encoded as UTF-8. Any failure, including an HTTP error status
        /// that WebClient raises, is rethrown as a plain Exception holding only the original
        /// message.
        /// </summary>
        private async Task<byte[]> SendRequest(object request, string uri)
        {
            byte[] ret = null;
            MemoryStream memStream = new MemoryStream();
            DataContractJsonSerializer ser = new DataContractJsonSerializer(request.GetType());
            ser.WriteObject(memStream, request);
            memStream.Position = 0;

            using (WebClient cloudClient = new WebClient())
            {
                cloudClient.Headers[HttpRequestHeader.ContentType] = "application/json";
                try
                {
                    // UploadDataTaskAsync sends the body with POST when no method is given.
                    ret = await cloudClient.UploadDataTaskAsync(new Uri(Url + uri),
                        memStream.ToArray());
                    //if character set is encoded in Json response as UTF-8, overwrite encoding
                    ContentType ct = new ContentType(cloudClient.ResponseHeaders["Content-Type"] ?? "application/json");
                    // The reply is decoded with the charset the server declares and then encoded
                    // again as UTF-8, because the JSON reader expects UTF-8. A reply that names no
                    // charset is JSON's own UTF-8.
                    ret = Encoding.UTF8.GetBytes(Encoding.GetEncoding(ct.CharSet ?? "utf-8").GetString(ret));
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
            }
            return ret;
        }

        /// <summary>
        /// Registers the device and returns true when the server reports either success or an
        /// existing registration. Any other status throws with the server message, or with a fixed
        /// text when the message is missing. False comes back only when the reply reads as null.
        /// </summary>
        public async override Task<bool> TryRegisterNewDevice(Device aDeviceInfo)
        {
            bool ret = false;
            BaseResponse response = null;

            // An empty or missing email or password is replaced by a single space on the caller's
            // own object, so the caller sees the change.
            if (string.IsNullOrEmpty(aDeviceInfo.UserEmail))
            {
                aDeviceInfo.UserEmail = " ";
            }
            if (string.IsNullOrEmpty(aDeviceInfo.Password))
            {
                aDeviceInfo.Password = " ";
            }

            try
            {
                byte[] respJson = await SendRequest(aDeviceInfo, "/device");
                DataContractJsonSerializer serializerJson = new DataContractJsonSerializer(typeof(BaseResponse));
                MemoryStream memJson = new MemoryStream(respJson);
                response = serializerJson.ReadObject(memJson) as BaseResponse;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            if ((response != null) &&
                ((response.Status == ResponseCodes.DeviceRegSuccess) ||
                    response.Status == ResponseCodes.DeviceAlreadyRegistered))
            {
                ret = true;
            }
            else if (response != null)
            {
                throw new Exception(response.Message != null ? response.Message : "Server Response Error");
            }
            return ret;
        }
        /// <summary>
        /// Uploads the raw configuration bytes as one multipart form file to apiUrl plus
        /// /uploadConfigFile, sending user, password and serial number as request headers. The work
        /// runs synchronously inside Task.Run. The returned task ends with true on
        /// UPLOAD_CONFIG_SUCCESS, throws with the server message on any other status, and yields
        /// false only when the reply reads as null.
        /// </summary>
        public override Task<bool> SendConfigurationFile(string apiUrl, ChairConfiguration configData)
        {
            bool ret = false;
            // The boundary depends only on the current millisecond, 0 to 999. At millisecond 417
            // it is ===417===, and the closing line becomes --===417===--.
            string bound = "===" + DateTime.Now.Millisecond + "===";
            return Task.Run(() =>
            {
                try
                {
                    byte[] respJson;
                    using (WebClient cloudClient = new WebClient())
                    {

                        cloudClient.Headers[HttpRequestHeader.ContentType] =
                            "multipart/form-data;boundary=" + bound;
                        cloudClient.Headers.Set("userID", configData.UserEmail);
                        cloudClient.Headers.Set("password", configData.Password);
                        cloudClient.Headers.Set("chairSeriaNumber", configData.ChairSeriaNumber);

                        try
                        {
                            MemoryStream memStream = new MemoryStream();
                            // The writer shares memStream with the raw file bytes written below,
                            // so text and bytes must reach the stream in body order.
                            StreamWriter writer = new StreamWriter(memStream, Encoding.UTF8);
                            writer.NewLine = System.Environment.NewLine;
                            writer.Write(System.Environment.NewLine);
                            writer.Write("--" + bound);
                            writer.Write(System.Environment.NewLine);
                            writer.Write("Content-Disposition: form-data; name=\"file\"; filename=\"" + configData.ConfigurationFileName + "\"");
                            writer.Write(System.Environment.NewLine);
                            writer.Write("Content-Type: application/backup");
                            writer.Write(System.Environment.NewLine);
                            writer.Write("Content-Transfer-Encoding: binary");
                            writer.Write(System.Environment.NewLine);
                            writer.Write(System.Environment.NewLine);
                            // Flushing before the direct write pushes the buffered part headers
                            // into memStream first; without it the file bytes would land ahead of
                            // them.
                            writer.Flush();
                            memStream.Write(configData.Configuration, 0, configData.Configuration.Length);
                            writer.Write(System.Environment.NewLine);
                            writer.Flush();
                            writer.Write("--" + bound + "--");
                            writer.Write(System.Environment.NewLine);
                            writer.Flush();
                            // Closing the writer also closes memStream, but ToArray still returns
                            // its contents afterwards.
                            writer.Close();
                            respJson =
                                cloudClient.UploadData(apiUrl + "/uploadConfigFile",
                                memStream.ToArray());
                        }
                        catch (Exception e)
                        {
                            throw new Exception(e.Message);
                        }
                    }

                    // The reply is parsed from the raw bytes here; unlike SendRequest, this path
                    // does no charset re-encoding.
                    DataContractJsonSerializer serializerJson = new DataContractJsonSerializer(typeof(BaseResponse));
                    MemoryStream memJson = new MemoryStream(respJson);
                    var response = serializerJson.ReadObject(memJson) as BaseResponse;

                    if ((response != null) && (response.Status == ResponseCodes.UploadConfigSuccess))
                    {
                        ret = true;
                    }
                    else if (response != null)
                    {
                        throw new Exception(response.Message);
                    }
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
                return ret;
            });
        }
        /// <summary>
        /// Posts the diagnostics object to /diagnostics. It returns true on
        /// UPLOAD_DIAGNOSTIC_SUCCESS, throws with the server message on any other status, and
        /// returns false when the reply reads as null.
        /// </summary>
        public async override Task<bool> SendErrorLog(ChairDiagnostics configData)
        {
            bool ret = false;
            try
            {
                byte[] respJson = await SendRequest(configData, "/diagnostics");
                DataContractJsonSerializer serializerJson = new DataContractJsonSerializer(typeof(BaseResponse));
                MemoryStream memJson = new MemoryStream(respJson);
                var response = serializerJson.ReadObject(memJson) as BaseResponse;
                if ((response != null) && (response.Status == ResponseCodes.UploadDiagnosticSuccess))
                {
                    ret = true;
                }
                else if (response != null)
                {
                    throw new Exception(response.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// Unlike the other calls, empty credentials become an empty string rather than a space. A
        /// missing user list becomes an empty one, again by changing the request object itself.
        /// </summary>
        public async Task<GetUserDataResponse> GetUserData(GetUserData request)
        {
            GetUserDataResponse ret = null;

            if (string.IsNullOrEmpty(request.UserEmail))
            {
                request.UserEmail = "";
            }
            if (string.IsNullOrEmpty(request.Password))
            {
                request.Password = "";
            }
            if (request.ListOfUsers == null)
            {
                request.ListOfUsers = new List<GetUserDataUserId>();
            }

            try
            {
                byte[] respJson = await SendRequest(request, "/getData");
                DataContractJsonSerializer serializerJson = new DataContractJsonSerializer(typeof(BaseResponse));
                MemoryStream memJson = new MemoryStream(respJson);
                var response = serializerJson.ReadObject(memJson) as BaseResponse;
                // The reply is read twice: first as BaseResponse to check the status, then, only
                // on success, as GetUserDataResponse from the same bytes.
                if ((response != null) && (response.Status == ResponseCodes.GetUserDataSuccess))
                {
                    serializerJson = new DataContractJsonSerializer(typeof(GetUserDataResponse));
                    // The first ReadObject left the stream at its end; rewinding lets the second
                    // parse read the same JSON from the start.
                    memJson.Position = 0;
                    ret = serializerJson.ReadObject(memJson) as GetUserDataResponse;
                }
                else if (response != null)
                {
                    throw new Exception(response.Message);
                }
            }
            catch (Exception e)
            {
                // Rethrows the caught exception object itself. Errors from SendRequest therefore
                // arrive already wrapped as plain Exceptions, while parse errors keep their own
                // type.
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Fetches the user's access details from /accesslevelget_v2. On USER_VALIDATION_SUCCESS
        /// the same bytes are rewound and parsed again into UserAccessLevelResponse, as in
        /// GetUserData.
        /// </summary>
        public async override Task<UserAccessLevelResponse> GetUsersAccessLevel(UserDetails userDetails)
        {
            UserAccessLevelResponse ret = null;
            if (string.IsNullOrEmpty(userDetails.UserEmail))
            {
                userDetails.UserEmail = " ";
            }
            if (string.IsNullOrEmpty(userDetails.Password))
            {
                userDetails.Password = " ";
            }

            try
            {
                byte[] respJson = await SendRequest(userDetails, "/accesslevelget_v2");
                DataContractJsonSerializer serializerJson = new DataContractJsonSerializer(typeof(BaseResponse));
                MemoryStream memJson = new MemoryStream(respJson);
                var response = serializerJson.ReadObject(memJson) as BaseResponse;
                if ((response != null) && (response.Status == ResponseCodes.UserValudationSuccess))
                {
                    serializerJson = new DataContractJsonSerializer(typeof(UserAccessLevelResponse));
                    memJson.Position = 0;
                    ret = serializerJson.ReadObject(memJson) as UserAccessLevelResponse;
                }
                else if (response != null)
                {
                    throw new Exception(response.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// Posts one log entry to /connectionLog, with LOG_ADD_SUCCESS as the success status. Blank
        /// credentials are padded to a single space as in registration.
        /// </summary>
        public async override Task<bool> AddConnectionLogEntryAsync(ConnectionLogEntry entry)
        {
            bool ret = false;
            if (string.IsNullOrEmpty(entry.UserEmail))
            {
                entry.UserEmail = " ";
            }
            if (string.IsNullOrEmpty(entry.Password))
            {
                entry.Password = " ";
            }

            try
            {
                byte[] respJson = await SendRequest(entry, "/connectionLog");
                DataContractJsonSerializer serializerJson = new DataContractJsonSerializer(typeof(BaseResponse));
                MemoryStream memJson = new MemoryStream(respJson);
                var response = serializerJson.ReadObject(memJson) as BaseResponse;
                if ((response != null) && (response.Status == ResponseCodes.AddConnectionLogEntrySuccess))
                {
                    ret = true;
                }
                else if (response != null)
                {
                    throw new Exception(response.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// Returns the new session's id.
        /// </summary>
        public async Task<string> CreateConnectionLogSessionAsync(ConnectionLogSessionCreate entry)
        {
            // Null comes back when the reply reads as null or carries no session id.
            var response = await SendConnectionLogRequest<ConnectionLogSessionResponse>(entry, "/connectionLogSession");
            return response?.SessionID;
        }

        /// <summary>
        /// The parsed reply is dropped, so callers learn only whether the task faulted.
        /// </summary>
        public Task AddToConnectionLogSessionAsync(ConnectionLogSessionAdd entry)
        {
            return SendConnectionLogRequest<BaseResponse>(entry, "/connectionLogSessionAdd");
        }

        public Task EndConnectionLogSessionAsync(ConnectionLogSessionEnd entry)
        {
            return SendConnectionLogRequest<BaseResponse>(entry, "/connectionLogSessionEnd");
        }

        /// <summary>
        /// Like the other calls, any status but the expected one throws with the server message.
        /// </summary>
        private async Task<T> SendConnectionLogRequest<T>(object request, string uri) where T : BaseResponse
        {
            // All three session calls accept only LOG_ADD_SUCCESS, the same code used for single
            // log entries. The reply is parsed once, straight into T, and errors from SendRequest
            // pass through without another wrap.
            byte[] respJson = await SendRequest(request, uri);
            var response = new DataContractJsonSerializer(typeof(T)).ReadObject(new MemoryStream(respJson)) as T;
            // A reply that reads as null passes this check and is returned as null.
            if (response != null && response.Status != ResponseCodes.AddConnectionLogEntrySuccess)
            {
                throw new Exception(response.Message);
            }

            return response;
        }

        /// <summary>
        /// Returns a new empty array on a worker thread every time; no request is sent.
        /// </summary>
        public override Task<ConnectionLogEntry[]> GetAllConnLogEntriesAsync()
        {
            return Task.Run(() =>
            {
                return new ConnectionLogEntry[0];

            });
        }
        /// <summary>
        /// Reports connectivity by opening a read stream to a fixed address and disposing it at
        /// once. Any exception, including a timeout or an HTTP error, yields false, and the call
        /// blocks the calling thread until the request finishes.
        /// </summary>
        public override bool HasInternetConnection()
        {

            try
            {
                using (WebClient client = new WebClient())
                {
                    using (client.OpenRead("https://cloud.example/"))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
    }

	// DataContracts
	[DataContract]
    public class Device : UserDetails
    {
        /// <summary>
        /// Device extends UserDetails, whose email and password take orders 0 and 1, so these
        /// members follow them in the JSON as orders 2 to 4.
        /// </summary>
        [DataMember(Name = "deviceName", Order = 2, IsRequired = true)]
        public string Devicename { get; set; }
        
        [DataMember(Name = "deviceHash", Order = 3, IsRequired = true)]
        public string DeviceHash { get; set; }

        [DataMember(Name = "platform", Order = 4, IsRequired = true)]
        public string Platform { get; set; }
    }

    /// <summary>
    /// A record of one error, written to JSON with the camel-case names given below.
    /// </summary>
    [DataContract]
    public class Error
    {

        [DataMember(Name = "errorId", Order = 0, IsRequired = true)]
        public string ErrorId { get; set; }

        [DataMember(Name = "date", Order = 1, IsRequired = true)]
        public string Date { get; set; }

        [DataMember(Name = "deviceType", Order = 2, IsRequired = true)]
        public string DeviceType { get; set; }

        [DataMember(Name = "deviceSerialNumber", Order = 3, IsRequired = true)]
        public string DeviceSerialNumber { get; set; }
    }

    /// <summary>
    /// Status strings that the server returns. Callers compare them with ==, which is an exact,
    /// case-sensitive match.
    /// </summary>
    public static class ResponseCodes
    {
        static readonly string _DeviceRegSuccess = "DEVICE_REG_SUCCESS";
        public static string DeviceRegSuccess { get { return _DeviceRegSuccess; } }

        static readonly string _DeviceRegFailed = "DEVICE_REG_FAILED";
        public static string DeviceRegFailed { get { return _DeviceRegFailed; } }

        static readonly string _InvalidUserOrPassword = "INVALID_USER_OR_PASSWORD";
        public static string InvalidUserOrPassword { get { return _InvalidUserOrPassword; } }

        static readonly string _InvalidJsonFormat = "INVALID_JSON_FORMAT";
        public static string InvalidJsonFormat { get { return _InvalidJsonFormat; } }

        static readonly string _DeviceAlreadyRegistered = "DEVICE_ALREADY_REGISTERED";
        public static string DeviceAlreadyRegistered { get { return _DeviceAlreadyRegistered; } }

        static readonly string _JsonParameterMissing = "JSON_PARAMETER_MISSING";
        public static string JsonParameterMissing { get { return _JsonParameterMissing; } }

        static readonly string _UserValudationSuccess = "USER_VALIDATION_SUCCESS";
        public static string UserValudationSuccess { get { return _UserValudationSuccess; } }

        static readonly string _UploadConfigSuccess = "UPLOAD_CONFIG_SUCCESS";
        public static string UploadConfigSuccess { get { return _UploadConfigSuccess; } }

        static readonly string _UploadDiagnosticSuccess = "UPLOAD_DIAGNOSTIC_SUCCESS";
        public static string UploadDiagnosticSuccess { get { return _UploadDiagnosticSuccess; } }

        static readonly string _GetUserDataSuccess = "GET_USER_DATA_SUCCESS";
        public static string GetUserDataSuccess { get { return _GetUserDataSuccess; } }

        static readonly string _GetUserDataFailed = "GET_USER_DATA_FAILED";
        public static string GetUserDataFailed { get { return _GetUserDataFailed; } }

        static readonly string _AddConnectionLogEntrySuccess = "LOG_ADD_SUCCESS";
        public static string AddConnectionLogEntrySuccess { get { return _AddConnectionLogEntrySuccess; } }

        static readonly string _AddConnectionLogEntryFailed = "LOG_ADD_FAILED";
        public static string AddConnectionLogEntryFailed { get { return _AddConnectionLogEntryFailed; } }
    }

    [DataContract]
    public class RegisteredDevice
    {
        [DataMember(Name = "deviceHash", Order = 0, IsRequired = true)]
        public string DeviceHash { get; set; }

        [DataMember(Name = "deviceName", Order = 1, IsRequired = true)]
        public string DeviceName { get; set; }

        [DataMember(Name = "deviceOS", Order = 2, IsRequired = true)]
        public string DeviceOs { get; set; }
    }

    /// <summary>
    /// Parsed from the same reply bytes that were first read as a BaseResponse, so it carries the
    /// status fields and adds the user's account data.
    /// </summary>
    [DataContract]
    public class UserAccessLevelResponse : BaseResponse
    {
        [DataMember(Name = "userEmail", Order = 2, IsRequired = true)]
        public string UserEmail { get; set; }

        [DataMember(Name = "userId", Order = 2, IsRequired = true)]
        public string UserId { get; set; }

        [DataMember(Name = "userName", Order = 3, IsRequired = true)]
        public string UserName { get; set; }

        [DataMember(Name = "lastLogin", Order = 4, IsRequired = true)]
        public string LastLogin { get; set; }

        /// <summary>
        /// The JSON name acessLevel is matched exactly as written here. The separate accessLevel_v2
        /// member is optional and stays null when absent.
        /// </summary>
        [DataMember(Name = "acessLevel", Order = 5, IsRequired = true)]
        public string AccessLevel { get; set; }

        [DataMember(Name = "accessLevel_v2", Order = 5, IsRequired = false)]
        public string AccessLevel_v2 { get; set; }

        [DataMember(Name = "grantedAccessPeriod", Order = 6, IsRequired = true)]
        public string GrantedAccessPeriod { get; set; }

        /// <summary>
        /// Turns GrantedAccessPeriod, a count of seconds, into days-hours:minutes:seconds; 90061
        /// seconds gives 01-01:01:01. A null period converts to 0 and gives 00-00:00:00.
        /// Non-numeric text throws FormatException, and a value past the Int32 range throws
        /// OverflowException. Having no DataMember attribute, this property is not part of the
        /// JSON.
        /// </summary>
        public string GrantedAccessPeriodTime
        {
            get
            {
                int seconds = Convert.ToInt32(GrantedAccessPeriod);
                TimeSpan time = new TimeSpan(0, 0, 0, seconds);
                return time.ToString(@"dd\-hh\:mm\:ss"); ;
            }
        }

        [DataMember(Name = "listOfRegisteredDevice", Order = 7, IsRequired = true)]
        public List<RegisteredDevice> ListOfRegisteredDevice { get; set; }

        [DataMember(Name = "interactiveAssistSubscriptionEnd", Order = 8, IsRequired = true)]
        public string InteractiveAssistSubscriptionEnd { get; set; }

        /// <summary>
        /// Each of these list properties builds a new list from ListOfRegisteredDevice on every
        /// read, keeping the same order. Each returns an empty list when that list is null.
        /// </summary>
        [IgnoreDataMember]
        public List<string> DeviceHashList
        {
            get
            {
                if (ListOfRegisteredDevice != null)
                {
                    return ListOfRegisteredDevice.Select(registeredDevice => registeredDevice.DeviceHash).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        [IgnoreDataMember]
        public List<string> DeviceNameList
        {
            get
            {
                if (ListOfRegisteredDevice != null)
                {
                    return ListOfRegisteredDevice.Select(registeredDevice => registeredDevice.DeviceName).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        [IgnoreDataMember]
        public List<string> DeviceOsList
        {
            get
            {
                if (ListOfRegisteredDevice != null)
                {
                    return ListOfRegisteredDevice.Select(registeredDevice => registeredDevice.DeviceOs).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }
    }
   
    /// <summary>
    /// Holds the credentials that Device builds on; the JSON names are userEmail and password, in
    /// that order.
    /// </summary>
    [DataContract]
    public class UserDetails
    {
        [DataMember(Name = "userEmail", Order = 0, IsRequired = true)]
        public string UserEmail { get; set; }

        [DataMember(Name = "password", Order = 1, IsRequired = true)]
        public string Password { get; set; }
    }
}
