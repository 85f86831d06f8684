using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.MetaExport;
using ProtoBuf;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Client
{
    /// <summary>
    /// Client end of a remote-access session: each request is sent through the MessageHandler
    /// with the method's name as message type, and the remote party answers it.
    /// </summary>
    public class RemoteClient : IDisposable
    {
        private readonly ClientSettings clientSettings;
        private readonly MessageHandler messageHandler;
        private readonly Dictionary<string, byte[]> fileCache = new Dictionary<string, byte[]>();
        private volatile bool paramReadCancelled;
        private readonly object qualityLock = new object();
        private System.Threading.Timer qualityTimer;

        public RemoteClient(ClientSettings clientSettings)
        {
            this.clientSettings = clientSettings;
            messageHandler = new MessageHandler(clientSettings);
            messageHandler.ChatMessageReceived += (sender, e) => ChatMessageReceived?.Invoke(this, e);
            messageHandler.Command += (sender, e) => Command?.Invoke(this, e);
            messageHandler.MediaFileReceived += (sender, e) => MediaFileReceived?.Invoke(this, Serializer.Deserialize<FileData>(new MemoryStream(e)));
            messageHandler.RemoteTimeoutCountdown += (sender, e) => RemoteTimeoutCountdown?.Invoke(this, e);
            messageHandler.CommunicationFatalError += (sender, e) =>
            {
                CommunicationFatalError?.Invoke(this, e);
                Disconnected?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler<string> ChatMessageReceived;

        public event EventHandler<string> Command;

        public event EventHandler<string> CommunicationFatalError;

        public event EventHandler Disconnected;

        /// <summary>
        /// A file the remote party sends in the chat.
        /// </summary>
        public event EventHandler<FileData> MediaFileReceived;

        /// <summary>
        /// The seconds left until the remote party ends the session, as it sends them.
        /// </summary>
        public event EventHandler<int> RemoteTimeoutCountdown;

        /// <summary>
        /// The link graded again while the session is open (see ConnectAsync).
        /// </summary>
        public event EventHandler<ConnectionQualityEventArgs> UpdateConnectionQuality;

        /// <summary>
        /// Id of the connection log session on the cloud, null when none was created.
        /// </summary>
        public string SessionId { get; set; }

        public int ServerProtocolVersion { get; private set; }

        /// <summary>
        /// The language of the remote party's program, as it sent it on connect.
        /// </summary>
        public Jalvetia.Drarodex.Output.ELanguage EconRLanguage { get; private set; }

        public void OpenChannel(Uri uri, string channelName, string sharedSecret)
        {
            messageHandler.OpenChannel(uri, channelName, sharedSecret);
        }

        /// <summary>
        /// Exchanges the protocol versions; an empty reply means the remote party could not
        /// decrypt the request.
        /// </summary>
        public Task<ConnectError> ConnectAsync()
        {
            return Task.Run(() =>
            {
                if (!messageHandler.SendMessage(Serialize(new RemoteSettings { ProtocolVersion = clientSettings.ProtocolVersion }), out var response, null, "Connect"))
                    return ConnectError.ConnectFailed;
                if (response.Length == 0)
                    return ConnectError.WrongChannelOrKey;
                var remoteSettings = Serializer.Deserialize<RemoteSettings>(new MemoryStream(response));
                ServerProtocolVersion = remoteSettings.ProtocolVersion;
                EconRLanguage = (Jalvetia.Drarodex.Output.ELanguage)remoteSettings.Language;
                StartQualityChecks();
                return ConnectError.Ok;
            });
        }

        public AuthenticationResult Authenticate(UserInfo localUserInfo, out UserInfo remoteUserInfo)
        {
            remoteUserInfo = null;
            if (!messageHandler.SendMessage(Serialize(localUserInfo), out var response, null, nameof(Authenticate), clientSettings.AuthenticationResponseTimeout) || response.Length < 4)
                return AuthenticationResult.failed;
            remoteUserInfo = Serializer.Deserialize<UserInfo>(new MemoryStream(response, 4, response.Length - 4));
            return (AuthenticationResult)BitConverter.ToInt32(response, 0);
        }

        /// <summary>
        /// A GUID the remote party has no value for is returned with a null value.
        /// </summary>
        public Dictionary<uint, string> ReadGobexStringsBulk(List<uint> guids)
        {
            var request = new MemoryStream();
            var writer = new BinaryWriter(request);
            foreach (var guid in guids)
                writer.Write(guid);
            if (!messageHandler.SendMessage(request.ToArray(), out var response, null, nameof(ReadGobexStringsBulk), clientSettings.StringBulkResponseTimeout))
                throw new TimeoutException("No response to " + nameof(ReadGobexStringsBulk));
            var result = new Dictionary<uint, string>();
            var reader = new BinaryReader(new MemoryStream(response));
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                var guid = reader.ReadUInt32();
                result[guid] = reader.ReadBoolean() ? reader.ReadString() : null;
            }
            return result;
        }

        public string ReadGobexString(uint guid)
        {
            return ReadGobexStringsBulk(new List<uint> { guid })[guid];
        }

        public byte[] ReadByteArrayFromSystem(uint guid)
        {
            if (!messageHandler.SendMessage(BitConverter.GetBytes(guid), out var response, null, nameof(ReadByteArrayFromSystem), clientSettings.ByteArrayResponseTimeout) || response.Length == 0)
                return null;
            return response;
        }

        public Task<bool> WriteByteArrayToSystem(uint guid, byte[] data)
        {
            return Task.Run(() =>
            {
                var request = new byte[4 + data.Length];
                BitConverter.GetBytes(guid).CopyTo(request, 0);
                data.CopyTo(request, 4);
                return messageHandler.SendMessage(request, out var response, null, nameof(WriteByteArrayToSystem), clientSettings.ByteArrayResponseTimeout)
                       && response.Length == 1 && response[0] == 1;
            });
        }

        /// <summary>
        /// Sends the GUID; the remote party answers the value's bytes, which are set into param.
        /// No answer, or a read cancelled meanwhile, leaves its value as it was.
        /// </summary>
        public BaseParameter DoReadGobexValue(BaseParameter param, int timeout)
        {
            paramReadCancelled = false;
            if (messageHandler.SendMessage(BitConverter.GetBytes(param.Guid), out var response, null, nameof(DoReadGobexValue), timeout)
                && response.Length > 0 && !paramReadCancelled)
                ModelRoot.SetGobexValue(param, response);
            return param;
        }

        public void CancelLastParamread()
        {
            paramReadCancelled = true;
        }

        /// <summary>
        /// Sends the GUIDs; the remote party answers each GUID it has a value for with the value's
        /// length and bytes.
        /// </summary>
        private Dictionary<uint, byte[]> ReadGobexBulkValues(List<uint> guids, ProgressChangedEventHandler progress)
        {
            var request = new MemoryStream();
            var writer = new BinaryWriter(request);
            foreach (var guid in guids)
                writer.Write(guid);
            var result = new Dictionary<uint, byte[]>();
            EventHandler<int> onProgress = progress == null ? null : (sender, percent) => progress(this, new ProgressChangedEventArgs(percent, null));
            if (!messageHandler.SendMessage(request.ToArray(), out var response, onProgress, nameof(DoReadGobexBulkValuesAsync), clientSettings.ParamBulkResponseTimeout))
                return result;
            var reader = new BinaryReader(new MemoryStream(response));
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                var guid = reader.ReadUInt32();
                result[guid] = reader.ReadBytes(reader.ReadInt32());
            }
            return result;
        }

        public Task DoReadGobexBulkValuesAsync(List<BaseParameter> parameters, ProgressChangedEventHandler progress, EventHandler<Dictionary<uint, byte[]>> completed)
        {
            var guids = parameters.ConvertAll(parameter => parameter.Guid);
            return Task.Run(() => completed?.Invoke(this, ReadGobexBulkValues(guids, progress)));
        }

        /// <summary>
        /// Reads every parameter of the data model in one bulk request and sets the values read.
        /// </summary>
        public void DoLoadAllGobexValues(ModelRoot dataModel, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
        {
            var values = ReadGobexBulkValues(dataModel.GetAllparamGuids(), progress);
            foreach (var value in values)
                dataModel.SetSimpleValueForGuid(value.Value, value.Key);
            completed?.Invoke(this, new RunWorkerCompletedEventArgs(values.Count > 0, null, false));
        }

        /// <summary>
        /// Sends GUID and pending write value (32 bits) of each parameter; the remote party
        /// answers one byte, 1 for success.
        /// </summary>
        private bool WriteGobexValues(List<BaseParameter> parameters, ProgressChangedEventHandler progress, string command)
        {
            var request = new MemoryStream();
            var writer = new BinaryWriter(request);
            foreach (var parameter in parameters)
            {
                writer.Write(parameter.Guid);
                writer.Write(parameter.PendingWriteValueAsUInt());
            }
            EventHandler<int> onProgress = progress == null ? null : (sender, percent) => progress(this, new ProgressChangedEventArgs(percent, null));
            return messageHandler.SendMessage(request.ToArray(), out var response, onProgress, command, clientSettings.ParamBulkResponseTimeout)
                   && response.Length == 1 && response[0] == 1;
        }

        public Task DoWriteGobexBulkValuesAsync(List<BaseParameter> parameters, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
        {
            return Task.Run(() =>
            {
                var ok = WriteGobexValues(parameters, progress, nameof(DoWriteGobexBulkValuesAsync));
                completed?.Invoke(this, new RunWorkerCompletedEventArgs(ok, null, false));
            });
        }

        /// <summary>
        /// The completion handler gets true for a failed write.
        /// </summary>
        public void DoWriteGobexValue(BaseParameter param, EventHandler<bool> completed)
        {
            Task.Run(() => completed?.Invoke(this, !WriteGobexValues(new List<BaseParameter> { param }, null, nameof(DoWriteGobexValue))));
        }

        public Task<bool> DoWriteGobexValueAsync(BaseParameter param)
        {
            return Task.Run(() => WriteGobexValues(new List<BaseParameter> { param }, null, nameof(DoWriteGobexValueAsync)));
        }

        public Task<SystemWritingResponse> DoWriteMioConfigAsync(belviVel.MappedIoConfig mappedIoList)
        {
            MioMappingExporter.SerializeMioMapping(mappedIoList, out var stream);
            return WriteConfigAsync(stream.ToArray(), nameof(DoWriteMioConfigAsync));
        }

        public Task<SystemWritingResponse> DoWriteSeatConfigValueAsync(prineNia.SeatConfig seatConfig)
        {
            SeatExporter.SerializeSeatConfig(seatConfig, out var stream);
            return WriteConfigAsync(stream.ToArray(), nameof(DoWriteSeatConfigValueAsync));
        }

        public Task<SystemWritingResponse> DoResetBatteryStatisticConfigAsync(jalvetia_ex1_bbc_battery_statistic.BatteryStatisticData batteryStatisticData)
        {
            BatteryStatisticDataExporter.SerializeBatteryStatisticData(batteryStatisticData, out var stream);
            return WriteConfigAsync(stream.ToArray(), nameof(DoResetBatteryStatisticConfigAsync));
        }

        /// <summary>
        /// Sends a serialized configuration; the remote party answers one byte, 1 for success.
        /// </summary>
        private Task<SystemWritingResponse> WriteConfigAsync(byte[] data, string command)
        {
            return Task.Run(() => messageHandler.SendMessage(data, out var response, null, command, clientSettings.ByteArrayResponseTimeout)
                                  && response.Length == 1 && response[0] == 1
                ? SystemWritingResponse.SUCCESS
                : SystemWritingResponse.FAILURE);
        }

        /// <summary>
        /// With useCaching a file read before is taken from the cache until ClearFileCache.
        /// </summary>
        public Task<byte[]> ReadFileAsync(string path, EventHandler<int> progress, bool useCaching)
        {
            return Task.Run(() =>
            {
                lock (fileCache)
                {
                    if (useCaching && fileCache.TryGetValue(path, out var cached))
                        return cached;
                }
                if (!messageHandler.SendMessage(Serialize(new FileData { fileName = path, useCaching = useCaching }), out var response, progress, nameof(ReadFileAsync), clientSettings.FileResponseTimeout) || response.Length == 0)
                    return null;
                var data = Serializer.Deserialize<FileData>(new MemoryStream(response)).data;
                lock (fileCache)
                {
                    fileCache[path] = data;
                }
                return data;
            });
        }

        public Task<bool> WriteFileAsync(string path, byte[] data, EventHandler<int> progress)
        {
            return Task.Run(() =>
            {
                lock (fileCache)
                {
                    fileCache.Remove(path);
                }
                return messageHandler.SendMessage(Serialize(new FileData { fileName = path, data = data, totalSize = data.Length }), out var response, progress, nameof(WriteFileAsync), clientSettings.FileResponseTimeout)
                       && response.Length == 1 && response[0] == 1;
            });
        }

        public Task<bool> DeleteFileAsync(string path)
        {
            lock (fileCache)
            {
                fileCache.Remove(path);
            }
            return FileCommandAsync(path, nameof(DeleteFileAsync));
        }

        public Task<bool> IsFileExisting(string path)
        {
            return FileCommandAsync(path, nameof(IsFileExisting));
        }

        public Task<bool> IsDirectoryExisting(string path)
        {
            return FileCommandAsync(path, nameof(IsDirectoryExisting));
        }

        public Task<bool> MakeDirectory(string path)
        {
            return FileCommandAsync(path, nameof(MakeDirectory));
        }

        public Task<bool> RemoveDirectory(string path)
        {
            return FileCommandAsync(path, nameof(RemoveDirectory));
        }

        /// <summary>
        /// Sends a path; the remote party answers one byte, 1 for success.
        /// </summary>
        private Task<bool> FileCommandAsync(string path, string command)
        {
            return Task.Run(() => messageHandler.SendMessage(Encoding.UTF8.GetBytes(path), out var response, null, command, clientSettings.FileResponseTimeout)
                                  && response.Length == 1 && response[0] == 1);
        }

        public void ClearFileCache()
        {
            lock (fileCache)
            {
                fileCache.Clear();
            }
        }

        /// <summary>
        /// Fills each monitor's value buffer with the value the remote party reads.
        /// </summary>
        public Task<bool> GetMonitorValues(List<KeyValueObject> monitors)
        {
            return Task.Run(() =>
            {
                var request = new MonitorDataBulk();
                foreach (var monitor in monitors)
                    request.MonitorData.Add(new MonitorData { Guid = monitor.Key, DataSize = monitor.Value.Length });
                if (!messageHandler.SendMessage(Serialize(request), out var response, null, nameof(GetMonitorValues), clientSettings.ByteArrayBulkResponseTimeout) || response.Length == 0)
                    return false;
                var reply = Serializer.Deserialize<MonitorDataBulk>(new MemoryStream(response));
                foreach (var data in reply.MonitorData)
                {
                    var monitor = monitors.Find(m => m.Key == data.Guid);
                    if (monitor != null && data.Data != null)
                        Array.Copy(data.Data, monitor.Value, Math.Min(data.Data.Length, monitor.Value.Length));
                }
                return reply.Ok;
            });
        }

        public bool GetMonitorValue(uint monitorGuid, byte[] value)
        {
            return GetMonitorValues(new List<KeyValueObject> { new KeyValueObject { Key = monitorGuid, Value = value } }).Result;
        }

        public bool SetSystemProgrammerState(uint state)
        {
            return messageHandler.SendMessage(BitConverter.GetBytes(state), out var response, null, nameof(SetSystemProgrammerState), clientSettings.GetProgStateResponseTimeout)
                   && response.Length == 1 && response[0] == 1;
        }

        /// <summary>
        /// Returns 0 when the remote party does not answer.
        /// </summary>
        public int GetSystemProgrammerState()
        {
            if (!messageHandler.SendMessage(new byte[0], out var response, null, nameof(GetSystemProgrammerState), clientSettings.GetProgStateResponseTimeout) || response.Length < 4)
                return 0;
            return BitConverter.ToInt32(response, 0);
        }

        /// <summary>
        /// Times a ping round trip and grades it by the ClientSettings thresholds.
        /// </summary>
        public ConnectionQualityEventArgs CheckConnectionQuality()
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            var ok = messageHandler.SendMessage(Encoding.UTF8.GetBytes(messageHandler.PingMessage), out var response, null, messageHandler.PingMessage, clientSettings.PingResponseTimeout);
            var ping = (int)watch.ElapsedMilliseconds;
            var quality = !ok ? ConnectionQuality.Bad
                : ping < ClientSettings.PingOk ? ConnectionQuality.Good
                : ping < ClientSettings.PingSlow ? ConnectionQuality.Slow
                : ping < ClientSettings.PingVerySlow ? ConnectionQuality.VerySlow
                : ConnectionQuality.Bad;
            return new ConnectionQualityEventArgs { Ping = ping, Quality = quality };
        }

        /// <summary>
        /// Once connected, the link is graded every PingResponseTimeout, so that one check is
        /// answered or timed out before the next begins; the checks end with the channel.
        /// </summary>
        private void StartQualityChecks()
        {
            qualityTimer = new System.Threading.Timer(state =>
            {
                UpdateConnectionQuality?.Invoke(this, CheckConnectionQuality());
                lock (qualityLock)
                {
                    qualityTimer?.Change(clientSettings.PingResponseTimeout, System.Threading.Timeout.Infinite);
                }
            }, null, clientSettings.PingResponseTimeout, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Names the photo album's directory and the infrared configuration file for the remote
        /// party, which tells changes to them apart from other file changes.
        /// </summary>
        public void SetSpecialFileNames(string photoAlbumDirectory, string infraredConfigurationFile)
        {
            var request = new MemoryStream();
            var writer = new BinaryWriter(request);
            writer.Write(photoAlbumDirectory);
            writer.Write(infraredConfigurationFile);
            messageHandler.SendMessage(request.ToArray(), null, nameof(SetSpecialFileNames));
        }

        public void SendChatMessage(string message)
        {
            messageHandler.SendMessage(Encoding.UTF8.GetBytes(message), null, nameof(SendChatMessage));
        }

        /// <summary>
        /// Files in the chat need protocol version 3 on the remote side, like the meta file
        /// notices.
        /// </summary>
        public bool IsMediaFileSupported()
        {
            return ServerProtocolVersion > 2;
        }

        public void SendMediaFile(string fileName, byte[] data, EventHandler<int> progress)
        {
            messageHandler.SendMessage(Serialize(new FileData { fileName = fileName, data = data, totalSize = data.Length }), progress, nameof(SendMediaFile), clientSettings.FileResponseTimeout);
        }

        public void SendLoadMetaFilesMessage()
        {
            messageHandler.SendMessage(new byte[0], null, nameof(SendLoadMetaFilesMessage));
        }

        public void SendMetaFilesLoadedMessage()
        {
            messageHandler.SendMessage(new byte[0], null, nameof(SendMetaFilesLoadedMessage));
        }

        private static byte[] Serialize<T>(T message)
        {
            var stream = new MemoryStream();
            Serializer.Serialize(stream, message);
            return stream.ToArray();
        }

        /// <summary>
        /// Tells the remote party the session ends, then closes the channel.
        /// </summary>
        public void CloseChannel()
        {
            lock (qualityLock)
            {
                qualityTimer?.Dispose();
                qualityTimer = null;
            }
            try
            {
                messageHandler.SendDisconnect();
                messageHandler.CloseChannel();
            }
            catch (Exception)
            {
                // never opened, or closed already after an error from the remote party
            }
        }

        public void Dispose()
        {
            CloseChannel();
        }
    }
}
