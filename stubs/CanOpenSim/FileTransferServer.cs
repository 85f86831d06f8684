// Stands in for the CANopen stack and CAN adapter: the file-transfer server of the simulated X1 node (SDO index 0x2004), over an in-memory file system.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CanOpenSim
{
    /// <summary>
    /// Files and directories of the node, reached over one SDO index. All numbers are little-endian;
    /// a path is UTF-8 with a closing 0, '/' separates directories, a leading '/' is ignored and repeated separators count as one.
    /// <para>Subindex 1, download: the request, a command byte and its arguments:</para>
    /// <list type="bullet">
    /// <item>1 Open: u8 mode (1 read, 2 write: creates or empties the file), path. Answer: u32 handle, u32 file size.</item>
    /// <item>2 Read: u32 handle, u32 offset, u32 length. Answer: the bytes from offset, at most length (a sector).</item>
    /// <item>3 Write: u32 handle, u32 offset, then the bytes to write there.</item>
    /// <item>4 Close: u32 handle.</item>
    /// <item>5 IsExisting: path. Answer: u8 0 none, 1 file, 2 directory.</item>
    /// <item>6 MakeDirectory, 7 RemoveDirectory (empty only), 8 FileDelete: path.</item>
    /// <item>9 Cancel: none; closes every open handle.</item>
    /// </list>
    /// <para>Subindex 2, upload: the answer to the last request, a u32 status (0 ok, 1 not found,
    /// 2 exists or not empty, 3 bad handle, 4 bad request), then the answer bytes named above.</para>
    /// </summary>
    public class FileTransferServer : ISdoServer
    {
        public const byte Open = 1;
        public const byte Read = 2;
        public const byte Write = 3;
        public const byte Close = 4;
        public const byte IsExisting = 5;
        public const byte MakeDirectory = 6;
        public const byte RemoveDirectory = 7;
        public const byte FileDelete = 8;
        public const byte Cancel = 9;

        public const uint StatusOk = 0;
        public const uint StatusNotFound = 1;
        public const uint StatusExists = 2;
        public const uint StatusBadHandle = 3;
        public const uint StatusBadRequest = 4;

        private const uint RequestSubIndex = 1;
        private const uint ResponseSubIndex = 2;

        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly HashSet<string> _directories = new HashSet<string> { "" };
        private readonly Dictionary<uint, string> _handles = new Dictionary<uint, string>();
        private uint _nextHandle = 1;
        private byte[] _response = BitConverter.GetBytes(StatusBadRequest);

        /// <summary>
        /// Puts a file on the node, with its directories.
        /// </summary>
        public void AddFile(string path, byte[] content)
        {
            lock (this)
            {
                path = Normalize(path);
                for (var i = path.IndexOf('/'); i >= 0; i = path.IndexOf('/', i + 1))
                {
                    _directories.Add(path.Substring(0, i));
                }

                _files[path] = content;
            }
        }

        /// <summary>
        /// The content of a file, or null.
        /// </summary>
        public byte[] GetFile(string path)
        {
            lock (this)
            {
                return _files.TryGetValue(Normalize(path), out var content) ? content : null;
            }
        }

        public bool DirectoryExists(string path)
        {
            lock (this)
            {
                return _directories.Contains(Normalize(path));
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

            var answer = new MemoryStream();
            uint status;
            try
            {
                status = Answer(data, answer);
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException)
            {
                status = StatusBadRequest;
                answer.SetLength(0);
            }

            var result = new MemoryStream();
            result.Write(BitConverter.GetBytes(status), 0, 4);
            answer.WriteTo(result);
            _response = result.ToArray();
        }

        private uint Answer(byte[] request, MemoryStream answer)
        {
            var command = request.Length > 0 ? request[0] : (byte)0;
            switch (command)
            {
                case Open:
                    return DoOpen(request[1], PathArg(request, 2), answer);
                case Read:
                case Write:
                case Close:
                    if (request.Length < 5 || !_handles.TryGetValue(BitConverter.ToUInt32(request, 1), out var file))
                    {
                        return StatusBadHandle;
                    }

                    if (command == Close)
                    {
                        _handles.Remove(BitConverter.ToUInt32(request, 1));
                        return StatusOk;
                    }

                    var offset = (int)BitConverter.ToUInt32(request, 5);
                    var content = _files[file];
                    if (offset > content.Length)
                    {
                        return StatusBadRequest;
                    }

                    if (command == Read)
                    {
                        answer.Write(content, offset, (int)Math.Min(BitConverter.ToUInt32(request, 9), (uint)(content.Length - offset)));
                        return StatusOk;
                    }

                    var written = new MemoryStream();
                    written.Write(content, 0, offset);
                    written.Write(request, 9, request.Length - 9);
                    if (written.Length < content.Length)
                    {
                        written.Write(content, (int)written.Length, content.Length - (int)written.Length);
                    }

                    _files[file] = written.ToArray();
                    return StatusOk;
                case IsExisting:
                    var path = PathArg(request, 1);
                    answer.WriteByte(_files.ContainsKey(path) ? (byte)1 : _directories.Contains(path) ? (byte)2 : (byte)0);
                    return StatusOk;
                case MakeDirectory:
                    path = PathArg(request, 1);
                    if (_files.ContainsKey(path) || _directories.Contains(path))
                    {
                        return StatusExists;
                    }

                    if (!_directories.Contains(Parent(path)))
                    {
                        return StatusNotFound;
                    }

                    _directories.Add(path);
                    return StatusOk;
                case RemoveDirectory:
                    path = PathArg(request, 1);
                    if (path.Length == 0 || !_directories.Contains(path))
                    {
                        return StatusNotFound;
                    }

                    if (_files.Keys.Concat(_directories).Any(p => Parent(p) == path))
                    {
                        return StatusExists;
                    }

                    _directories.Remove(path);
                    return StatusOk;
                case FileDelete:
                    path = PathArg(request, 1);
                    if (_handles.ContainsValue(path))
                    {
                        return StatusExists;
                    }

                    return _files.Remove(path) ? StatusOk : StatusNotFound;
                case Cancel:
                    _handles.Clear();
                    return StatusOk;
                default:
                    return StatusBadRequest;
            }
        }

        private uint DoOpen(byte mode, string path, MemoryStream answer)
        {
            if (mode == 1 && !_files.ContainsKey(path))
            {
                return StatusNotFound;
            }

            if (mode == 2)
            {
                if (_directories.Contains(path))
                {
                    return StatusExists;
                }

                if (!_directories.Contains(Parent(path)))
                {
                    return StatusNotFound;
                }

                _files[path] = new byte[0];
            }
            else if (mode != 1)
            {
                return StatusBadRequest;
            }

            var handle = _nextHandle++;
            _handles.Add(handle, path);
            answer.Write(BitConverter.GetBytes(handle), 0, 4);
            answer.Write(BitConverter.GetBytes((uint)_files[path].Length), 0, 4);
            return StatusOk;
        }

        private static string PathArg(byte[] request, int offset)
        {
            var end = Array.IndexOf(request, (byte)0, offset);
            if (end < 0)
            {
                throw new ArgumentException("path not terminated");
            }

            return Normalize(Encoding.UTF8.GetString(request, offset, end - offset));
        }

        /// <summary>
        /// Repeated separators count as one, as on the device's file system.
        /// </summary>
        private static string Normalize(string path)
        {
            return string.Join("/", path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries));
        }

        private static string Parent(string path)
        {
            var i = path.LastIndexOf('/');
            return i < 0 ? "" : path.Substring(0, i);
        }
    }
}
