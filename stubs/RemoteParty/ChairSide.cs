// Stand-in for the remote party of a remote-access session: the chair-side end (a simulated X1)
// that a support session reaches through the RabbitMQ broker. It listens on the channel, decrypts
// each request, answers it from the value table and files its caller gives it (Gobex values read
// and written by GUID, single and bulk; seat, MIO and battery statistic blocks written into the
// byte arrays the chair reads them from), encrypts the reply, and chats both ways (messages and
// media files). It also sends the session's remaining time and keeps the special file names the
// client gives it. A request it cannot decrypt is answered with a wrongKey error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Server;
using ProtoBuf;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace RemoteParty
{
    public class ChairSide : IDisposable
    {
        public const int ProtocolVersion = 3;

        private readonly IConnection connection;
        private readonly IModel channel;
        private readonly Encryption encryption;
        private readonly string replyQueue;

        public ChairSide(Uri brokerUri, string channelName, string sharedSecret)
        {
            encryption = new Encryption(sharedSecret, channelName);
            replyQueue = channelName + CommunicationSettings.ReplyChannelSuffix;
            connection = new ConnectionFactory { Uri = brokerUri }.CreateConnection();
            channel = connection.CreateModel();
            channel.QueueDeclare(channelName, false, false, true, null);
            var consumer = new EventingBasicConsumer(channel);
            consumer.Received += Received;
            channel.BasicConsume(channelName, true, consumer);
        }

        public event EventHandler<string> ChatMessageReceived;

        public event EventHandler<FileData> MediaFileReceived;

        /// <summary>
        /// The language of the chair-side program (an ELanguage value), sent on connect.
        /// </summary>
        public uint Language { get; set; }

        public UserInfo User { get; set; } = new UserInfo { UserId = "0", AccessLevel = "Service", Name = "Chair" };

        /// <summary>
        /// Parameter values by GUID: strings and byte arrays.
        /// </summary>
        public Dictionary<uint, string> Strings { get; } = new Dictionary<uint, string>();

        public Dictionary<uint, byte[]> ByteArrays { get; } = new Dictionary<uint, byte[]>();

        public Dictionary<uint, byte[]> Monitors { get; } = new Dictionary<uint, byte[]>();

        /// <summary>
        /// Gobex parameter values by GUID, as the value's bytes.
        /// </summary>
        public Dictionary<uint, byte[]> Values { get; } = new Dictionary<uint, byte[]>();

        /// <summary>
        /// Files of the chair by path, the error history among them.
        /// </summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        public HashSet<string> Directories { get; } = new HashSet<string>();

        /// <summary>
        /// The programming state of the simulated X1.
        /// </summary>
        public int ProgrammerState { get; set; }

        /// <summary>
        /// The photo album directory and the infrared configuration file the client named.
        /// </summary>
        public string PhotoAlbumDirectory { get; private set; }

        public string InfraredConfigurationFile { get; private set; }

        public void SendChatMessage(string message)
        {
            Publish(replyQueue, MessageTypes.Chat, null, encryption.EncryptBytes(Encoding.UTF8.GetBytes(message)));
        }

        public void SendMediaFile(FileData file)
        {
            var stream = new MemoryStream();
            Serializer.Serialize(stream, file);
            Publish(replyQueue, MessageTypes.MediaFile, null, encryption.EncryptBytes(stream.ToArray()));
        }

        public void SendTimeoutCountdown(int seconds)
        {
            Publish(replyQueue, MessageTypes.TimeoutCountdown, null, encryption.EncryptBytes(BitConverter.GetBytes(seconds)));
        }

        private void Received(object sender, BasicDeliverEventArgs ea)
        {
            var props = ea.BasicProperties;
            if (props.ReplyTo == null)
                return; // the client's disconnect notice
            byte[] request;
            try
            {
                request = encryption.DecryptBytes(ea.Body);
            }
            catch (CryptographicException)
            {
                Publish(props.ReplyTo, MessageTypes.Error, null, Encoding.UTF8.GetBytes(RemoteServerError.wrongKey.ToString()));
                return;
            }
            Publish(props.ReplyTo, props.Type, props.CorrelationId, encryption.EncryptBytes(Answer(props.Type, request)));
        }

        private byte[] Answer(string type, byte[] request)
        {
            var output = new MemoryStream();
            var writer = new BinaryWriter(output);
            var reader = new BinaryReader(new MemoryStream(request));
            lock (this)
            {
                switch (type)
                {
                    case "Connect":
                        Serializer.Serialize(output, new RemoteSettings { ProtocolVersion = ProtocolVersion, Language = Language });
                        break;
                    case "Authenticate":
                        writer.Write((int)AuthenticationResult.successful);
                        writer.Flush();
                        Serializer.Serialize(output, User);
                        break;
                    case "ReadGobexStringsBulk":
                        while (reader.BaseStream.Position < request.Length)
                        {
                            var guid = reader.ReadUInt32();
                            writer.Write(guid);
                            writer.Write(Strings.TryGetValue(guid, out var value));
                            if (value != null)
                                writer.Write(value);
                        }
                        break;
                    case "DoReadGobexValue":
                        if (Values.TryGetValue(reader.ReadUInt32(), out var single))
                            writer.Write(single);
                        break;
                    case "DoReadGobexBulkValuesAsync":
                        while (reader.BaseStream.Position < request.Length)
                        {
                            var guid = reader.ReadUInt32();
                            if (!Values.TryGetValue(guid, out var value))
                                continue;
                            writer.Write(guid);
                            writer.Write(value.Length);
                            writer.Write(value);
                        }
                        break;
                    case "DoWriteGobexValue":
                    case "DoWriteGobexValueAsync":
                    case "DoWriteGobexBulkValuesAsync":
                        while (reader.BaseStream.Position < request.Length)
                        {
                            var guid = reader.ReadUInt32();
                            Values[guid] = reader.ReadBytes(4);
                        }
                        writer.Write(true);
                        break;
                    case "DoWriteSeatConfigValueAsync":
                        ByteArrays[(uint)Guids.GUID_CBELE_METADATA_DSC00F_RO] = request;
                        writer.Write(true);
                        break;
                    case "DoWriteMioConfigAsync":
                        ByteArrays[(uint)Guids.GUID_CBELE_METADATA_DSC010_RO] = request;
                        writer.Write(true);
                        break;
                    case "DoResetBatteryStatisticConfigAsync":
                        ByteArrays[(uint)Guids.GUID_CBELE_METADATA_DSC011_RO] = request;
                        writer.Write(true);
                        break;
                    case "ReadByteArrayFromSystem":
                        if (ByteArrays.TryGetValue(reader.ReadUInt32(), out var bytes))
                            writer.Write(bytes);
                        break;
                    case "WriteByteArrayToSystem":
                        ByteArrays[reader.ReadUInt32()] = reader.ReadBytes(request.Length - 4);
                        writer.Write(true);
                        break;
                    case "ReadFileAsync":
                        var wanted = Serializer.Deserialize<FileData>(new MemoryStream(request));
                        if (Files.TryGetValue(wanted.fileName, out var file))
                            Serializer.Serialize(output, new FileData { fileName = wanted.fileName, data = file, totalSize = file.Length });
                        break;
                    case "WriteFileAsync":
                        var written = Serializer.Deserialize<FileData>(new MemoryStream(request));
                        Files[written.fileName] = written.data;
                        writer.Write(true);
                        break;
                    case "GetMonitorValues":
                        var monitors = Serializer.Deserialize<MonitorDataBulk>(new MemoryStream(request));
                        foreach (var monitor in monitors.MonitorData)
                            monitor.Data = Monitors.TryGetValue(monitor.Guid, out var monitorValue) ? monitorValue : null;
                        monitors.Ok = true;
                        Serializer.Serialize(output, monitors);
                        break;
                    case "IsFileExisting":
                        writer.Write(Files.ContainsKey(Encoding.UTF8.GetString(request)));
                        break;
                    case "DeleteFileAsync":
                        writer.Write(Files.Remove(Encoding.UTF8.GetString(request)));
                        break;
                    case "SetSystemProgrammerState":
                        ProgrammerState = reader.ReadInt32();
                        writer.Write(true);
                        break;
                    case "GetSystemProgrammerState":
                        writer.Write(ProgrammerState);
                        break;
                    case "IsDirectoryExisting":
                        writer.Write(Directories.Contains(Encoding.UTF8.GetString(request)));
                        break;
                    case "MakeDirectory":
                        writer.Write(Directories.Add(Encoding.UTF8.GetString(request)));
                        break;
                    case "RemoveDirectory":
                        writer.Write(Directories.Remove(Encoding.UTF8.GetString(request)));
                        break;
                    case "SendMediaFile":
                        MediaFileReceived?.Invoke(this, Serializer.Deserialize<FileData>(new MemoryStream(request)));
                        break;
                    case "SetSpecialFileNames":
                        PhotoAlbumDirectory = reader.ReadString();
                        InfraredConfigurationFile = reader.ReadString();
                        break;
                    case "SendChatMessage":
                        ChatMessageReceived?.Invoke(this, Encoding.UTF8.GetString(request));
                        break;
                    case "Ping":
                    case "PingTs":
                        writer.Write(request);
                        break;
                    default:
                        // notices (meta files loading, loaded) get an empty reply
                        break;
                }
            }
            writer.Flush();
            return output.ToArray();
        }

        private void Publish(string queue, string type, string correlationId, byte[] body)
        {
            lock (channel)
            {
                var props = channel.CreateBasicProperties();
                props.Type = type;
                if (correlationId != null)
                    props.CorrelationId = correlationId;
                channel.BasicPublish(string.Empty, queue, props, body);
            }
        }

        public void Dispose()
        {
            channel.Close();
            connection.Close();
        }
    }
}

// MonitorData.cs, shared with the program, imports the program's data model namespace.
namespace Jalvetia.Econ.Core.DataModel
{
}
