namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using galvitix.econ.Core.Utilities;
    using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;

    /// <summary>
    /// Frames protobuf payloads for the Bluetooth link and collects the frames received.
    /// A frame is a 28-byte <see cref="BthV0Header"/> followed by PayloadLen bytes of a serialized
    /// <see cref="X1Payload"/>. The header holds seven little-endian uint32 values in this order:
    /// Magic (0x30425831, "1XB0"), CryptoIdentifier (0: plain), PacketSeqNo, PacketType
    /// (1: protobuf payload), PayloadLen, CrcOfPayload (CRC-32 of the payload bytes) and
    /// CrcOfHeader (CRC-32 of the 24 header bytes before it). On a wrong magic or CRC the reader
    /// drops one byte and looks for the next magic.
    /// </summary>
    public class BluetoothPacking
    {
        public const uint Magic = 0x30425831;

        public const uint PacketTypeProtobuf = 1;

        public const int HeaderSize = 28;

        private const int MaxPayloadLen = 64 * 1024;

        private readonly List<byte> _rxBuffer = new List<byte>();

        private readonly byte[] _readBuffer = new byte[4096];

        private volatile bool _cancelRead;

        public Queue<BthProtobufCmdV0> RxItems { get; } = new Queue<BthProtobufCmdV0>();

        /// <summary>
        /// Builds one frame of the payload with the given sequence number and crypto identifier.
        /// </summary>
        public static byte[] Serialize(X1Payload payload, uint sequenceNumber, uint cryptoIdentifier)
        {
            byte[] body;
            using (var ms = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(ms, payload);
                body = ms.ToArray();
            }

            var frame = new byte[HeaderSize + body.Length];
            var header = new BthV0Header
            {
                Magic = Magic,
                CryptoIdentifier = cryptoIdentifier,
                PacketSeqNo = sequenceNumber,
                PacketType = PacketTypeProtobuf,
                PayloadLen = (uint)body.Length,
                CrcOfPayload = Crc32.Compute(body)
            };
            uint[] fields = { header.Magic, header.CryptoIdentifier, header.PacketSeqNo, header.PacketType, header.PayloadLen, header.CrcOfPayload };
            for (int i = 0; i < fields.Length; i++)
            {
                Array.Copy(BitConverter.GetBytes(fields[i]), 0, frame, i * 4, 4);
            }

            var headerPart = new byte[HeaderSize - 4];
            Array.Copy(frame, headerPart, headerPart.Length);
            Array.Copy(BitConverter.GetBytes(Crc32.Compute(headerPart)), 0, frame, HeaderSize - 4, 4);
            Array.Copy(body, 0, frame, HeaderSize, body.Length);
            return frame;
        }

        /// <summary>
        /// Reads what the stream gives in one read, and queues every complete frame in
        /// <see cref="RxItems"/>. Returns the number of bytes read (0 when nothing came or the read
        /// was cancelled).
        /// </summary>
        public int ReadFromStream(Stream stream)
        {
            if (_cancelRead)
            {
                return 0;
            }

            int count = stream.Read(_readBuffer, 0, _readBuffer.Length);
            for (int i = 0; i < count; i++)
            {
                _rxBuffer.Add(_readBuffer[i]);
            }

            while (TryTakeFrame())
            {
            }

            return count;
        }

        public void CancelReadFromStream()
        {
            _cancelRead = true;
        }

        public void Dispose(bool disposing)
        {
            _cancelRead = true;
            if (disposing)
            {
                _rxBuffer.Clear();
                RxItems.Clear();
            }
        }

        private bool TryTakeFrame()
        {
            while (_rxBuffer.Count >= HeaderSize)
            {
                var head = _rxBuffer.GetRange(0, HeaderSize).ToArray();
                var header = new BthV0Header
                {
                    Magic = BitConverter.ToUInt32(head, 0),
                    CryptoIdentifier = BitConverter.ToUInt32(head, 4),
                    PacketSeqNo = BitConverter.ToUInt32(head, 8),
                    PacketType = BitConverter.ToUInt32(head, 12),
                    PayloadLen = BitConverter.ToUInt32(head, 16),
                    CrcOfPayload = BitConverter.ToUInt32(head, 20),
                    CrcOfHeader = BitConverter.ToUInt32(head, 24)
                };
                var headerPart = new byte[HeaderSize - 4];
                Array.Copy(head, headerPart, headerPart.Length);
                if (header.Magic != Magic || header.CrcOfHeader != Crc32.Compute(headerPart) || header.PayloadLen > MaxPayloadLen)
                {
                    _rxBuffer.RemoveAt(0);
                    continue;
                }

                if (_rxBuffer.Count < HeaderSize + header.PayloadLen)
                {
                    return false;
                }

                var body = _rxBuffer.GetRange(HeaderSize, (int)header.PayloadLen).ToArray();
                if (Crc32.Compute(body) != header.CrcOfPayload)
                {
                    _rxBuffer.RemoveAt(0);
                    continue;
                }

                _rxBuffer.RemoveRange(0, HeaderSize + body.Length);
                if (header.PacketType == PacketTypeProtobuf)
                {
                    RxItems.Enqueue(new BthProtobufCmdV0
                    {
                        Header = header,
                        Payload = body,
                        PbCmd = ProtoBuf.Serializer.Deserialize<X1Payload>(new MemoryStream(body))
                    });
                }

                return true;
            }

            return false;
        }
    }
}
