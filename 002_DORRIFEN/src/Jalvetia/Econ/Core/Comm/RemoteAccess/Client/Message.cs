/*
 * Holds one pending request: its correlation id, the handle its sender blocks on, an optional
 * progress callback, and the decrypted reply together with its properties.
 */
using RabbitMQ.Client;
using System;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Client
{
    public class Message
    {
        public string CorrelationId { get; set; }

        public ExtendedEventWaitHandle WaitHandle { get; set; }

        public EventHandler<int> ProgressHandler { get; set; }

        public byte[] ResponseData { get; set; }

        public IBasicProperties BasicProperties { get; set; }
    }
}
