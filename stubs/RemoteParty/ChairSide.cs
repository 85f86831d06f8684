// Stand-in for the remote party of a remote-access session: the chair-side end (a simulated X1)
// that a support session reaches through the RabbitMQ broker. It listens on the channel, decrypts
// each request, answers it from its Device, the simulated X1 of stubs/X1DeviceSim that the
// Bluetooth tests use, whose data its caller sets (Gobex values read and written by GUID, single
// and bulk, and monitors read; strings and byte arrays as the device's binaries, the seat, MIO and
// battery statistic blocks written into those the chair reads them from; files and directories;
// the programmer state, set by trigger), encrypts the reply, and chats both ways (messages and
// media files). It also sends the session's remaining time and keeps the special file names the
// client gives it. A request it cannot decrypt is answered with a wrongKey error.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Server;
using ProtoBuf;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using X1DeviceSim;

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
            DuplexPipe.Create(out _, out var deviceEnd);
            Device = new X1Device(deviceEnd);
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

        /// <summary>
        /// The chair-side user, set by the caller; the chair accepts an authentication only when one is set.
        /// </summary>
        public UserInfo User { get; set; }

        /// <summary>
        /// The simulated X1 whose values, binaries and files the chair answers from.
        /// </summary>
        public X1Device Device { get; }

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
                        writer.Write((int)(User == null ? AuthenticationResult.failed : AuthenticationResult.successful));
                        writer.Flush();
                        if (User != null)
                            Serializer.Serialize(output, User);
                        break;
                    case "ReadGobexStringsBulk":
                        while (reader.BaseStream.Position < request.Length)
                        {
                            var guid = reader.ReadUInt32();
                            writer.Write(guid);
                            var value = Device.GetBinary(guid);
                            writer.Write(value != null);
                            if (value != null)
                                writer.Write(Encoding.UTF8.GetString(value).TrimEnd('\0'));
                        }
                        break;
                    case "DoReadGobexValue":
                        if (Device.TryGetValue(reader.ReadUInt32(), out var single))
                            writer.Write(single);
                        break;
                    case "DoReadGobexBulkValuesAsync":
                        while (reader.BaseStream.Position < request.Length)
                        {
                            var guid = reader.ReadUInt32();
                            if (!Device.TryGetValue(guid, out var value))
                                continue;
                            writer.Write(guid);
                            writer.Write(sizeof(uint));
                            writer.Write(value);
                        }
                        break;
                    case "DoWriteGobexValue":
                    case "DoWriteGobexValueAsync":
                    case "DoWriteGobexBulkValuesAsync":
                        while (reader.BaseStream.Position < request.Length)
                        {
                            var guid = reader.ReadUInt32();
                            Device.SetValue(guid, reader.ReadUInt32());
                        }
                        writer.Write(true);
                        break;
                    case "DoWriteSeatConfigValueAsync":
                        Device.SetBinary((uint)Guids.GUID_CBELE_METADATA_DSC00F_RO, request);
                        writer.Write(true);
                        break;
                    case "DoWriteMioConfigAsync":
                        Device.SetBinary((uint)Guids.GUID_CBELE_METADATA_DSC010_RO, request);
                        writer.Write(true);
                        break;
                    case "DoResetBatteryStatisticConfigAsync":
                        Device.SetBinary((uint)Guids.GUID_CBELE_METADATA_DSC011_RO, request);
                        writer.Write(true);
                        break;
                    case "ReadByteArrayFromSystem":
                        var bytes = Device.GetBinary(reader.ReadUInt32());
                        if (bytes != null)
                            writer.Write(bytes);
                        break;
                    case "WriteByteArrayToSystem":
                        Device.SetBinary(reader.ReadUInt32(), reader.ReadBytes(request.Length - 4));
                        writer.Write(true);
                        break;
                    case "ReadFileAsync":
                        var wanted = Serializer.Deserialize<FileData>(new MemoryStream(request));
                        var file = Device.GetFile(wanted.fileName);
                        if (file != null)
                            Serializer.Serialize(output, new FileData { fileName = wanted.fileName, data = file, totalSize = file.Length });
                        break;
                    case "WriteFileAsync":
                        var written = Serializer.Deserialize<FileData>(new MemoryStream(request));
                        Device.AddFile(written.fileName, written.data);
                        writer.Write(true);
                        break;
                    case "GetMonitorValues":
                        var monitors = Serializer.Deserialize<MonitorDataBulk>(new MemoryStream(request));
                        foreach (var monitor in monitors.MonitorData)
                            monitor.Data = Device.TryGetValue(monitor.Guid, out var monitorValue) ? BitConverter.GetBytes(monitorValue) : null;
                        monitors.Ok = true;
                        Serializer.Serialize(output, monitors);
                        break;
                    case "IsFileExisting":
                        writer.Write(Device.Exists(Encoding.UTF8.GetString(request)));
                        break;
                    case "DeleteFileAsync":
                        writer.Write(Device.DeleteFile(Encoding.UTF8.GetString(request)));
                        break;
                    case "SetSystemProgrammerState":
                        writer.Write(Device.SetProgrammerTrigger(reader.ReadUInt32()));
                        break;
                    case "GetSystemProgrammerState":
                        Device.TryGetValue((uint)Guids.GUID_X1_PROGRAMMER_ACCESS_STATUS_RO, out var state);
                        writer.Write((int)state);
                        break;
                    case "IsDirectoryExisting":
                        writer.Write(Device.Exists(Encoding.UTF8.GetString(request)));
                        break;
                    case "MakeDirectory":
                        writer.Write(Device.MakeDirectory(Encoding.UTF8.GetString(request)));
                        break;
                    case "RemoveDirectory":
                        writer.Write(Device.RemoveDirectory(Encoding.UTF8.GetString(request)));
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
            Device.Dispose();
        }
    }
}

// MonitorData.cs, shared with the program, imports the program's data model namespace.
namespace Jalvetia.Econ.Core.DataModel
{
}
