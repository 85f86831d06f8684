/*
 * Three BackgroundWorker subclasses each run one operation, chosen at construction, on a
 * background thread. Each sets a ManualResetEvent when it finishes, so callers can wait on
 * WorkerTerminated even if the work throws. The file worker opens a remote file through its
 * executor and reads it by sectors into a buffer sized from the reported file size; for a list of
 * files it also checks and fills a local cache. The Gobex worker polls its executor and then reads
 * parameter values in batches of up to 32 GUIDs, a fixed set of string entries, or a raw byte
 * array, trying each pass up to four times. The SDO worker writes a command word to, or reads a
 * status word from, object 0x2101 of an SDO session, and results come back through properties and
 * DoWorkEventArgs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.Utilities;
using GalviTix.CanOpen;

namespace Jalvetia.support.ex1AccessLib.core.Comm.CommWorkers
{
    /// <summary>
    /// File transfer Background worker
    /// </summary>
    class BackgroundFileWorker : BackgroundWorker
    {
        /// <summary>
        /// Selects the single job ActionWorker_DoWork performs; None, or any other value, makes a
        /// run do nothing and leaves Success unchanged.
        /// </summary>
        internal enum BackgroundFileOperation
        {
            None,
            UploadFile,
            UploadListOfFiles
        }

        private readonly BackgroundFileOperation operation_;

        /// <summary>
        /// Created unsignaled and set once in the finally of DoWork; as a manual-reset event it
        /// stays signaled, so every waiter, including a late one, is released after the run.
        /// </summary>
        private readonly ManualResetEvent workerTerminatedEvent_;

        public bool Success { get; set; }

        public WaitHandle WorkerTerminated { get { return workerTerminatedEvent_; } }

        /// <summary>
        /// Input for UploadListOfFiles: each entry's Filename is read and its Content and
        /// LoadedFromCache are filled in place; null makes the run do nothing and still succeed.
        /// </summary>
        public List<FilePreloadContent> PreloadingFiles { get; set; }

        /// <summary>
        /// Use for progress calcuation for PreloadingFiles
        /// </summary>
        public int ProgressFileListIndex { get; private set; }

        /// <summary>
        /// Executor : to be called per command and arguments
        /// </summary>
        public JalvetiaSdoFiletransferCommand Executor { get; private set; }

        /// <summary>
        /// Only stores the executor and operation and hooks DoWork; nothing touches the device
        /// until RunWorkerAsync runs ActionWorker_DoWork.
        /// </summary>
        public BackgroundFileWorker(JalvetiaSdoFiletransferCommand executor, BackgroundFileOperation operation,
            EventHandler<string> onErrorMessage)
        {
            Executor = executor;

            operation_ = operation;

            DoWork += ActionWorker_DoWork;

            workerTerminatedEvent_ = new ManualResetEvent(false);
        }

        /// <summary>
        /// Here's the bit that does some possibly block-y thing. Needs to run in the BG.
        /// This is called on the BG thread. You MUST NOT interact with any STA objects that you aren't
        /// explictly given during construction.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ActionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Exceptions from the upload reach the BackgroundWorker (reported through
            // RunWorkerCompleted's Error), but the finally still signals WorkerTerminated so a
            // thread waiting on it is not left blocked.
            try
            {
                switch (operation_)
                {
                    case BackgroundFileOperation.UploadFile:
                        Success = DoUploadFile(e);
                        break;
                    case BackgroundFileOperation.UploadListOfFiles:
                        Success = DoUploadListOfFiles(e);
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                workerTerminatedEvent_.Set();
            }
        }
        /// <summary>
        /// Reads one remote file through Executor using whatever FilenameData it already holds:
        /// open, size check, sector read into FileContentData, close; returns false if open or read
        /// fails, otherwise CloseFile's result.
        /// </summary>
        private bool DoUploadFile(DoWorkEventArgs e)
        {
            // Upload File 
            // Open File
            Executor.ArgumentValue = 1;
            if (!Executor.OpenFile())
                return false;

            // if size is greaker than 2 we should use sector
            var fileSize = (uint)Executor.SizeValue;
            // Files of 0 to 2 bytes and files above this limit skip the read, so this method does
            // not fill FileContentData for them; a 2-byte file goes straight to CloseFile and,
            // coming from DoUploadFileEntry, yields null content.
            const uint maxFileSize = 5688320;
            if ((fileSize > 2) && (fileSize <= maxFileSize)) //Econ Max File Size
            {
                // Allocated at the exact reported size, e.g. 4096 bytes for a 4096-byte file,
                // before the sector read runs against it.
                Executor.FileContentData = new byte[fileSize];

                // Then Read File By Sector
                Executor.SplitMode = DataTransferSplitMode.SplitAllSectors;
                if (!Executor.ReadFileBySectorCmd())
                    return false;
            }

            return Executor.CloseFile();
        }
        /// <summary>
        /// Walks PreloadingFiles in order, reading each through DoUploadFileEntry with the cache
        /// callback installed, and stores each result in the entry itself. A file that fails or
        /// yields no bytes leaves Content null and does not stop the loop, so the method returns
        /// true unless an exception escapes.
        /// </summary>
        private bool DoUploadListOfFiles(DoWorkEventArgs e)
        {
            // List of file sizes must already be fetched

            // Download requires extra checks.
            //  - Local-file-size might be already on the drive, from cache. 
            //  - if is cached, returned .Content will be null.
            try
            {
                // Installed for the whole list and removed in the finally, so the cache lookup
                // applies only to these reads and not to later uses of the same executor.
                Executor.CacheCallback = JalvetiaCacheCallbackDelegate;

                if (PreloadingFiles != null)
                {
                    for (int i = 0; i < PreloadingFiles.Count; i++)
                    {
                        // Set before the read so a thread polling ProgressFileListIndex sees the
                        // file now in progress; with 5 files it ends at 4, not 5.
                        ProgressFileListIndex = i;
                        var inforesult = PreloadingFiles[i];
                        // Uses existing back-ground-worker.
                        inforesult.Content = DoUploadFileEntry(inforesult.Filename, e);
                        if (null == inforesult.Content)
                        {
                            if (!inforesult.SkipErrorMessage)
                            {
                            }
                        }
                        else
                        {
                            // ReadFromCache is taken right after this entry's transfer, before the
                            // next entry starts.
                            inforesult.LoadedFromCache = Executor.ReadFromCache;

                            // Only content fetched from the device is written back to the cache;
                            // content that came from the cache is not saved again, and the
                            // read-only MemoryStream wraps the array without copying it.
                            if (!inforesult.LoadedFromCache)
                            {
                                FileCaching.SaveMetaFileToFs(new MemoryStream(inforesult.Content, false),
                                    inforesult.Filename);
                            }
                        }
                    }
                }

                return true;
            }
            finally
            {
                Executor.CacheCallback = null;
            }
        }

        /// <summary>
        /// Prepares Executor for one named file and returns its bytes, or null when DoUploadFile
        /// fails or no content was read. Clearing FileContentData first makes a skipped read show
        /// up as null rather than as the previous file's bytes. A null name keeps the previous
        /// CacheFileName and FilenameData.
        /// </summary>
        private byte[] DoUploadFileEntry(string fnam, DoWorkEventArgs e)
        {

            Executor.FileContentData = null;

            if (fnam != null)
            {
                Executor.CacheFileName = fnam;
                var zeroterminated = fnam;

                // The name is sent NUL-terminated: "a.txt" becomes "a.txt\0" and encodes to 6
                // UTF-8 bytes, while a name already ending in '\0' is used unchanged.
                if (zeroterminated[zeroterminated.Length - 1] != '\0')
                    zeroterminated += '\0';

                Executor.FilenameData = Encoding.UTF8.GetBytes(zeroterminated);
            }

            if (!DoUploadFile(e))
                return null;

            return Executor.FileContentData;
        }


        /// <summary>
        /// Cache lookup handed to Executor as CacheCallback: wraps header in a read-only stream and
        /// asks FileCaching for stored content under fileName. The output stays null on a miss and
        /// also when the cached content has length 0, so an empty cache entry counts as a miss.
        /// </summary>
        private static void JalvetiaCacheCallbackDelegate(string fileName, byte[] header, out byte[] foundContentInCache)
        {
            foundContentInCache = null;
            var cachedContent = FileCaching.TryLoadFsMetaFile(new MemoryStream(header, false), fileName);
            if ((cachedContent != null) && (cachedContent.Length > 0))
                foundContentInCache = cachedContent.ToArray();
        }

    }



    /// <summary>
    /// Gobex Background worker
    /// </summary>
    class BackgroundGobexWorker : BackgroundWorker
    {
        /// <summary>
        /// Static, so one container is shared by every BackgroundGobexWorker: each constructor
        /// clears its three lists and each successful bulk read appends to them.
        /// </summary>
        private static readonly ParameterValueDataContainer _parameterValueDataBlock = new ParameterValueDataContainer()
        {
            Magic = ParameterMagic.CURRENT,
        };

        /// <summary>
        /// Incremented in DoBulkRead for each response record whose GUID matches no requested
        /// parameter.
        /// </summary>
        private Int32 misst = 0;

        internal enum GobexOperation
        {
            None,
            PreloadInfos,
            InitAllParamValues,
            ReadByteArrayValue,

        }
        private readonly GobexOperation _Operation;

        private readonly ManualResetEvent _WorkerTerminatedEvent;

        /// <summary>
        /// Executor : to be called per command and arguments
        /// </summary>
        public JalvetiaSdoGobex Executor { get; private set; }

        /// <summary>
        /// Progress value [0..100]
        /// </summary>
        public Int32 Progress { get; set; }

        /// <summary>
        /// Must be set before InitAllParamValues runs; a null model makes the pass fail and be
        /// retried.
        /// </summary>
        public ModelRoot DataModel { get; set; }

        /// <summary>
        /// e.g. BackgroundGobexWorker.GetParameterValueDataBlock
        /// </summary>
        public static ParameterValueDataContainer GetParameterValueDataBlock
        {
            get
            {
                // Returns the shared instance itself, not a copy, so callers see later additions
                // and clears.
                return _parameterValueDataBlock;
            }
        }

        public GobexPreloadInfos PreloadInfos { get; set; }

        public Dictionary<string, FilePreloadContent> PreloadedFiles { get; set; }

        public WaitHandle WorkerTerminated { get { return _WorkerTerminatedEvent; } }

        /// <summary>
        /// Data belonging to GetAllParamValuesAsDataBlocksUsingBulk
        /// </summary>
        private List<BaseParameter> _StaticBulk = new List<BaseParameter>();

        /// <summary>
        /// Clearing the shared containers here means constructing a new worker discards the values
        /// gathered by any earlier one, even before this worker runs.
        /// </summary>
        public BackgroundGobexWorker(JalvetiaSdoGobex executor, GobexOperation operation)
        {
            Executor = executor;

            _Operation = operation;

            _parameterValueDataBlock.DataBlockEnumContainer.Clear();

            _parameterValueDataBlock.DataBlockFloatContainer.Clear();

            _parameterValueDataBlock.DataBlockInt32Container.Clear();

            DoWork += ActionWorker_DoWork;

            _WorkerTerminatedEvent = new ManualResetEvent(false);
        }

        private void ActionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Here's the bit that does some possibly block-y thing. Needs to run in the BG.
            // This is called on the BG thread. You MUST NOT interact with any STA objects that you aren't explictly given 
            // during construction.
            try
            {
                // Each operation is tried up to 4 times: a pass that leaves e.Cancel false breaks
                // out, and after 4 failed passes e.Cancel stays true, which RunWorkerCompleted
                // reports as Cancelled. An unknown operation returns at once with no retry and
                // leaves Cancel false.
                const Int32 RETRYCOUNT = 4;
                for (var retry = 0; retry < RETRYCOUNT; retry++)
                {
                    switch (_Operation)
                    {
                        case GobexOperation.InitAllParamValues:
                            e.Cancel = (!DoInitAllParamValuesUsingBulk(e));
                            break;
                        case GobexOperation.PreloadInfos:
                            e.Cancel = (!DoPreloadGobexInfos());
                            break;
                        case GobexOperation.ReadByteArrayValue:
                            e.Cancel = (!DoReadByteArrayValue());
                            // Set on every pass, so after the loop Result holds the bytes of the
                            // last attempt, which may be null or empty.
                            e.Result = DataBytes;
                            break;
                        default:
                            return;
                    }
                    if (!e.Cancel)
                        break;
                }
            }
            finally
            {
                _WorkerTerminatedEvent.Set();
            }
        }


        /// <summary>
        /// Polls the device, then walks every functional block, including each block inside a
        /// FunctionalBlockArray, and feeds Enum, Int32 and Float parameters into one batch list
        /// that DoInitFbParamValuesUsingBulk flushes every 32 entries. Because the list is shared
        /// across blocks, a batch can mix parameters from several blocks. Progress rises from 0
        /// toward 99 and is not set to 100 here.
        /// </summary>
        private bool DoInitAllParamValuesUsingBulk(DoWorkEventArgs e)
        {
            Progress = 0;

            if (!Executor.Poll())
                return false;

            // Get All Param Values
            var md = DataModel;
            if (md != null)
            {
                // _paramCounter counts every parameter visited, including skipped String ones, and
                // Progress = counter * 99 / total; e.g. 50 of 200 gives 24.
                _paramTotal = md.CountOfParams;
                _paramCounter = 0;

                int pCounter = 0;
                // Capacity 33 is one more than the flush threshold of 32; the list is flushed on
                // reaching 32, so it never grows beyond that.
                const Int32 BULKCOUNT = 1 + MAXPARAMETERPERBULKREAD;
                List<BaseParameter> todoBulk = new List<BaseParameter>(BULKCOUNT);
                var FuncBlocksAndArraysByGuid = md.FuncBlocksAndArraysByGuid;

                if (FuncBlocksAndArraysByGuid != null)
                {
                    foreach (var kvp in FuncBlocksAndArraysByGuid)
                    {
                        var pFblockAnyType = kvp.Value;

                        // Arrays are unwrapped one level and each member block's ParamsByGuid is
                        // processed; any other value is cast to FunctionalBlock, which throws
                        // InvalidCastException if it is neither.
                        if (pFblockAnyType is FunctionalBlockArray)
                        {
                            FunctionalBlockArray fbArr = (FunctionalBlockArray)pFblockAnyType;


                            foreach (var kvp2 in fbArr.FnBlocksByGuid)
                            {
                                var fb = kvp2.Value;

                                pCounter += fb.ParamsByGuid.Count;

                                if (!DoInitFbParamValuesUsingBulk(fb.ParamsByGuid, todoBulk))
                                    return false;
                            }
                        }
                        else
                        {
                            FunctionalBlock fb = (FunctionalBlock)pFblockAnyType;

                            pCounter += fb.ParamsByGuid.Count;
                            if (!DoInitFbParamValuesUsingBulk(fb.ParamsByGuid, todoBulk))
                                return false;
                        }
                    }
                    // Flushes the final partial batch. A failure here returns false.
                    if (todoBulk.Count > 0)
                    {
                        if (!DoBulkRead(todoBulk))
                            return false;
                    }
                }
                else
                    return false;
            }
            else
                return false;

            // Returns false when the poll, a batch read, or the data model or block map is missing.
            return true;
        }
        private bool DoInitFbParamValuesUsingBulk(Dictionary<uint, BaseParameter> padic, List<BaseParameter> todoBulk)
        {
            if (padic == null)
            {
                return true;
            }

            foreach (var kvp in padic)
            {
                var pAnyType = kvp.Value;

                switch (pAnyType.DataType)
                {
                    case ParameterDataType.Enum:
                    case ParameterDataType.Int32:
                    case ParameterDataType.Float:
                        todoBulk.Add(pAnyType);
                        // DoBulkRead clears the list in its finally, whether or not it succeeds,
                        // so the next parameter starts a fresh batch.
                        if (todoBulk.Count >= MAXPARAMETERPERBULKREAD)
                        {
                            // When Reading Discrete 
                            try
                            {
                                // An exception from the read ends the whole init with false rather
                                // than skipping this batch.
                                if (!DoBulkRead(todoBulk))
                                    return false;
                            }
                            catch (Exception except)
                            {
                                return false;
                            }
                        }
                        break;
                    case ParameterDataType.String:
                    default:
                        break;
                }

                _paramCounter++;
                // With a total of 0 or 1, Progress is left unchanged, which also avoids dividing
                // by zero.
                if (_paramTotal > 1)
                    Progress = (_paramCounter * 99) / _paramTotal;
            }
            return true;
        }
        /// <summary>
        /// Read bulk function.
        /// </summary>
        /// <param name="todoBulk">
        /// The BaseParameters found in the response get their values.
        /// The list is cleared afterwards.
        /// </param>
        /// <returns>True if successful, else false.
        /// On a failed read all parameters of the bulk are marked invalid.
        /// </returns>
        private bool DoBulkRead(List<BaseParameter> todoBulk)
        {
            try
            {
                var todoBulkGuid = new uint[todoBulk.Count];
                for (int i = 0; i < todoBulk.Count; i++)
                {
                    todoBulkGuid[i] = todoBulk[i].Guid;
                }

                try
                {
                    if (!Executor.Poll())
                        return false;
                }
                catch (Exception except)
                {
                    return false;
                }

                Executor.BulkGuids = todoBulkGuid;
                bool success = true;
                try
                {
                    success = Executor.ReadBulk();
                }
                catch (Exception except)
                {
                    success = false;
                }

                bool validResponse = false;
                if (success)
                {
                    if (Executor.DataSize != null)
                    {
                        // For a batch of 32, the reply must report at least 256 bytes and ExtData
                        // must be at least that long; a shorter reply fails the whole batch.
                        if ((Executor.DataSize >= (todoBulk.Count * 8))
                            && (Executor.ExtData != null)
                            && (Executor.ExtData.Length >= Executor.DataSize))
                            validResponse = true;
                    }
                }

                if (!validResponse)
                {
                    // Mark the received params as invalid
                    foreach (var t in todoBulk)
                        t.ConnectValid = false;

                    // Failed Read
                    return false;
                }

                var result = Executor.ExtData;
                {
                    int byteOffset = 0;
                    // _StaticBulk receives the whole batch and loses each parameter whose GUID is
                    // found, so what remains are requested parameters the reply did not answer;
                    // this class never clears it, so leftovers accumulate across batches.
                    _StaticBulk.AddRange(todoBulk);
                    // Iterate count. The count of bulk responses should be the same.

                    for (int ibulk = 0; ibulk < todoBulk.Count; ibulk++)
                    {
                        var guidreceived = BitConverter.ToUInt32(result, byteOffset);
                        byteOffset += 4;

                        // Must match same as request. ( to not interpret invalid type )

                        BaseParameter matchingParam = null;
                        foreach (var t in todoBulk)
                        {
                            if (t.Guid == guidreceived)
                            {
                                matchingParam = t;
                                //Remove the processed Parameter Value from the parameter to do list
                                _StaticBulk.Remove(t);
                                break;
                            }
                        }

                        if (matchingParam == null)
                        {
                            // An unknown GUID still consumes its 4 value bytes, so the next record
                            // stays aligned.
                            byteOffset += 4;
                            misst++;
                        }
                        else
                        {
                            switch (matchingParam.DataType)
                            {
                                case ParameterDataType.Int32:
                                    var realType = (Int32Parameter)matchingParam;
                                    var realDataI = BitConverter.ToInt32(result, byteOffset);
                                    realType.ConnectValue = realDataI;
                                    realType.ActualValue = realDataI;
                                    realType.ConnectValid = true;

                                    var buildObjInt32 = new DataBlockInt32()
                                    { Guid = matchingParam.Guid, ActualValue = realDataI };
                                    _parameterValueDataBlock.DataBlockInt32Container.Add(buildObjInt32);
                                    break;
                                case ParameterDataType.Enum:
                                    var conTypeEnu = ((EnumParameter)matchingParam);
                                    var realDataEnu = BitConverter.ToUInt32(result, byteOffset);
                                    conTypeEnu.ConnectValue = realDataEnu;
                                    conTypeEnu.ActualValue = realDataEnu;
                                    conTypeEnu.ConnectValid = true;

                                    var buildObjEnum = new DataBlockEnum()
                                    { Guid = matchingParam.Guid, ActualValue = realDataEnu };

                                    _parameterValueDataBlock.DataBlockEnumContainer.Add(buildObjEnum);
                                    break;
                                case ParameterDataType.Float:
                                    var IMatchFloat = ((Float32Parameter)matchingParam);
                                    var realDataF = BitConverter.ToSingle(result, byteOffset);
                                    // Any nonzero TargetScale satisfies the first test, so the
                                    // value is scaled whenever TargetScale is not 0: a raw 12.5
                                    // with scale 0.1 becomes 1.25, while a scale of 0 leaves 12.5.
                                    if ((IMatchFloat.Float32ParamTypeRef.TargetScale != 0) ||
                                        (IMatchFloat.Float32ParamTypeRef.TargetScale == 1.0))
                                    {
                                        realDataF *= (float)IMatchFloat.Float32ParamTypeRef.TargetScale;
                                    }

                                    // Connect and actual values get the same scaled reading, and
                                    // the same value is appended to the shared data block.
                                    IMatchFloat.ConnectValue = realDataF;
                                    IMatchFloat.ActualValue = realDataF;
                                    IMatchFloat.ConnectValid = true;

                                    var buildObjFloat = new DataBlockFloat()
                                    { Guid = matchingParam.Guid, ActualValue = realDataF };
                                    _parameterValueDataBlock.DataBlockFloatContainer.Add(buildObjFloat);
                                    break;
                                default:
                                    break;
                            }

                            // Advances past the value for every matched type, including types that
                            // fall to default, so alignment holds.
                            byteOffset += 4;
                        }
                    }
                }
            }
            catch (Exception except)
            {
            }
            finally
            {
                // Runs on every exit, including the early returns for poll failure and an invalid
                // reply, so the caller's batch list is always empty afterwards.
                todoBulk.Clear();
            }

            return true;
            }
        
        /// <summary>
        /// Data belonging to ReadByteArrayValue
        /// </summary>
        private byte[] DataBytes { get; set; }

        /// <summary>
        /// Batch size used by DoInitFbParamValuesUsingBulk; BULKCOUNT is derived from it.
        /// </summary>
        const Int32 MAXPARAMETERPERBULKREAD = 32;
        /// <summary>
        /// For progress calculation.
        /// </summary>
        private Int32 _paramTotal = 0;
        /// <summary>
        /// For progress calcululation.
        /// </summary>
        private Int32 _paramCounter = 0;

        /// <summary>
        /// GUIDs of the string entries read by DoPreloadGobexInfos, which also derives three more
        /// GUIDs by offset from these members.
        /// </summary>
        private enum GUID_PROG_FILE : uint
        {
            AVAIL_LANG = 2179072001,
            BASE_MENUTREE = (0x81E20000 + 3),
            HLP_PATH = (0x81E20000 + 5),
            PARAM_META = (0x81E20000 + 2),
            TXT_PATH = (0x81E20000 + 4),
            MONTREE = (0x81E20000 + 9),
            MONMETA = (0x81E20000 + 8),
            PRESETS_PATH = (0x81E20000 + 12),
            SYSFNCT = (0x81E20000 + 14),
            ERRORHIST = (0x81E20000 + 13),
        };

        /// <summary>
        /// Returns true once Poll succeeds, whatever the read yields, so the retry loop repeats
        /// only on poll failure. Executor.Guid is not set here, so the caller must set it before
        /// the run.
        /// </summary>
        private bool DoReadByteArrayValue()
        {
            Progress = 0;

            try
            {
                if (!Executor.Poll())
                    return false;
            }
            catch (Exception except)
            {
                return false;
            }

            DataBytes = DoPreloadGobexData();

            return true;
        }

        /// <summary>
        /// Reads 13 string entries one after another; a failed or empty entry just leaves its field
        /// null, so the method fails, and is retried, only when Poll fails.
        /// </summary>
        private bool DoPreloadGobexInfos()
        {
            Progress = 0;

            try
            {
                if (!Executor.Poll())
                    return false;
            }
            catch (Exception except)
            {
                return false;
            }

            var preinfo = new GobexPreloadInfos();
            preinfo.AvailLangs = DoPreloadGobexString((uint)GUID_PROG_FILE.AVAIL_LANG);
            preinfo.ParamMeta = DoPreloadGobexString((uint)GUID_PROG_FILE.PARAM_META);
            preinfo.TxtPath = DoPreloadGobexString((uint)GUID_PROG_FILE.TXT_PATH);
            preinfo.HlpPath = DoPreloadGobexString((uint)GUID_PROG_FILE.HLP_PATH);
            preinfo.BaseMenutree = DoPreloadGobexString((uint)GUID_PROG_FILE.BASE_MENUTREE);
            preinfo.SeatPresets = DoPreloadGobexString((uint)GUID_PROG_FILE.PRESETS_PATH);
            preinfo.MonitorData = DoPreloadGobexString((uint)GUID_PROG_FILE.MONMETA);
            preinfo.MonitorTree = DoPreloadGobexString((uint)GUID_PROG_FILE.MONTREE);
            preinfo.SysFnct = DoPreloadGobexString((uint)GUID_PROG_FILE.SYSFNCT);
            preinfo.ErrorData = DoPreloadGobexString((uint)GUID_PROG_FILE.ERRORHIST);
            // Derived GUIDs: ERRORHIST + 3 is 0x81E20000 + 16, ERRORHIST + 6 is 0x81E20000 + 19,
            // and MONMETA - 1 below is 0x81E20000 + 7.
            preinfo.DefaultParams = DoPreloadGobexString((uint)GUID_PROG_FILE.ERRORHIST + 3);
            preinfo.PhotoAlbumPath = DoPreloadGobexString((uint)GUID_PROG_FILE.ERRORHIST + 6);
            preinfo.XfwListPath = DoPreloadGobexString((uint)GUID_PROG_FILE.MONMETA - 1);

            // Assigned only after all 13 reads, so PreloadInfos is never replaced by a partly
            // filled object.
            PreloadInfos = preinfo;

            return true;

        }

        /// <summary>
        /// Reads one entry by GUID and returns it as text. It returns null when the read fails or
        /// throws, when the reply is empty or longer than 2048 bytes, or when the decoded text is
        /// only NULs or whitespace. E.g. the bytes of "en,de" followed by two zero bytes give
        /// "en,de".
        /// </summary>
        private string DoPreloadGobexString(uint guid)
        {
            Executor.Guid = guid;
            // Cleared first so a read that does not set ExtData is seen as empty, not as the
            // previous entry's data.
            Executor.ExtData = null;
            bool rres;
            byte[] extdata;
            try
            {
                rres = Executor.Read();
                extdata = Executor.ExtData;
            }
            catch (Exception except)
            {
                rres = false;
                extdata = new byte[0];
            }

            if ((!rres) || (extdata == null) || (extdata.Length < 1) || (extdata.Length > 2048))
                return null;

            string fileContent = Encoding.UTF8.GetString(extdata);
            if (fileContent.Length > 0)
            {
                // Remove ending null terminator
                fileContent = fileContent.TrimEnd('\0');
            }

            if (string.IsNullOrWhiteSpace(fileContent))
                return null;

            return fileContent;
        }

        /// <summary>
        /// Returns ExtData after Read without checking Read's result, so a failed read that sets
        /// nothing yields null, while an exception yields an empty array.
        /// </summary>
        private byte[] DoPreloadGobexData()
        {
            Executor.ExtData = null;
            try
            {
                Executor.Read();

                return Executor.ExtData;
            }
            catch (Exception except)
            {
                return new byte[0];
            }

        }


    }




    /// <summary>
    /// SDO Background worker
    /// </summary>
    class BackgroundSdoWorker : BackgroundWorker
    {
        internal enum SdoOperation
        {
            None,
            GetProgrammerAccessSmStatus,
            SendProgrammerAccessSmCommand
        }

        /// <summary>
        /// Object index used by both operations, with subindex 1 for writing the command and
        /// subindex 2 for reading the status.
        /// </summary>
        const uint JalvetiaProgrammerAccessSm = 0x2101;

        private const uint BelmedorProgrammerAccessSmCommandSubIdx = 1;
        private const uint BelmedorProgrammerAccessSmStatusSubIdx = 2;

        private readonly SdoOperation _Operation;

        private readonly ManualResetEvent _WorkerTerminatedEvent;

        /// <summary>
        /// Set to null in the finally of DoWork, so a second run of the same worker finds no
        /// session and fails; each operation needs a new worker.
        /// </summary>
        private SdoSession _Session;

        private uint _Command;

        /// <summary>
        /// command is used only by SendProgrammerAccessSmCommand.
        /// </summary>
        public BackgroundSdoWorker(SdoSession sess, SdoOperation operation, uint command = 0)
        {
            _Operation = operation;

            _Session = sess;

            _Command = command;

            DoWork += ActionWorker_DoWork;

            _WorkerTerminatedEvent = new ManualResetEvent(false);
        }

        public Boolean Success { get; set; }

        public Int32 Progress { get; set; }
        public WaitHandle WorkerTerminated { get { return _WorkerTerminatedEvent; } }

        private void ActionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Here's the bit that does some possibly block-y thing. Needs to run in the BG.
            // This is called on the BG thread. You MUST NOT interact with any STA objects that you aren't explictly given 
            // during construction.
            try
            {
                // For the status read, e.Result is set even on failure and then holds 0; Cancel
                // mirrors !Success, so RunWorkerCompleted reports a failed access as cancelled.
                // None leaves Success and Cancel false.
                switch (_Operation)
                {
                    case SdoOperation.GetProgrammerAccessSmStatus:
                        uint status;
                        Success = (DoGetProgrammerAccessSmStatus(e, out status));
                        e.Result = status;
                        e.Cancel = !Success;
                        break;
                    case SdoOperation.SendProgrammerAccessSmCommand:
                        Success = (DoSendProgrammerAccessSmComand(e));
                        e.Cancel = !Success;
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                _WorkerTerminatedEvent.Set();
                _Session = null;
            }
        }

        private bool DoSendProgrammerAccessSmComand(DoWorkEventArgs doWorkEventArgs)
        {
            var sess = _Session;
            if (sess != null)
            {
                try
                {
                    // Writes the 32-bit command to subindex 1 with a timeout argument of 4000; any
                    // exception becomes false.
                    sess.WriteUInt32(JalvetiaProgrammerAccessSm, BelmedorProgrammerAccessSmCommandSubIdx, 4000, _Command);
                }
                catch (Exception except)
                {
                    return false;
                }
            }
            else
                return false;

            return true;
        }

        private bool DoGetProgrammerAccessSmStatus(DoWorkEventArgs doWorkEventArgs, out uint status)
        {
            status = 0;
            var sess = _Session;
            if (sess != null)
            {
                // The 1024-byte buffer receives the reply, but RawDeserializeEx turns only its
                // first 4 bytes into the status.
                var block = new byte[1024];
                try
                {
                    sess.ReadBuffer(JalvetiaProgrammerAccessSm, BelmedorProgrammerAccessSmStatusSubIdx, 10000, block);

                    status = (uint)RawDeserializeEx(block, typeof(uint));
                }
                catch (Exception except)
                {
                    return false;
                }
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Pins the array so the garbage collector cannot move it while Marshal.PtrToStructure
        /// copies an instance of anytype from its start. For typeof(uint) that is the first 4 bytes
        /// in machine byte order, e.g. 01 00 00 00 reads as 1 on a little-endian machine. The array
        /// must be at least as large as the type's marshalled size.
        /// </summary>
        private object RawDeserializeEx(byte[] rawdatas, System.Type anytype)
        {
            GCHandle handle = GCHandle.Alloc(rawdatas, GCHandleType.Pinned);
            object retobj = Marshal.PtrToStructure(handle.AddrOfPinnedObject(), anytype);

            handle.Free();
            return retobj;
        }
    }
}
