using System;
using System.IO;
using Jalvetia.Drarodex.Output;

namespace GalviTix.CanOpen
{
    /// <summary>
    /// How a file is read: <see cref="SplitAllSectors"/> reads it sector by sector to its end.
    /// </summary>
    public enum DataTransferSplitMode
    {
        SplitAllSectors
    }

    /// <summary>
    /// Looks up a file in the local cache by its name and its first sector; null when not cached.
    /// </summary>
    public delegate void JalvetiaCacheCallback(string fileName, byte[] header, out byte[] foundContentInCache);

    /// <summary>
    /// Client of the file-transfer SDO index of the logical master: a request (an
    /// <see cref="EFiletransferCommand"/> byte and its arguments, little-endian) is written to subindex 1,
    /// its answer (u32 status, then the data) is read from subindex 2. An SDO abort is thrown as
    /// <see cref="JalvetiaSdoIoException"/>.
    /// </summary>
    public class JalvetiaSdoFiletransferCommand
    {
        private const uint RequestSubIndex = 1;
        private const uint ResponseSubIndex = 2;
        private const int Timeout = 4000;
        private const int SectorSize = 1024;

        private readonly SdoSession _session;
        private readonly uint _sdoIndex;
        private uint _handle;

        public JalvetiaSdoFiletransferCommand(SdoSession session, uint sdoIndex)
        {
            _session = session;
            _sdoIndex = sdoIndex;
        }

        /// <summary>
        /// Open mode: 1 read, 2 write.
        /// </summary>
        public byte ArgumentValue { get; set; }

        /// <summary>
        /// UTF-8 path of the file, zero-terminated.
        /// </summary>
        public byte[] FilenameData { get; set; }

        /// <summary>
        /// Size of the file opened last.
        /// </summary>
        public uint SizeValue { get; private set; }

        /// <summary>
        /// The file read, sized by the caller to <see cref="SizeValue"/> before <see cref="ReadFileBySectorCmd"/>.
        /// </summary>
        public byte[] FileContentData { get; set; }

        public DataTransferSplitMode SplitMode { get; set; }

        public JalvetiaCacheCallback CacheCallback { get; set; }

        public string CacheFileName { get; set; }

        /// <summary>
        /// True when the last read took the file from the cache.
        /// </summary>
        public bool ReadFromCache { get; private set; }

        public bool OpenFile()
        {
            var request = new MemoryStream();
            request.WriteByte((byte)EFiletransferCommand.EE_FILETRANSFER_COMMAND_OPEN);
            request.WriteByte(ArgumentValue);
            request.Write(FilenameData, 0, FilenameData.Length);
            var answer = Transfer(request);
            if (answer == null || answer.Length < 8)
            {
                return false;
            }

            _handle = BitConverter.ToUInt32(answer, 0);
            SizeValue = BitConverter.ToUInt32(answer, 4);
            return true;
        }

        /// <summary>
        /// Reads the open file into <see cref="FileContentData"/>. After the first sector the cache is asked
        /// (<see cref="CacheCallback"/>); a cached file of the same size ends the transfer.
        /// </summary>
        public bool ReadFileBySectorCmd()
        {
            ReadFromCache = false;
            var content = FileContentData;
            for (var offset = 0; offset < content.Length;)
            {
                var request = HandleRequest(EFiletransferCommand.EE_FILETRANSFER_COMMAND_READ);
                request.Write(BitConverter.GetBytes((uint)offset), 0, 4);
                request.Write(BitConverter.GetBytes((uint)Math.Min(SectorSize, content.Length - offset)), 0, 4);
                var sector = Transfer(request);
                if (sector == null || sector.Length == 0 || sector.Length > content.Length - offset)
                {
                    return false;
                }

                Array.Copy(sector, 0, content, offset, sector.Length);
                if (offset == 0 && CacheCallback != null)
                {
                    CacheCallback(CacheFileName, sector, out var cached);
                    if (cached != null && cached.Length == content.Length)
                    {
                        FileContentData = cached;
                        ReadFromCache = true;
                        return true;
                    }
                }

                offset += sector.Length;
            }

            return true;
        }

        /// <summary>
        /// Writes <see cref="FileContentData"/> to the file opened for writing, sector by sector.
        /// </summary>
        public bool WriteFileBySectorCmd()
        {
            var content = FileContentData;
            for (var offset = 0; offset < content.Length; offset += SectorSize)
            {
                var request = HandleRequest(EFiletransferCommand.EE_FILETRANSFER_COMMAND_WRITE);
                request.Write(BitConverter.GetBytes((uint)offset), 0, 4);
                request.Write(content, offset, Math.Min(SectorSize, content.Length - offset));
                if (Transfer(request) == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// What the path in <see cref="FilenameData"/> names: 1 a file, 2 a directory, 0 nothing or no answer.
        /// </summary>
        public byte IsExistingCmd()
        {
            var answer = Transfer(PathRequest(EFiletransferCommand.EE_FILETRANSFER_COMMAND_IS_EXISTING));
            return answer != null && answer.Length > 0 ? answer[0] : (byte)0;
        }

        /// <summary>
        /// Ends every transfer the node has open.
        /// </summary>
        public bool CancelCmd()
        {
            return Transfer(new MemoryStream(new[] { (byte)EFiletransferCommand.EE_FILETRANSFER_COMMAND_CANCEL })) != null;
        }

        public bool CloseFile()
        {
            return Transfer(HandleRequest(EFiletransferCommand.EE_FILETRANSFER_COMMAND_CLOSE)) != null;
        }

        /// <summary>
        /// Runs a command whose argument is the path in <see cref="FilenameData"/> (delete a file, make or
        /// remove a directory); true when the node did it.
        /// </summary>
        public bool PathCommand(EFiletransferCommand command)
        {
            return Transfer(PathRequest(command)) != null;
        }

        private MemoryStream PathRequest(EFiletransferCommand command)
        {
            var request = new MemoryStream();
            request.WriteByte((byte)command);
            request.Write(FilenameData, 0, FilenameData.Length);
            return request;
        }

        private MemoryStream HandleRequest(EFiletransferCommand command)
        {
            var request = new MemoryStream();
            request.WriteByte((byte)command);
            request.Write(BitConverter.GetBytes(_handle), 0, 4);
            return request;
        }

        /// <summary>
        /// The data of the answer, or null when the node answered with a failure status.
        /// </summary>
        private byte[] Transfer(MemoryStream request)
        {
            _session.WriteBuffer(_sdoIndex, RequestSubIndex, Timeout, request.ToArray());
            var answer = new byte[SectorSize + 4];
            var length = _session.ReadBuffer(_sdoIndex, ResponseSubIndex, Timeout, answer);
            if (length < 4 || BitConverter.ToUInt32(answer, 0) != 0)
            {
                return null;
            }

            return answer.AsSpan(4, length - 4).ToArray();
        }
    }
}
