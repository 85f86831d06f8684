/*
 * Runs encrypted request/response messaging over a RabbitMQ channel. OpenChannel must come first:
 * it creates the encryption from the shared secret, declares a reply queue named after the
 * channel, and starts a consumer on it. SendMessage registers a Message in a locked list,
 * publishes the encrypted payload with a new correlation id and blocks on the message's wait
 * handle. MessageReceived, which runs on the consumer's thread, matches replies by correlation id
 * and releases the waiter; progress replies extend the wait instead. Deliveries with no pending
 * request are dispatched by type to the chat, media, countdown, command and error events.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Server;
using Jalvetia.Econ.Core.ModelsAndServices.Comm.RemoteAccess;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using ch.jalvetia.econ.Resx;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Client
{
    public class MessageHandler
    {
        private ClientSettings clientSettings;
        // client/server
        private IConnection connection;
        /// <summary>
        /// Also serves as the lock around every publish, so publishes from different threads never
        /// overlap on the channel.
        /// </summary>
        private IModel channel;
        private string sendChannelName;
        private string replyChannelName;
        /// <summary>
        /// Pending requests awaiting a reply; guarded by lock(messageList) because both sending
        /// threads and the consumer thread use it.
        /// </summary>
        private List<Message> messageList;
        private Encryption encryption;

        /// <summary>
        /// Set when the server announces it is disconnecting or the user closes the channel; either
        /// flag stops further lost-connection events.
        /// </summary>
        private bool disconnectedByServer;
        private bool disconnectedByUser;

        public MessageHandler(ClientSettings clientSettings)
        {
            this.clientSettings = clientSettings;
            this.messageList = new List<Message>();
            // Used both as the body and as the Type of the retry pings in SendMessage.
            PingMessage = MessageTypes.PingTs;
        }

        public event EventHandler<string> CommunicationFatalError;

        public event EventHandler<string> ChatMessageReceived;

        public event EventHandler<string> Command;

        public event EventHandler<byte[]> MediaFileReceived;

        public event EventHandler<int> RemoteTimeoutCountdown;

        public string PingMessage { get; set; }

        public void OpenChannel(Uri uri, string channelName, string sharedSecret)
        {
            this.disconnectedByServer = false;
            this.disconnectedByUser = false;

            this.encryption = new Encryption(sharedSecret, channelName);

            ConnectionFactory factory = new ConnectionFactory();
            factory.Uri = uri;

            this.connection = factory.CreateConnection();
            this.channel = connection.CreateModel();

            this.sendChannelName = channelName;
            // The reply queue is named after the channel plus the reply suffix; the name the
            // broker returns is kept for ReplyTo.
            replyChannelName = this.channel.QueueDeclare(channelName + CommunicationSettings.ReplyChannelSuffix).QueueName;
            // Caps unacknowledged deliveries on this consumer at ClientQueueSize; the final false
            // applies the limit per consumer.
            this.channel.BasicQos(0, ClientSettings.ClientQueueSize, false);
            var consumer = new EventingBasicConsumer(this.channel);
            // With autoAck true, deliveries are acknowledged on receipt and MessageReceived never
            // acks.
            this.channel.BasicConsume(replyChannelName, true, consumer);
            consumer.Received += MessageReceived;
        }

        public void CloseChannel()
        {
            // Set before closing, so that sends failing afterwards do not raise the
            // lost-connection event.
            disconnectedByUser = true;
            if (this.channel != null)
                this.channel.Close();
            if (this.connection != null)
                this.connection.Close();
        }

        public bool SendMessage(byte[] messageBytes, EventHandler<int> progress = null, [CallerMemberName] string caller = null, int timeout = 0)
        {
            byte[] responseBytes = new byte[0];
            return SendMessage(messageBytes, out responseBytes, progress, caller, timeout);
        }

        public bool SendMessage(byte[] messageBytes, out byte[] responseBytes, EventHandler<int> progress = null, [CallerMemberName] string caller = null, int timeout = 0)
        {
            IBasicProperties basicProperties;
            return SendMessage(messageBytes, out responseBytes, out basicProperties, progress, caller, timeout);
        }

        /// <summary>
        /// The caller name, defaulting to the calling member, becomes the message Type, and it is
        /// also how ping calls are recognised below.
        /// </summary>
        public bool SendMessage(byte[] messageBytes, out byte[] responseBytes, out IBasicProperties basicProperties, EventHandler<int> progress = null, [CallerMemberName] string caller = null, int timeout = 0)
        {
            // A closed channel fails at once and raises the lost-connection event unless the user
            // closed it.
            if (this.channel.IsClosed)
            {
                responseBytes = new byte[0];
                basicProperties = null;

                if(!this.disconnectedByUser)
                    this.CommunicationFatalError?.Invoke(this, AppResources.Msg_Connection_Lost);
                return false;
            }
            string corrId;
            if (SendMessageAndReceiveResponse(messageBytes, out responseBytes, out basicProperties, out corrId, progress, caller, timeout))
            {
                return true;
            }
            else
            {
                bool pingOk = false;
                // A failed non-ping request is followed by up to 5 pings of 5000 ms each through
                // this same method. These pings do not retry themselves, so a timed-out request
                // can block for its own timeout plus up to 25000 ms.
                if (!caller.Equals(MessageTypes.Ping) && !caller.Equals(MessageTypes.PingTs))
                    for (int pingAttempt = 1; !pingOk && pingAttempt <= 5; pingAttempt++)
                    {
                        pingOk = SendMessage(Encoding.UTF8.GetBytes(PingMessage), out responseBytes, null, PingMessage, 5000);
                    }

                // The lost-connection event comes from ping calls only. A failed ping, whether
                // sent directly or as one of the retries above, raises it unless the server or the
                // user ended the session.
                if (!pingOk && !this.disconnectedByServer && caller.Equals(this.PingMessage) && !this.disconnectedByUser)
                {
                    this.CommunicationFatalError?.Invoke(this, AppResources.Msg_Connection_Lost);
                }
                // Clears whatever a retry ping wrote into responseBytes.
                responseBytes = new byte[0];
                return false;
            }
        }

        /// <summary>
        /// Publishes an empty, unencrypted message with no ReplyTo and does not wait; returns false
        /// only if the channel is already closed.
        /// </summary>
        public bool SendDisconnect([CallerMemberName] string caller = null)
        {
            string corrId = Guid.NewGuid().ToString();

            IBasicProperties props = this.channel.CreateBasicProperties();
            props.CorrelationId = corrId;
            props.Type = caller;

            lock (this.channel)
            {
                if (this.channel.IsClosed)
                    return false;
                this.channel.BasicPublish(string.Empty, this.sendChannelName, props, new byte[0]);
            }
            return true;
        }

        private bool SendMessageAndReceiveResponse(byte[] messageBytes, out byte[] responseBytes, out IBasicProperties basicProperties, out string corrId, EventHandler<int> progress, string caller, int timeout = 0)
        {
            IBasicProperties props;
            Message msg;

            corrId = Guid.NewGuid().ToString();

            props = this.channel.CreateBasicProperties();
            props.ReplyTo = replyChannelName;
            props.CorrelationId = corrId;
            props.Type = caller;

            // create msg
            msg = new Message { CorrelationId = corrId, WaitHandle = new ExtendedEventWaitHandle(false, EventResetMode.ManualReset), ProgressHandler = progress };
            msg.WaitHandle.Reset();

            // The message is registered before publishing so that even an immediate reply finds
            // its pending entry.
            lock (this.messageList)
            {
                this.messageList.Add(msg);
            }

            // send msg
            lock (this.channel)
            {
                try
                {
                    // Only the payload is encrypted; properties such as Type and CorrelationId go
                    // as plain text.
                    this.channel.BasicPublish(string.Empty, this.sendChannelName, props, this.encryption.EncryptBytes(messageBytes));
                }
                catch (Exception)
                {
                    responseBytes = new byte[0];
                    basicProperties = null;
                    return false;
                }
            }

            // waitHandle for response
            int thisTimeout = timeout > 0 ? timeout : clientSettings.ResponseTimeout;
            // A timeout of zero or less falls back to ResponseTimeout, and each progress message
            // can add one more period.
            bool ok = msg.WaitHandle.WaitOne(thisTimeout);

            lock (this.messageList)
            {
                // The entry is removed whether or not a reply came, so a late reply finds no match
                // and falls through to the type dispatch in MessageReceived.
                this.messageList.Remove(msg);
            }

            if (ok)
            {
                responseBytes = msg.ResponseData;
                basicProperties = msg.BasicProperties;
            }
            else
            {
                responseBytes = new byte[0];
                basicProperties = null;
            }
            return ok;
        }

        private void MessageReceived(object sender, BasicDeliverEventArgs ea)
        {
            // Deliveries arriving after the channel closed are dropped.
            if (this.channel.IsClosed)
                return;

            Message msg = GetMessage(ea.BasicProperties.CorrelationId);
            if (msg != null)
            {
                // A progress delivery carries an encrypted Int32. It is passed to the callback and
                // extends the sender's wait without releasing it.
                if (ea.BasicProperties.Type != null && ea.BasicProperties.Type.Equals(MessageTypes.Progress))
                {
                    int progressVal = BitConverter.ToInt32(this.encryption.DecryptBytes(ea.Body), 0);
                    if (msg.ProgressHandler != null)
                    {
                        msg.ProgressHandler(this, progressVal);
                    }
                    msg.WaitHandle.ExtendWaitPeriod();
                }
                else
                {
                    // Data and properties are stored before Set so the released sender reads them
                    // complete.
                    msg.ResponseData = this.encryption.DecryptBytes(ea.Body);
                    msg.BasicProperties = ea.BasicProperties;
                    msg.WaitHandle.Set();
                }
            }
            else
            {
                if (ea.BasicProperties.Type != null)
                {
                    if (ea.BasicProperties.Type.Equals(MessageTypes.Chat))
                    {
                        //ChatMessageReceived
                        if (this.ChatMessageReceived != null)
                        {
                            // Chat text is decrypted and then read as UTF-8.
                            this.ChatMessageReceived(this, Encoding.UTF8.GetString(this.encryption.DecryptBytes(ea.Body)));
                        }
                    }
                    else if (ea.BasicProperties.Type.Equals(MessageTypes.MediaFile))
                    {
                        this.MediaFileReceived?.Invoke(this, this.encryption.DecryptBytes(ea.Body));
                    }
                    else if (ea.BasicProperties.Type.Equals(MessageTypes.TimeoutCountdown))
                    {
                        // The seconds left until the remote party ends the session.
                        this.RemoteTimeoutCountdown?.Invoke(this, BitConverter.ToInt32(this.encryption.DecryptBytes(ea.Body), 0));
                    }
                    else if (ea.BasicProperties.Type.Equals(MessageTypes.CommandTrigger))
                    {
                        // Unlike the other types, the command body is read without decryption; it
                        // is handled on the thread pool so the consumer thread is not held up.
                        this.CommandTrigger(Encoding.UTF8.GetString(ea.Body));
                    }
                    else if (ea.BasicProperties.Type.Equals(MessageTypes.Error))
                    {
                        // Error bodies are plain UTF-8; only the text before the first ';' is
                        // parsed as a RemoteServerError, and Split always returns at least one
                        // part.
                        string error = Encoding.UTF8.GetString(ea.Body);
                        RemoteServerError remoteServerError = RemoteServerError.noError;
                        string[] parts = error.Split(';');
                        if (parts.Length >= 1)
                        {
                            Enum.TryParse<RemoteServerError>(parts[0], out remoteServerError);
                        }

                        // For wrongKey, every pending waiter is released with empty data, so its
                        // SendMessage returns true with an empty response; the channel is then
                        // closed as if by the user.
                        if (remoteServerError == RemoteServerError.wrongKey)
                        {
                            this.CommunicationFatalError?.Invoke(this, AppResources.Msg_WrongChannelOrKey);
                            lock (this.messageList)
                            {
                                foreach (Message message in messageList)
                                {
                                    message.ResponseData = new byte[0];
                                    message.WaitHandle.Set();
                                }
                            }
                            this.CloseChannel();
                        }
                        else if (remoteServerError == RemoteServerError.serverDisconnecting)
                        {
                            // Marks the session as ended by the server, so later failed pings
                            // raise no second error.
                            this.disconnectedByServer = true;
                            this.CommunicationFatalError?.Invoke(this, AppResources.Msg_Connection_ClosedByServer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fire-and-forget: the task is neither awaited nor observed, so an exception in a Command
        /// handler stays on that task.
        /// </summary>
        private void CommandTrigger(string trigger)
        {
            Task task = Task.Run(() =>
                {
                    this.OnCommand(trigger);
                });
        }
        /// <summary>
        /// Linear search under the list lock; returns null when no pending request has this id.
        /// </summary>
        private Message GetMessage(string correlationId)
        {
            lock (this.messageList)
            {
                foreach (Message msg in this.messageList)
                {
                    if (msg.CorrelationId.Equals(correlationId))
                    {
                        return msg;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Override point for command handling; the default raises Command on a thread-pool thread.
        /// </summary>
        protected virtual void OnCommand(string e)
        {
            this.Command?.Invoke(this, e);
        }
    }
}
