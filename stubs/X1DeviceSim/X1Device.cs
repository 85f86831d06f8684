// Stands in for the X1 controller reached over Bluetooth: a simulated device behind a stream. It
// reads the program's frames (BluetoothPacking) and answers each X1Payload: Gobex values by GUID
// (single, bulk and binary reads and writes) and file transfer (open, read, write, close, exists,
// list, delete, make and remove directory) on an in-memory file system, and the programmer access
// state machine (a trigger written to its command value sets the state its status value reads,
// starting in Normal). Its values and files are the caller's (SetValue, SetBinary, AddFile), who
// can also work them directly, as the remote party stand-in does (SetProgrammerTrigger, Exists,
// DeleteFile, MakeDirectory, RemoveDirectory). A GUID it does not hold is answered with error
// code 1 (bulk reads leave it out of the answer); Silent makes it answer nothing.
namespace X1DeviceSim
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Jalvetia.Drarodex.Output;
    using Jalvetia.Econ.Core.Comm.Bluetooth;
    using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;

    public class X1Device : IDisposable
    {
        public const uint ErrorUnknown = 1;

        private const uint OpenRead = 1;

        private readonly Stream _stream;
        private readonly BluetoothPacking _packing = new BluetoothPacking();
        private readonly Dictionary<uint, uint> _values = new Dictionary<uint, uint>();
        private readonly Dictionary<uint, byte[]> _binaries = new Dictionary<uint, byte[]>();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _directories = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<uint, OpenFile> _handles = new Dictionary<uint, OpenFile>();
        private readonly Thread _thread;
        private uint _nextHandle = 1;
        private uint _sequence;

        /// <summary>
        /// Programmer access trigger (Core.Logic.ProgrammerAccess.Trigger) and the state it leads to.
        /// </summary>
        private static readonly Dictionary<uint, uint> StateByTrigger = new Dictionary<uint, uint>
        {
            { 1, 2 }, { 2, 3 }, { 3, 6 }, { 4, 5 }, { 7, 4 }, { 10, 1 }, { 11, 5 }, { 12, 4 }, { 13, 1 }, { 14, 6 }, { 15, 11 }
        };

        /// <summary>
        /// Starts answering on the device end of a link.
        /// </summary>
        public X1Device(Stream deviceEnd)
        {
            _stream = deviceEnd;
            _values[(uint)Guids.GUID_X1_PROGRAMMER_ACCESS_STATUS_RO] = 6;
            _thread = new Thread(Run) { IsBackground = true, Name = "X1DeviceSim" };
            _thread.Start();
        }

        /// <summary>
        /// When set, requests are read but not answered.
        /// </summary>
        public bool Silent { get; set; }

        /// <summary>
        /// The number of requests received.
        /// </summary>
        public int RequestCount { get; private set; }

        public void SetValue(uint guid, uint value)
        {
            lock (_values)
            {
                _values[guid] = value;
            }
        }

        public bool TryGetValue(uint guid, out uint value)
        {
            lock (_values)
            {
                return _values.TryGetValue(guid, out value);
            }
        }

        public void SetBinary(uint guid, byte[] data)
        {
            lock (_values)
            {
                _binaries[guid] = data;
            }
        }

        public byte[] GetBinary(uint guid)
        {
            lock (_values)
            {
                return _binaries.TryGetValue(guid, out var data) ? data : null;
            }
        }

        public void AddFile(string path, byte[] content)
        {
            lock (_files)
            {
                _files[path] = content;
            }
        }

        public byte[] GetFile(string path)
        {
            lock (_files)
            {
                return _files.TryGetValue(path, out var content) ? content : null;
            }
        }

        /// <summary>
        /// Sets the programmer access state a trigger leads to; false for a trigger it does not know.
        /// </summary>
        public bool SetProgrammerTrigger(uint trigger)
        {
            lock (_values)
            {
                if (!StateByTrigger.TryGetValue(trigger, out var state))
                {
                    return false;
                }

                _values[(uint)Guids.GUID_X1_PROGRAMMER_ACCESS_STATUS_RO] = state;
                return true;
            }
        }

        /// <summary>
        /// Whether a file or a directory of that path is held.
        /// </summary>
        public bool Exists(string path)
        {
            lock (_files)
            {
                return _files.ContainsKey(path) || _directories.Contains(path);
            }
        }

        public bool DeleteFile(string path)
        {
            lock (_files)
            {
                return _files.Remove(path);
            }
        }

        public bool MakeDirectory(string path)
        {
            lock (_files)
            {
                return _directories.Add(path);
            }
        }

        public bool RemoveDirectory(string path)
        {
            lock (_files)
            {
                return _directories.Remove(path);
            }
        }

        public void Dispose()
        {
            _stream.Dispose();
        }

        private void Run()
        {
            try
            {
                while (_packing.ReadFromStream(_stream) > 0)
                {
                    while (_packing.RxItems.Count > 0)
                    {
                        var request = _packing.RxItems.Dequeue().PbCmd;
                        RequestCount++;
                        var answer = Answer(request);
                        if (!Silent && answer != null)
                        {
                            var frame = BluetoothPacking.Serialize(answer, ++_sequence, 0);
                            _stream.Write(frame, 0, frame.Length);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private X1Payload Answer(X1Payload request)
        {
            if (request.filetrans != null)
            {
                lock (_files)
                {
                    return new X1Payload { filetrans = FileTransfer(request.filetrans) };
                }
            }

            lock (_values)
            {
                if (request.gobexbulk != null)
                {
                    return new X1Payload { gobexbulk = Bulk(request.gobexbulk) };
                }

                if (request.gobexbin != null)
                {
                    var bin = request.gobexbin;
                    var answer = new X1GobexBin { guid = bin.guid };
                    if (bin.dataSpecified)
                    {
                        _binaries[bin.guid] = bin.data;
                    }
                    else if (_binaries.TryGetValue(bin.guid, out var data))
                    {
                        answer.data = data;
                    }
                    else
                    {
                        answer.error_code = ErrorUnknown;
                    }

                    return new X1Payload { gobexbin = answer };
                }

                if (request.gobex != null)
                {
                    var gobex = request.gobex;
                    var answer = new X1Gobex { guid = gobex.guid };
                    if (gobex.guid == (uint)Guids.GUID_X1_PROGRAMMER_ACCESS_CMD_WO)
                    {
                        if (gobex.simple_valSpecified && SetProgrammerTrigger(gobex.simple_val))
                        {
                            answer.simple_val = gobex.simple_val;
                        }
                        else
                        {
                            answer.error_code = ErrorUnknown;
                        }
                    }
                    else if (!_values.ContainsKey(gobex.guid))
                    {
                        answer.error_code = ErrorUnknown;
                    }
                    else
                    {
                        if (gobex.simple_valSpecified)
                        {
                            _values[gobex.guid] = gobex.simple_val;
                        }

                        answer.simple_val = _values[gobex.guid];
                    }

                    return new X1Payload { gobex = answer };
                }
            }

            return null;
        }

        /// <summary>
        /// A bulk with values writes them and echoes the GUIDs; one without reads the values of the
        /// GUIDs held, in request order, and leaves the others out.
        /// </summary>
        private X1GobexBulk Bulk(X1GobexBulk bulk)
        {
            var answer = new X1GobexBulk();
            if (bulk.MonitorBulkSpecified)
            {
                answer.MonitorBulk = bulk.MonitorBulk;
            }

            if (bulk.simple_vals.Count > 0)
            {
                for (int i = 0; i < bulk.guidlist.Count && i < bulk.simple_vals.Count; i++)
                {
                    _values[bulk.guidlist[i]] = bulk.simple_vals[i];
                    answer.guidlist.Add(bulk.guidlist[i]);
                }

                return answer;
            }

            foreach (var guid in bulk.guidlist)
            {
                if (_values.TryGetValue(guid, out var value))
                {
                    answer.guidlist.Add(guid);
                    answer.simple_vals.Add(value);
                }
            }

            return answer;
        }

        private X1FileTrans FileTransfer(X1FileTrans request)
        {
            var answer = new X1FileTrans { ftcmd_guid = request.ftcmd_guid };
            var path = request.filepathSpecified ? request.filepath : null;
            bool ok = true;
            switch ((EFiletransferCommand)request.ftcmd_guid)
            {
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_OPEN:
                    bool read = request.ftarg_guid == OpenRead;
                    ok = path != null && (!read || _files.ContainsKey(path));
                    if (ok)
                    {
                        var file = new OpenFile { Path = path, Read = read };
                        if (!read)
                        {
                            _files[path] = new byte[0];
                        }

                        answer.handle = _nextHandle++;
                        _handles[answer.handle] = file;
                    }

                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_READ:
                    ok = _handles.TryGetValue(request.handle, out var toRead) && toRead.Read;
                    if (ok)
                    {
                        var content = _files[toRead.Path];
                        var count = (int)Math.Min(request.size, (uint)Math.Max(0, content.Length - toRead.Position));
                        var sector = new byte[count];
                        Array.Copy(content, toRead.Position, sector, 0, count);
                        toRead.Position += count;
                        answer.handle = request.handle;
                        answer.size = (uint)count;
                        answer.sector_data = sector;
                    }

                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_WRITE:
                    ok = _handles.TryGetValue(request.handle, out var toWrite) && !toWrite.Read && request.sector_dataSpecified;
                    if (ok)
                    {
                        _files[toWrite.Path] = _files[toWrite.Path].Concat(request.sector_data).ToArray();
                        answer.handle = request.handle;
                        answer.size = (uint)request.sector_data.Length;
                    }

                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_CLOSE:
                    ok = _handles.Remove(request.handle);
                    answer.handle = request.handle;
                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_IS_EXISTING:
                    ok = path != null && Exists(path);
                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_MAKE_DIRECTORY:
                    ok = path != null && MakeDirectory(path);
                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_REMOVE_DIRECTORY:
                    ok = path != null && RemoveDirectory(path);
                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_FILE_DELETE:
                    ok = path != null && DeleteFile(path);
                    break;
                case EFiletransferCommand.EE_FILETRANSFER_COMMAND_LIST:
                    var prefix = (path ?? string.Empty).TrimEnd('/') + "/";
                    var names = _files.Keys.Concat(_directories).Where(p => p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
                    answer.sector_data = Encoding.UTF8.GetBytes(string.Join("\n", names));
                    break;
                default:
                    ok = false;
                    break;
            }

            answer.error_code = ok ? 0u : ErrorUnknown;
            return answer;
        }

        private class OpenFile
        {
            public string Path;
            public bool Read;
            public int Position;
        }
    }
}
