// Stands in for the CANopen stack and CAN adapter: the Gobex server of the simulated X1 node (SDO index 0x2005).
using System;
using System.Collections.Generic;
using System.IO;

namespace CanOpenSim
{
    /// <summary>
    /// Gobex values by GUID, read and written over one SDO index. All numbers are little-endian.
    /// <para>Subindex 1, download: the request, a command byte and its arguments:</para>
    /// <list type="bullet">
    /// <item>1 Poll: none.</item>
    /// <item>2 Read: u32 guid.</item>
    /// <item>3 Write: u32 guid, then the value bytes (a u32 value is 4 bytes, a string is UTF-8 with a closing 0).</item>
    /// <item>4 ReadBulk: u32 guid, repeated.</item>
    /// </list>
    /// <para>Subindex 2, upload: the answer to the last request, a u32 status (0 ok, 1 unknown guid,
    /// 2 bad request) and for Read the value bytes, for ReadBulk a u32 guid and a 4-byte value for each
    /// requested guid that holds a 4-byte value, in request order.</para>
    /// Only guids that hold a value (<see cref="SetValue"/>) can be read or written.
    /// </summary>
    public class GobexServer : ISdoServer
    {
        public const byte Poll = 1;
        public const byte Read = 2;
        public const byte Write = 3;
        public const byte ReadBulk = 4;

        public const uint StatusOk = 0;
        public const uint StatusUnknownGuid = 1;
        public const uint StatusBadRequest = 2;

        private const uint RequestSubIndex = 1;
        private const uint ResponseSubIndex = 2;

        private readonly Dictionary<uint, byte[]> _values = new Dictionary<uint, byte[]>();
        private byte[] _response = BitConverter.GetBytes(StatusBadRequest);

        public void SetValue(uint guid, byte[] value)
        {
            lock (this)
            {
                _values[guid] = value;
            }
        }

        /// <summary>
        /// The value held for a guid, or null.
        /// </summary>
        public byte[] GetValue(uint guid)
        {
            lock (this)
            {
                return _values.TryGetValue(guid, out var value) ? value : null;
            }
        }

        public byte[] Upload(uint subIndex)
        {
            if (subIndex == RequestSubIndex)
            {
                throw SdoAbort.Exception(SdoAbort.General);
            }

            if (subIndex != ResponseSubIndex)
            {
                throw SdoAbort.Exception(SdoAbort.NoSubIndex);
            }

            return _response;
        }

        public void Download(uint subIndex, byte[] data)
        {
            if (subIndex == ResponseSubIndex)
            {
                throw SdoAbort.Exception(SdoAbort.ReadOnly);
            }

            if (subIndex != RequestSubIndex)
            {
                throw SdoAbort.Exception(SdoAbort.NoSubIndex);
            }

            _response = Answer(data);
        }

        private byte[] Answer(byte[] request)
        {
            var answer = new MemoryStream();
            var status = StatusBadRequest;
            var command = request.Length > 0 ? request[0] : (byte)0;
            var args = request.Length - 1;
            if (command == Poll && args == 0)
            {
                status = StatusOk;
            }
            else if ((command == Read && args == 4) || (command == Write && args >= 4))
            {
                var guid = BitConverter.ToUInt32(request, 1);
                status = StatusUnknownGuid;
                if (_values.TryGetValue(guid, out var value))
                {
                    status = StatusOk;
                    if (command == Read)
                    {
                        answer.Write(value, 0, value.Length);
                    }
                    else
                    {
                        _values[guid] = request.AsSpan(5).ToArray();
                    }
                }
            }
            else if (command == ReadBulk && args > 0 && args % 4 == 0)
            {
                status = StatusOk;
                for (var offset = 1; offset < request.Length; offset += 4)
                {
                    if (_values.TryGetValue(BitConverter.ToUInt32(request, offset), out var value) && value.Length == 4)
                    {
                        answer.Write(request, offset, 4);
                        answer.Write(value, 0, 4);
                    }
                }
            }

            var result = new MemoryStream();
            result.Write(BitConverter.GetBytes(status), 0, 4);
            answer.WriteTo(result);
            return result.ToArray();
        }
    }
}
