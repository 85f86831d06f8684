// Stands in for the cloud service (user login, programming-device registration, configuration and
// diagnostics upload, connection logs): a small HTTP server on 127.0.0.1 that keeps what it is
// sent in memory and answers from it. Users and their accesses are set up by the test.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace CloudServer
{
    public class CloudUser
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public List<CloudAccess> Access { get; } = new List<CloudAccess>();

        /// <summary>
        /// Registered programming devices, by device id: name.
        /// </summary>
        public Dictionary<string, string> Devices { get; } = new Dictionary<string, string>();

        internal DateTime? LastLogin { get; set; }
    }

    public class CloudAccess
    {
        public uint DomainCode { get; set; }
        public string DomainName { get; set; }
        public uint AccessLevel { get; set; }
        public DateTime AccessLevelExpiration { get; set; }
        public int RevalidatePeriod { get; set; }
    }

    /// <summary>
    /// The access levels that read and change a feature (its name as the program's FeatureType).
    /// </summary>
    public class CloudFeature
    {
        public string Feature { get; set; }
        public uint ReadAccessLevel { get; set; }
        public uint WriteAccessLevel { get; set; }
    }

    public class ConfigurationFile
    {
        public string User { get; set; }
        public string ChairSerialNumber { get; set; }
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }

    public class ConnectionLogSession
    {
        public JsonObject Created { get; set; }
        public int Entries { get; set; }
        public string Termination { get; set; }
    }

    public class CloudServer
    {
        private readonly object _lock = new object();
        private HttpListener _listener;

        public List<CloudUser> Users { get; } = new List<CloudUser>();
        public List<ConfigurationFile> ConfigurationFiles { get; } = new List<ConfigurationFile>();
        public Dictionary<string, ConnectionLogSession> Sessions { get; } = new Dictionary<string, ConnectionLogSession>();

        /// <summary>
        /// Features of the licence resources, by resource and query as requested, for example
        /// "pro?domainCode=9".
        /// </summary>
        public Dictionary<string, List<CloudFeature>> Features { get; } = new Dictionary<string, List<CloudFeature>>();

        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        private async Task Serve()
        {
            var listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    byte[] body;
                    using (var memory = new MemoryStream())
                    {
                        await context.Request.InputStream.CopyToAsync(memory);
                        body = memory.ToArray();
                    }

                    int status;
                    JsonObject answer;
                    lock (_lock)
                    {
                        answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), context.Request, body, out status);
                    }

                    var bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    await context.Response.OutputStream.WriteAsync(bytes);
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    Console.Error.WriteLine(ex);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private JsonObject Answer(string path, HttpListenerRequest request, byte[] body, out int status)
        {
            status = 200;
            if (path == "status")
            {
                return new JsonObject { ["statusCode"] = "Success" };
            }

            if (path == "uploadConfigFile")
            {
                return UploadConfigFile(request, body);
            }

            if (request.HttpMethod == "GET" && Features.TryGetValue(path + request.Url.Query, out var features))
            {
                return new JsonObject
                {
                    ["statusCode"] = "Success",
                    ["featureAccess"] = new JsonArray(features.Select(feature => (JsonNode)new JsonObject
                    {
                        ["feature"] = feature.Feature,
                        ["readAccessLevel"] = feature.ReadAccessLevel,
                        ["writeAccessLevel"] = feature.WriteAccessLevel
                    }).ToArray())
                };
            }

            var json = body.Length > 0 ? JsonNode.Parse(body) as JsonObject : null;
            switch (path)
            {
                case "user/login":
                    return Login(json, out status);
                case "programmingDevice/register":
                    return RegisterDevice(json, out status);
                case "diagnostics":
                case "getData":
                case "connectionLog":
                case "connectionLogSession":
                case "connectionLogSessionAdd":
                case "connectionLogSessionEnd":
                    var user = FindUser(Text(json, "userEmail"), Text(json, "password"));
                    return user == null ? Legacy("INVALID_USER_OR_PASSWORD", "Invalid user or password") : LegacyCall(path, json);
                default:
                    status = 404;
                    return Legacy("NOT_FOUND", path);
            }
        }

        private JsonObject Login(JsonObject json, out int status)
        {
            status = 200;
            var user = FindUser(Text(json, "username"), Text(json, "password"));
            if (user == null)
            {
                status = 401;
                return new JsonObject { ["statusCode"] = "InvalidCredentials", ["message"] = "Invalid user or password" };
            }

            var now = DateTime.UtcNow;
            var lastLogin = (user.LastLogin ?? now).ToString("ddd MMM dd HH:mm:ss 'UTC' yyyy", CultureInfo.InvariantCulture);
            user.LastLogin = now;
            return new JsonObject
            {
                ["statusCode"] = "Success",
                ["id"] = user.Id,
                ["firstName"] = user.FirstName,
                ["lastName"] = user.LastName,
                ["lastLogin"] = lastLogin,
                ["access"] = new JsonArray(user.Access.Select(access => (JsonNode)new JsonObject
                {
                    ["domainCode"] = access.DomainCode,
                    ["domainName"] = access.DomainName,
                    ["accessLevel"] = access.AccessLevel,
                    ["accessLevelExpiration"] = access.AccessLevelExpiration,
                    ["revalidatePeriod"] = access.RevalidatePeriod
                }).ToArray()),
                ["programmingDevice"] = new JsonObject
                {
                    ["registeredDevices"] = new JsonArray(user.Devices.Values.Select(name => (JsonNode)new JsonObject { ["name"] = name }).ToArray())
                }
            };
        }

        private JsonObject RegisterDevice(JsonObject json, out int status)
        {
            status = 200;
            var user = FindUser(Text(json, "username"), Text(json, "password"));
            if (user == null)
            {
                status = 401;
                return new JsonObject { ["statusCode"] = "InvalidCredentials" };
            }

            var id = Text(json, "universallyUniqueIdentifier");
            var name = Text(json, "name");
            if (string.IsNullOrEmpty(id))
            {
                return new JsonObject { ["statusCode"] = "InvalidJson" };
            }

            if (user.Devices.Any(device => device.Key != id && device.Value == name))
            {
                return new JsonObject { ["statusCode"] = "DeviceNameAlreadyExists" };
            }

            user.Devices[id] = name;
            return new JsonObject { ["statusCode"] = "Success" };
        }

        private JsonObject LegacyCall(string path, JsonObject json)
        {
            switch (path)
            {
                case "diagnostics":
                    return Legacy("UPLOAD_DIAGNOSTIC_SUCCESS", null);
                case "getData":
                    var ids = (json["listOfUsers"] as JsonArray ?? new JsonArray()).Select(item => Text(item as JsonObject, "userId")).ToList();
                    var answer = Legacy("GET_USER_DATA_SUCCESS", null);
                    answer["listOfUsers"] = new JsonArray(Users.Where(user => ids.Contains(user.Id.ToString(CultureInfo.InvariantCulture)))
                        .Select(user => (JsonNode)new JsonObject
                        {
                            ["userId"] = user.Id.ToString(CultureInfo.InvariantCulture),
                            ["userEmailId"] = user.Username,
                            ["userName"] = (user.FirstName + " " + user.LastName).Trim(),
                            ["accessLevelName"] = user.Access.Count > 0 ? user.Access[0].AccessLevel.ToString(CultureInfo.InvariantCulture) : ""
                        }).ToArray());
                    return answer;
                case "connectionLog":
                    return Legacy("LOG_ADD_SUCCESS", null);
                case "connectionLogSession":
                    var sessionId = Guid.NewGuid().ToString();
                    Sessions[sessionId] = new ConnectionLogSession { Created = json };
                    var created = Legacy("LOG_ADD_SUCCESS", null);
                    created["sessionID"] = sessionId;
                    return created;
                default:
                    if (!Sessions.TryGetValue(Text(json, "sessionID") ?? "", out var session) || session.Termination != null)
                    {
                        return Legacy("LOG_ADD_FAILED", "No open session");
                    }

                    if (path == "connectionLogSessionAdd")
                    {
                        session.Entries++;
                    }
                    else
                    {
                        session.Termination = Text(json, "connectionTermination") ?? "";
                    }

                    return Legacy("LOG_ADD_SUCCESS", null);
            }
        }

        /// <summary>
        /// A multipart/form-data body with one file part; the credentials and the chair serial
        /// number come in headers.
        /// </summary>
        private JsonObject UploadConfigFile(HttpListenerRequest request, byte[] body)
        {
            var user = FindUser(request.Headers["userID"], request.Headers["password"]);
            if (user == null)
            {
                return Legacy("INVALID_USER_OR_PASSWORD", "Invalid user or password");
            }

            var boundary = request.ContentType?.Split("boundary=").Last();
            var text = Encoding.Latin1.GetString(body);
            var newLine = text.Contains("\r\n--" + boundary, StringComparison.Ordinal) ? "\r\n" : "\n";
            var start = text.IndexOf(newLine + newLine, StringComparison.Ordinal) + 2 * newLine.Length;
            var end = text.LastIndexOf(newLine + "--" + boundary + "--", StringComparison.Ordinal);
            if (string.IsNullOrEmpty(boundary) || start < 2 * newLine.Length || end < start)
            {
                return Legacy("INVALID_JSON_FORMAT", "Not a multipart body");
            }

            var headers = text.Substring(0, start);
            var nameStart = headers.IndexOf("filename=\"", StringComparison.Ordinal) + 10;
            ConfigurationFiles.Add(new ConfigurationFile
            {
                User = user.Username,
                ChairSerialNumber = request.Headers["chairSeriaNumber"],
                FileName = nameStart >= 10 ? headers.Substring(nameStart, headers.IndexOf('"', nameStart) - nameStart) : null,
                Content = body.Skip(start).Take(end - start).ToArray()
            });
            return Legacy("UPLOAD_CONFIG_SUCCESS", null);
        }

        private CloudUser FindUser(string username, string password)
        {
            return Users.FirstOrDefault(user => user.Username == username && user.Password == password && password != null);
        }

        private static JsonObject Legacy(string status, string message)
        {
            return new JsonObject { ["statusCode"] = status, ["message"] = message };
        }

        private static string Text(JsonObject json, string name)
        {
            return json?[name]?.GetValue<string>();
        }
    }
}
