using System;
using System.IO;
using Jalvetia.Econ.Core.DataModel;
using X1FlashWriterLib.Core;

namespace GalviTix.CanOpen
{
    /// <summary>
    /// Client of the Gobex SDO index of the logical master: a request (command byte and arguments,
    /// little-endian) is written to subindex 1, its answer (u32 status, then the data) is read from
    /// subindex 2. An SDO abort is thrown as <see cref="JalvetiaSdoIoException"/>.
    /// </summary>
    public class JalvetiaSdoGobex
    {
        private const byte PollCommand = 1;
        private const byte ReadCommand = 2;
        private const byte WriteCommand = 3;
        private const byte ReadBulkCommand = 4;

        private const uint RequestSubIndex = 1;
        private const uint ResponseSubIndex = 2;
        private const int Timeout = 4000;
        private const int MaxAnswerSize = 4096;

        private readonly SdoSession _session;
        private readonly uint _sdoIndex;

        public JalvetiaSdoGobex(SdoSession session, uint sdoIndex)
        {
            _session = session;
            _sdoIndex = sdoIndex;
        }

        /// <summary>
        /// Guid of the value to read or write.
        /// </summary>
        public uint Guid { get; set; }

        /// <summary>
        /// Guids of a bulk read.
        /// </summary>
        public uint[] BulkGuids { get; set; }

        /// <summary>
        /// The value bytes to write, or the data of the last answer.
        /// </summary>
        public byte[] ExtData { get; set; }

        /// <summary>
        /// Count of data bytes in the last answer; null before one arrived.
        /// </summary>
        public int? DataSize { get; private set; }

        /// <summary>
        /// True when the node answered the ping of the last <see cref="Poll"/>.
        /// </summary>
        public bool PingOk { get; private set; }

        /// <summary>
        /// Status of the Gobex entry found by the last <see cref="Poll"/> when it was not ready; null when ready.
        /// </summary>
        public GobexStatus? EntryStatus { get; private set; }

        /// <summary>
        /// Status of the last request; null before one was answered.
        /// </summary>
        public GobexStatus? Status { get; private set; }

        /// <summary>
        /// The status code the node answered the last request with, when not ok.
        /// </summary>
        public uint? ErrorInfo { get; private set; }

        /// <summary>
        /// Pings the node and checks that its Gobex entry is ready for a request.
        /// </summary>
        public bool Poll()
        {
            PingOk = _session.Ping(SdoIndexes.IdentitySdoIndex, 0);
            if (!PingOk)
            {
                return false;
            }

            var ready = Transfer(new[] { PollCommand });
            EntryStatus = ready ? null : GobexStatus.LDR_STATUS_BUSY;
            return ready;
        }

        /// <summary>
        /// Reads the value of <see cref="Guid"/> into <see cref="ExtData"/>.
        /// </summary>
        public bool Read()
        {
            var request = new MemoryStream();
            request.WriteByte(ReadCommand);
            request.Write(BitConverter.GetBytes(Guid), 0, 4);
            return Transfer(request.ToArray());
        }

        /// <summary>
        /// Writes <see cref="ExtData"/> as the value of <see cref="Guid"/>.
        /// </summary>
        public bool Write()
        {
            var request = new MemoryStream();
            request.WriteByte(WriteCommand);
            request.Write(BitConverter.GetBytes(Guid), 0, 4);
            request.Write(ExtData, 0, ExtData.Length);
            return Transfer(request.ToArray());
        }

        /// <summary>
        /// Reads the values of <see cref="BulkGuids"/>: <see cref="ExtData"/> holds a u32 guid and a
        /// 4-byte value for each.
        /// </summary>
        public bool ReadBulk()
        {
            var request = new MemoryStream();
            request.WriteByte(ReadBulkCommand);
            foreach (var guid in BulkGuids)
            {
                request.Write(BitConverter.GetBytes(guid), 0, 4);
            }

            return Transfer(request.ToArray());
        }

        private bool Transfer(byte[] request)
        {
            _session.WriteBuffer(_sdoIndex, RequestSubIndex, Timeout, request);
            var answer = new byte[MaxAnswerSize];
            var length = _session.ReadBuffer(_sdoIndex, ResponseSubIndex, Timeout, answer);
            if (length < 4)
            {
                throw new JalvetiaSdoIoException("Gobex answer too short");
            }

            var status = BitConverter.ToUInt32(answer, 0);
            Status = status == 0 ? GobexStatus.Ok : GobexStatus.Failed;
            ErrorInfo = status == 0 ? null : status;
            ExtData = answer.AsSpan(4, length - 4).ToArray();
            DataSize = ExtData.Length;
            return status == 0;
        }
    }
}
