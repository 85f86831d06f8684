/*
 * Wraps one Bluetooth RFCOMM link to an accessory and runs file, parameter, bulk and monitor
 * operations over it. Connect opens a BluetoothClient, wraps its network stream in BthStream and
 * starts a one-second timer that raises Disconnected when the socket drops; ConnectionCleanup
 * stops that timer and closes the stream. Each operation builds a background worker around
 * BthStream, routes its FatalError to CommunicationFatalError and its completion to
 * WorkerCompleted, which disposes the worker and forwards to the single stored _usersCompleted
 * callback. The Do*, Get* and directory methods block the caller on an AutoResetEvent until that
 * callback fires or a timeout passes. Since the callback lives in one field, only the callback of
 * the most recently started operation is forwarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetia.Econ.Core;
using InTheHand.Net.Sockets;
using InTheHand.Net;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.Comm.Bluetooth;
using System.Net.Sockets;
using InTheHand.Net.Bluetooth;
using System.Threading;
using System.ComponentModel;
using System.Text;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Econ.Core.DataModel;
using System.Linq.Expressions;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Comm.Monitors;
using System.IO;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Caching;
using DORRIFEN.Dialogs;
using DORRIFEN.Core.Comm;
using DORRIFEN.DataTypes.Enums.Dialogs;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.Communication.BluetoothAccess
{
    /// <summary>
    /// Implements the Bluetooth access, monitor, bulk and communication interfaces on one
    /// connection; the monitor PDO methods are empty or return 0.
    /// </summary>
    public class BluetoothAccessory : IBluetoothAccess, IDisposable, IMonitorInterface, IBulkInterface, ICommunication
    {
        /// <summary>
        /// Maximum packet size for bulk reads when no other value is given; it is also the fallback
        /// for the connDlg.MaxBulkSize setting, and GetGobexValues uses the same 32 to size its
        /// timeout.
        /// </summary>
        private const int DefaultBulkSize = 32;

        /// <summary>
        /// Raised through OnCommunicationFatalError with the message of any worker that reports
        /// FatalError.
        /// </summary>
        public event EventHandler<string> CommunicationFatalError;

        /// <summary>
        /// Binds an initial client to the given radio's local address on RFCOMM; Connect later
        /// replaces this client with one bound to the primary radio and the endpoint's service.
        /// onDisconnected is attached to the private Disconnected event that the connection check
        /// raises.
        /// </summary>
        internal BluetoothAccessory(BluetoothRadio myRadio, EventHandler<EventArgs> onDisconnected, IEconCaching caching, INotificationDialogService notificationDialogService)
        {
            _caching = caching;
            _notificationDialogService = notificationDialogService;
            var localEndPoint = new BluetoothEndPoint(myRadio.LocalAddress, BluetoothService.RFCommProtocol);

            _localBthClient = new BluetoothClient(localEndPoint);

            Disconnected += onDisconnected;
        }

        /// <summary>
        /// Each call creates a fresh component. The Complete wrapper runs the caller's handler and
        /// then starts another DiscoverDevicesAsync at once, so discovery repeats until
        /// StopDiscovery unhooks it. Each round asks for up to 255 devices.
        /// </summary>
        void IBluetoothAccess.StartDiscovery(EventHandler<DiscoverDevicesEventArgs> blueDiscoverDevicesProgress, EventHandler<DiscoverDevicesEventArgs> blueDiscoverDevicesComplete)
        {
            LocBlueComp = new BluetoothComponent(new BluetoothClient());

            Progress = blueDiscoverDevicesProgress;
            Complete = (sender, args) =>
            {
                blueDiscoverDevicesComplete(sender, args);
                LocBlueComp.DiscoverDevicesAsync(255, true, true, true, true, null);
            };

            LocBlueComp.DiscoverDevicesProgress += Progress;
            LocBlueComp.DiscoverDevicesComplete += Complete;

            LocBlueComp.DiscoverDevicesAsync(255, true, true, true, true, null);
        }

        /// <summary>
        /// Must follow StartDiscovery, because LocBlueComp is only created there. Removing the
        /// handlers before disposing stops the Complete wrapper from restarting discovery.
        /// </summary>
        void IBluetoothAccess.StopDiscovery()
        {
            LocBlueComp.DiscoverDevicesProgress -= Progress;
            LocBlueComp.DiscoverDevicesComplete -= Complete;
            LocBlueComp.Dispose();
        }

        /// <summary>
        /// Set once by SetConnection and cleared by ConnectionCleanup; every worker is built around
        /// it, and null is treated as not connected by the bulk, primitive-read and file-command
        /// paths.
        /// </summary>
        private EconStreamWin BthStream { get; set; }
        private BluetoothClient _localBthClient;
        private BluetoothComponent LocBlueComp { get; set; }

        private event EventHandler<DiscoverDevicesEventArgs> Progress;
        private event EventHandler<DiscoverDevicesEventArgs> Complete;
        private event EventHandler<EventArgs> Disconnected;

        /// <summary>
        /// Callback of the latest started operation; WorkerCompleted forwards every worker
        /// completion to whatever is stored here at that moment.
        /// </summary>
        private RunWorkerCompletedEventHandler _usersCompleted;
        private Socket _bthSocket;
        private readonly IEconCaching _caching;
        private readonly INotificationDialogService _notificationDialogService;
        /// <summary>
        /// Kept, like _paramWorker, only so CancelLastParamRead can cancel the latest byte-array
        /// read or primitive read; writes are not stored.
        /// </summary>
        private BackgroundBthRWByteArrayWorker _byteArrayWorker;
        private BackgroundBthParamRWWorker _paramWorker;

        /// <summary>
        /// Disposes the finished worker before handing the result on. Exceptions thrown by the
        /// caller's callback are logged here and do not reach the worker.
        /// </summary>
        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            try
            {
                if (sender is EconBackgroundWorker worker)
                {
                    worker.Dispose();
                }
                _usersCompleted?.Invoke(sender, runWorkerCompletedEventArgs);
            }
            catch(Exception ex)
            {
                EconLogger.Log.Error(ex);
            }
        }

        /// <summary>
        /// Turns a worker's FatalError into the public CommunicationFatalError event.
        /// </summary>
        private void HandleCommunicationError(object sender, string message)
        {
            OnCommunicationFatalError(message);
        }
     
        /// <summary>
        /// Returns at once; the result arrives through completed after the worker finishes.
        /// </summary>
        public void StartReadFile(string path, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed, CancellationToken cancelToken, bool useCaching)
        {
            ReadFile(path, progress, completed, cancelToken, useCaching);
        }
        
        /// <summary>
        /// The worker receives the inverse of useCaching as its third argument.
        /// </summary>
        private void ReadFile(string path, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed, CancellationToken cancelToken, bool useCaching)
        {
            _usersCompleted = completed;
            EconLogger.Log.Debug($"Start to read a file: {path}");
            var fwReader = new BackgroundBthFileReadWorker(BthStream, path, !useCaching);
            fwReader.FatalError += HandleCommunicationError;

            // Cancelling the token calls CancelAsync on the worker; a token that is already
            // cancelled runs it immediately during Register.
            cancelToken.Register(fwReader.CancelAsync);

            // Progress is optional; reporting is switched on only when a handler is given.
            if (progress != null)
            {
                fwReader.WorkerReportsProgress = true;
                fwReader.ProgressChanged += progress;
            }
            fwReader.RunWorkerCompleted += WorkerCompleted;
            fwReader.RunWorkerAsync();
        }

        public void StartWriteFile(Stream dataStream, string path, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed, CancellationToken cancelToken)
        {
            WriteFile(dataStream, path, progress, completed, cancelToken);
        }
        
        /// <summary>
        /// Same pattern as ReadFile: the caller's stream and the target path go to the worker, and
        /// the result comes back through completed.
        /// </summary>
        private void WriteFile(Stream dataStream, string path, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed, CancellationToken cancelToken)
        {
            _usersCompleted = completed;
            var fwWriter = new BackgroundBthFileWriteWorker(BthStream, dataStream, path);
            fwWriter.FatalError += HandleCommunicationError;

            cancelToken.Register(fwWriter.CancelAsync);
            if (progress != null)
            {
                fwWriter.WorkerReportsProgress = true;
                fwWriter.ProgressChanged += progress;
            }

            fwWriter.RunWorkerCompleted += WorkerCompleted;
            fwWriter.RunWorkerAsync();
        }

        /// <summary>
        /// Starts a sync worker over the whole model and returns at once; this path takes no
        /// cancellation token.
        /// </summary>
        public void DoLoadGobexValues(RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress, ModelRoot model)
        {
            _usersCompleted = completed;
            var gobexWriter = new BackgroundBthSyncWorker(model, BthStream);
            gobexWriter.FatalError += HandleCommunicationError;

            if (progress != null)
            {
                gobexWriter.WorkerReportsProgress = true;
                gobexWriter.ProgressChanged += progress;
            }
            gobexWriter.RunWorkerCompleted += WorkerCompleted;
            gobexWriter.RunWorkerAsync();
        }

        /// <summary>
        /// A null data argument makes the byte-array worker read rather than write; the worker is
        /// stored so CancelLastParamRead can stop it.
        /// </summary>
        private void StartReadByteArrayFromAccessory(uint guid, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
        {
            _usersCompleted = completed;
            _byteArrayWorker = new BackgroundBthRWByteArrayWorker(BthStream, guid, null)
            {
                WorkerSupportsCancellation = true
            };
            _byteArrayWorker.FatalError += HandleCommunicationError;

            if (progress != null)
            {
                _byteArrayWorker.WorkerReportsProgress = true;
                _byteArrayWorker.ProgressChanged += progress;
            }
            _byteArrayWorker.RunWorkerCompleted += WorkerCompleted;
            _byteArrayWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Blocks with no timeout until the read completes. On cancel or error it returns the empty
        /// array it started with; a result that is not a byte array gives null because of the as
        /// cast.
        /// </summary>
        public byte[] DoReadGobexBinary(uint guid, ProgressChangedEventHandler progress)
        {
            var continueEvent = new AutoResetEvent(false);
            var ret = new byte[] { };
            StartReadByteArrayFromAccessory(guid, progress, (sender, args) =>
            {
                if (!args.Cancelled && args.Error == null)
                {
                    ret = args.Result as byte[];
                }
                continueEvent.Set();
            });
            continueEvent.WaitOne();
            return ret;
        }

        /// <summary>
        /// Blocks with no timeout until the write completes and returns true only when the worker
        /// was neither cancelled nor failed. The data is wrapped in a MemoryStream and copied back
        /// out with ToArray before the worker gets it.
        /// </summary>
        public bool DoWriteGobexBinary(uint guid, byte[] data, ProgressChangedEventHandler progress)
        {
            var continueEvent = new AutoResetEvent(false);
            var ret = false;
            StartWriteByteArrayToAccessory(guid, (sender, args) =>
            {
                if (!args.Cancelled && args.Error == null)
                {
                    ret = true;
                }
                continueEvent.Set();
            }, progress, new MemoryStream(data));
            continueEvent.WaitOne();
            return ret;
        }

        public void StartWriteByteArrayToAccessory(uint guid, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress, MemoryStream data)
        {
            WriteByteArrayToAccessory(guid, completed, progress, data);
        }
        
        private void WriteByteArrayToAccessory(uint guid, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress, MemoryStream data)
        {
            _usersCompleted = completed;
            var gobexWriter = new BackgroundBthRWByteArrayWorker(BthStream, guid, data.ToArray());
            gobexWriter.FatalError += HandleCommunicationError;

            if (progress != null)
            {
                gobexWriter.WorkerReportsProgress = true;
                gobexWriter.ProgressChanged += progress;
            }
            gobexWriter.RunWorkerCompleted += WorkerCompleted;
            gobexWriter.RunWorkerAsync();
        }

        /// <summary>
        /// Returns at once; strings and other types take different paths in
        /// StartWriteParamToAccessory.
        /// </summary>
        public void DoWriteGobexValue(BaseParameter param, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress)
        {
            StartWriteParamToAccessory(param, progress, completed);
        }

        /// <summary>
        /// String parameters are sent as raw byte arrays; every other data type goes through the
        /// parameter worker with its write flag set.
        /// </summary>
        private void StartWriteParamToAccessory(BaseParameter param, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
        {
            if (param.DataType == ParameterDataType.ptString)
            {
                StartWriteStringParamToAccessory(param, progress, completed);
            }
            else
            {
                StartWriteParamToAccessoryPrimitive(param, progress, completed);
            }
        }

        /// <summary>
        /// The true argument selects writing; StartReadPrimitiveParameterFromAccessory uses the
        /// same worker type with false.
        /// </summary>
        private void StartWriteParamToAccessoryPrimitive(BaseParameter baseParameter, ProgressChangedEventHandler progress,
            RunWorkerCompletedEventHandler completed)
        {
            _usersCompleted = completed;
            var paramWriter = new BackgroundBthParamRWWorker(BthStream, baseParameter, true);
            paramWriter.FatalError += HandleCommunicationError;
            if (progress != null)
            {
                paramWriter.WorkerReportsProgress = true;
                paramWriter.ProgressChanged += progress;
            }
            paramWriter.RunWorkerCompleted += WorkerCompleted;
            paramWriter.RunWorkerAsync();
        }

        /// <summary>
        /// Sends a string as a NUL-terminated UTF-8 byte array at least 4 bytes long. Example: "ab"
        /// becomes "ab\0", encoded as 61 62 00, then padded to 61 62 00 00.
        /// </summary>
        private void StartWriteStringParamToAccessory(BaseParameter baseParameter, ProgressChangedEventHandler progress,
            RunWorkerCompletedEventHandler completed)
        {
            var stringParameter = baseParameter.AsType<StringParameter>();
            var str = stringParameter?.ActualValue;
            if (str != null && !str.EndsWith("\0"))
            {
                str += "\0";
            }

            var sendBytes = Encoding.UTF8.GetBytes(str);
            // Shorter encodings are copied into a zeroed 4-byte array, so the padding is made of
            // NUL bytes.
            if (sendBytes.Length < 4)
            {
                var newSendBytes = new byte[4];
                Array.Copy(sendBytes, newSendBytes, sendBytes.Length);
                sendBytes = newSendBytes;
            }
            StartWriteByteArrayToAccessory(baseParameter.Guid, completed, progress, new MemoryStream(sendBytes));
        }

        /// <summary>
        /// Affects only the latest stored byte-array read and primitive read, both created with
        /// cancellation support; earlier or write workers are not reached.
        /// </summary>
        public void CancelLastParamRead()
        {
            _byteArrayWorker?.CancelAsync();
            _paramWorker?.CancelAsync();
        }

        /// <summary>
        /// Returns at once; string parameters are read as byte arrays, other types through the
        /// parameter worker.
        /// </summary>
        public void DoReadGobexValue(BaseParameter baseParameter, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress)
        {
            if (baseParameter.DataType == ParameterDataType.ptString)
            {
                StartReadStringParameterFromAccessory(baseParameter, progress, completed);
            }
            else
            {
                StartReadPrimitiveParameterFromAccessory(baseParameter, progress, completed);
            }
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 and trims trailing NULs, so 61 62 00 00 becomes "ab". The
        /// caller always gets the parameter as Result, with no error and not cancelled; on a failed
        /// or cancelled read the parameter keeps its previous value.
        /// </summary>
        private void StartReadStringParameterFromAccessory(BaseParameter baseParameter, ProgressChangedEventHandler progress,
            RunWorkerCompletedEventHandler completed)
        {
            StartReadByteArrayFromAccessory(baseParameter.Guid, progress, (sender, args) =>
            {
                if (!args.Cancelled && args.Error == null && args.Result != null)
                {
                    if (baseParameter is StringParameter stringParameter)
                    {
                        stringParameter.ActualValue = Encoding.UTF8.GetString((byte[]) args.Result).TrimEnd((char) 0);
                    }
                }
                completed?.Invoke(sender, new RunWorkerCompletedEventArgs(baseParameter, null, false));
            });
        }

        /// <summary>
        /// Returns the started worker so callers can dispose it on timeout. With no stream it
        /// returns null and the completion callback is never called, so a blocked caller waits out
        /// its full timeout.
        /// </summary>
        private BackgroundBthBulkReadWorker StartReadBulksFromAccessory(List<KeyValueObject> objects, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed, bool isMonitor, int maxPacketSize = DefaultBulkSize)
        {
            _usersCompleted = completed;

            BackgroundBthBulkReadWorker gobexReaderFunc = null;
            if (BthStream != null)
            {
                // BthStream is passed as both stream arguments; isMonitor and maxPacketSize go to
                // the worker unchanged.
                gobexReaderFunc = new BackgroundBthBulkReadWorker(objects, BthStream, BthStream, maxPacketSize, isMonitor);
                gobexReaderFunc.FatalError += HandleCommunicationError;

                if (progress != null)
                {
                    gobexReaderFunc.WorkerReportsProgress = true;
                    gobexReaderFunc.ProgressChanged += (progress.Invoke);
                }
                gobexReaderFunc.RunWorkerCompleted += WorkerCompleted;
                gobexReaderFunc.RunWorkerAsync();
            }
            else
            {
                EconLogger.Log.Warn("Bluetooth stream is null!");
            }

            return gobexReaderFunc;
        }

        /// <summary>
        /// Same shape as the bulk read: it returns the started worker, or null with no callback
        /// when there is no stream.
        /// </summary>
        private BackgroundBthBulkWrite StartWriteBulksToAccessory(Dictionary<uint, uint> gobexValues, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
        {
            _usersCompleted = completed;

            BackgroundBthBulkWrite gobexReaderFunc = null;
            if (BthStream != null)
            {
                gobexReaderFunc = new BackgroundBthBulkWrite(gobexValues, BthStream);
                gobexReaderFunc.FatalError += HandleCommunicationError;

                if (progress != null)
                {
                    gobexReaderFunc.WorkerReportsProgress = true;
                    gobexReaderFunc.ProgressChanged += progress;
                }
                gobexReaderFunc.RunWorkerCompleted += WorkerCompleted;
                gobexReaderFunc.RunWorkerAsync();
            }
            else
            {
                EconLogger.Log.Warn("Bluetooth stream is null!");
            }
            return gobexReaderFunc;
        }

        /// <summary>
        /// Stored in _paramWorker so it can be cancelled. With no stream nothing is started and
        /// completed is never called, although _usersCompleted has already been replaced.
        /// </summary>
        private void StartReadPrimitiveParameterFromAccessory(BaseParameter param, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
        {
            _usersCompleted = completed;
            if (BthStream != null)
            {
                _paramWorker = new BackgroundBthParamRWWorker(BthStream, param, false)
                {
                    WorkerSupportsCancellation = true
                };
                _paramWorker.FatalError += HandleCommunicationError;

                if (progress != null)
                {
                    _paramWorker.WorkerReportsProgress = true;
                    _paramWorker.ProgressChanged += progress;
                }
                _paramWorker.RunWorkerCompleted += WorkerCompleted;
                _paramWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Blocks with no timeout; with no stream FileIoCommand reports a cancel at once, so the
        /// answer is false. The event is disposed after the wait.
        /// </summary>
        public bool DoDirectoryExist(string filePath)
        {
            var continueEvent = new AutoResetEvent(false);
            var ret = false;
            FileIoCommand(filePath, EFiletransferCommand.FindDirectory, (sender, args) =>
            {
                // Result is unboxed to bool only when the worker finished without error.
                if (!args.Cancelled && args.Error == null && (bool) args.Result)
                {
                    ret = true;
                }
                continueEvent?.Set();
            });
            continueEvent.WaitOne();
            continueEvent.Dispose();
            continueEvent = null;
            return ret;
        }

        /// <summary>
        /// Success here means only "not cancelled", so a worker error still returns true; false
        /// comes only from a cancel, including the no-stream case.
        /// </summary>
        public bool DeleteFile(string listPath)
        {
            var continueEvent = new AutoResetEvent(false);
            var ret = false;
            FileIoCommand(listPath, EFiletransferCommand.RemoveFile, (sender, args) =>
            {
                ret = !args.Cancelled;
                continueEvent.Set();
            });
            continueEvent.WaitOne();
            return ret;
        }

        /// <summary>
        /// True only when the worker finished without cancel or error and reported true.
        /// </summary>
        public bool RemoveDirectory(string directory)
        {
            var continueEvent = new AutoResetEvent(false);
            var ret = false;
            FileIoCommand(directory, EFiletransferCommand.RemoveDirectory, (sender,args) => {
                if (!args.Cancelled && args.Error == null && (bool) args.Result)
                {
                    ret = true;
                }
                continueEvent.Set();
            });
            continueEvent.WaitOne();
            return ret;
        }

        /// <summary>
        /// Same rule as RemoveDirectory: true only for a completed, error-free run with a true
        /// result.
        /// </summary>
        public bool DoMakeDirectory(string directoryPath)
        {
            var continueEvent = new AutoResetEvent(false);
            var ret = false;
            FileIoCommand(directoryPath, EFiletransferCommand.MakeDirectory, (sender, args) =>
            {
                if (!args.Cancelled && args.Error == null && (bool) args.Result)
                {
                    ret = true;
                }
                continueEvent.Set();
            });
            continueEvent.WaitOne();
            return ret;
        }

        /// <summary>
        /// Runs one file-transfer command with progress off; callers wait on completed and read its
        /// bool Result.
        /// </summary>
        private void FileIoCommand(string path, EFiletransferCommand command, RunWorkerCompletedEventHandler completed)
        {
            _usersCompleted = completed;
            // With no stream the callback is run at once as cancelled, so DoDirectoryExist and the
            // other blocking file calls return.
            if (BthStream != null)
            {
                var gobexReaderFunc = new BackgroundBthFileIOWorker(BthStream, path, command);
                gobexReaderFunc.FatalError += HandleCommunicationError;

                gobexReaderFunc.RunWorkerCompleted += WorkerCompleted;
                gobexReaderFunc.WorkerReportsProgress = false;
                gobexReaderFunc.RunWorkerAsync();
            }
            else
            {
                completed?.Invoke(this, new RunWorkerCompletedEventArgs(false, null, true));
            }
        }

        #region IBluetoothAccess Members

        /// <summary>
        /// Tries the connection twice: after any failure the client is disposed, rebuilt on the
        /// same local endpoint and connected again. A SocketException from either the second
        /// attempt or the later setup shows an error dialog and returns false; other exceptions
        /// propagate.
        /// </summary>
        bool IBluetoothAccess.Connect(BluetoothEndPoint endpoint, BluetoothDeviceInfo device)
        {
            bool ret = false;
            try
            {
                var localEp = new BluetoothEndPoint(BluetoothRadio.PrimaryRadio.LocalAddress, endpoint.Service);
                _localBthClient = new BluetoothClient(localEp);
                try
                {
                    _localBthClient.Connect(endpoint);
                }
                catch (Exception)
                {
                    _localBthClient.Dispose();
                    _localBthClient = new BluetoothClient(localEp);
                    _localBthClient.Connect(endpoint);
                }

                // The stream is wrapped once as BthStream, and the raw socket is kept for the
                // connection check and for Dispose.
                var peerStream = _localBthClient.GetStream();
                _bthSocket = _localBthClient.Client;
                SetConnection(peerStream, true, _localBthClient.RemoteEndPoint);
                // First check runs immediately, then every 1000 ms on a thread-pool thread.
                _checkTimer = new Timer(CheckIfConnected, null, 0, 1000);
                ret = true;
            }
            catch (SocketException ex)
            {
                var err = ex.ErrorCode;
                // The dialog text joins the connect-failure resource, the device name and a second
                // resource text.
                var str = AppResources.Txt_Bth_CanNotConnect + " " + device.DeviceName + " \n\n" + AppResources.Txt_Bth10051_Exception;
                _notificationDialogService.ShowNotificationDialog(NotificationType.Error, str, NotificationDialogButton.Ok);
            }
            return ret;
        }

        private Timer _checkTimer;
        
        /// <summary>
        /// Raises Disconnected when the object is disposed, the socket is gone, the socket reports
        /// not connected, or the check throws a disposed or socket exception. The field is copied
        /// to a local first, so a concurrent Dispose setting it to null does not change the socket
        /// during one check.
        /// </summary>
        private void CheckIfConnected(object sender)
        {
            Socket s = _bthSocket;
            try
            {
                if (_disposed || s == null || !s.IsConnected())
                {
                    Disconnected?.Invoke(this, EventArgs.Empty);
                    (sender as IDisposable)?.Dispose();
                }
            }
            catch (ObjectDisposedException)
            {
                Disconnected?.Invoke(this, EventArgs.Empty);
                (sender as IDisposable)?.Dispose();
            }
            catch (SocketException)
            {
                Disconnected?.Invoke(this, EventArgs.Empty);
                (sender as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Only the first stream is kept: if BthStream is already set the new stream is ignored, so
        /// ConnectionCleanup must run before a reconnect for the new link to be used.
        /// </summary>
        private void SetConnection(NetworkStream peerStream, bool outbound, BluetoothEndPoint remoteEndPoint)
        {
            var b = outbound;
            if (BthStream != null)
            {
                return;
            }
            BthStream = new EconStreamWin(peerStream);
        }

        bool IBluetoothAccess.IsConnectedTo()
        {
            return IsConnectedTo();
        }

        /// <summary>
        /// Reports the client's Connected flag; a disposed or failing socket counts as not
        /// connected instead of throwing.
        /// </summary>
        private bool IsConnectedTo()
        {
            try
            {
                return _localBthClient != null && _localBthClient.Connected;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        void IBluetoothAccess.ConnectionCleanup()
        {
            ConnectionCleanup();
        }

        /// <summary>
        /// Stops the timer before disposing it, with -1 meaning infinite, so no further checks are
        /// scheduled. BthStream is cleared before the stream is closed, so later operations see
        /// null. The client and socket stay open until Dispose.
        /// </summary>
        private void ConnectionCleanup()
        {
            try
            {
                _checkTimer?.Change(-1, -1);
                _checkTimer?.Dispose();
                _checkTimer = null;

                var bthStream = BthStream;
                BthStream = null;
                var clientStream = bthStream?.ClientStream;
                if (clientStream != null)
                {
                    clientStream.Close();
                    clientStream.Dispose();
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
            }
        }

        #endregion

        /// <summary>
        /// Runs its body only once. _disposed is set first, so a connection check running at the
        /// same time reports a disconnect. Managed handles are released only when disposing is
        /// true; callbacks and all subscribers of the private events are removed in both cases.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;

                if (disposing)
                {
                    _bthSocket?.Dispose();
                    _bthSocket = null;
                    _localBthClient?.Dispose();
                    _localBthClient = null;
                    _checkTimer?.Dispose();
                    _checkTimer = null;
                    LocBlueComp?.Dispose();
                    LocBlueComp = null;
                }

                _usersCompleted = null;

                if (Progress != null)
                {
                    foreach (var d in Progress.GetInvocationList())
                    {
                        Progress -= (EventHandler<DiscoverDevicesEventArgs>) d;
                    }
                }

                if (Complete != null)
                {
                    foreach (var d in Complete.GetInvocationList())
                    {
                        Complete -= (EventHandler<DiscoverDevicesEventArgs>) d;
                    }
                }

                if (Disconnected != null)
                {
                    foreach (var d in Disconnected.GetInvocationList())
                    {
                        Disconnected -= (EventHandler<EventArgs>) d;
                    }
                }
            }
        }

        /// <summary>
        /// BthStream is not closed here; that is left to ConnectionCleanup.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empty: PDO mappings are not used over this connection.
        /// </summary>
        public void SetMonitorValuePdos(uint[] pdos)
        {
        }

        /// <summary>
        /// Reads the value as a 32-bit parameter and copies value.Length bytes of its
        /// platform-order bytes into value, so value may hold at most 4 bytes. On a timeout or
        /// cancel the copied value is 0. timeVal is always 0.
        /// </summary>
        public void GetMonitorValue(uint monitorGuid, byte[] value, out uint timeVal)
        {
            var param = new Int32Parameter
            {
                Guid = monitorGuid,
            };
            Buffer.BlockCopy(BitConverter.GetBytes(GetMonitorValue(param)), 0, value, 0, value.Length);
            timeVal = 0;
        }

        /// <summary>
        /// Replaces the contents of monitors in place with the key and byte pairs the bulk worker
        /// returns. The wait lasts at most 2500 ms, and a cancelled run does not set the event, so
        /// it waits the full time. On timeout the worker is disposed; a completion that still
        /// arrives later can rewrite the list.
        /// </summary>
        public void GetMonitorValues(List<KeyValueObject> monitors, int maxPacketSize)
        {
            var evnt = new AutoResetEvent(false);
            var gobexReaderFunc = StartReadBulksFromAccessory(monitors, null, (sender, args) =>
            {
                if (!args.Cancelled)
                {
                    try
                    {
                        monitors.Clear();
                        if (args.Result is Dictionary<uint, byte[]> values)
                        {
                            foreach (var item in values)
                            {
                                monitors.Add(new KeyValueObject
                                {
                                    Key = item.Key,
                                    Value = item.Value
                                });
                            }
                        }

                        evnt.Set();
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Error(ex);
                        evnt.Set();
                    }
                }
            }, true, maxPacketSize);
            if (!evnt.WaitOne(2500))
            {
                EconLogger.Log.Debug("Worker timout");
                gobexReaderFunc?.Dispose();
            }
        }

        /// <summary>
        /// Waits at most 1500 ms and returns 0 when the read is cancelled, times out or never
        /// starts because there is no stream.
        /// </summary>
        private int GetMonitorValue(Int32Parameter monitorParam)
        {
            var value = 0;
            var evnt = new AutoResetEvent(false);
            StartReadPrimitiveParameterFromAccessory(monitorParam, null, (sender, args) =>
            {
                if (!args.Cancelled)
                {
                    value = ((Int32Parameter) args.Result).ActualValue;
                }

                evnt.Set();
            });
            evnt.WaitOne(1500);
            return value;
        }

        /// <summary>
        /// Packet size comes from the connDlg.MaxBulkSize setting, falling back to 32; the result
        /// is written into data and the return value is always 0.
        /// </summary>
        public int GetObjectEntries(List<BaseMonitorValue> notStaticMonitors, List<KeyValueObject> data)
        {
            DORRIFEN.Utilities.ConfUtils.LoadIntegerSetting("connDlg.MaxBulkSize", out var maxPacketSize, DefaultBulkSize);
            GetMonitorValues(data, maxPacketSize);
            return 0;
        }

        /// <summary>
        /// size is always the full length of data, and the return value is always 0.
        /// </summary>
        public int GetObjectEntry(BaseMonitorValue monitor, byte[] data, out uint size)
        {
            GetMonitorValue(monitor.Guid, data, out var timeVal);
            size = (uint) data.Length;
            return 0;
        }

        #region Other

        /// <summary>
        /// Real-time PDO connections are not supported here; both methods just return 0.
        /// </summary>
        public int OpenRtPdoConnection(int pdoId, uint cobId, int mapCount, uint[] mappingSets)
        {
            return 0;
        }

        public int CloseRtPdoConnection(int pdoNumber)
        {
            return 0;
        }

        /// <summary>
        /// Set by Dispose; CheckIfConnected treats it as disconnected.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Seeds one zeroed 4-byte buffer per id, lets the bulk worker replace the list, then
        /// copies it into a dictionary. On a timeout or cancel the seeded zero buffers are
        /// returned. If that happens with duplicate ids, the final Add throws.
        /// </summary>
        public Dictionary<uint, byte[]> GetGobexValues(List<uint> gobexIds, ProgressChangedEventHandler progress)
        {
            var gobexValues = new List<KeyValueObject>();
            foreach (var id in gobexIds)
            {
                gobexValues.Add(new KeyValueObject
                {
                    Key = id,
                    Value = new byte[4]
                });
            }

            var evnt = new AutoResetEvent(false);
            var gobexReaderFunc = StartReadBulksFromAccessory(gobexValues, progress, (sender, args) =>
            {
                if (!args.Cancelled)
                {
                    try
                    {
                        gobexValues.Clear();
                        if (args.Result is Dictionary<uint, byte[]> values)
                        {
                            foreach (var item in values)
                            {
                                gobexValues.Add(new KeyValueObject
                                {
                                    Key = item.Key,
                                    Value = item.Value
                                });
                            }
                        }

                        evnt.Set();
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Error(ex);
                        evnt.Set();
                    }
                }
            }, false, DefaultBulkSize);

            // One second per started block of 32 ids, never below 1500 ms. Examples: 100 ids give
            // ceil(3.125) = 4, so 4000 ms; 10 ids give 1000, raised to 1500; 0 ids give 1500.
            var timeout = Math.Max(1500, (int)Math.Ceiling((gobexIds.Count / 32.0F)) * 1000);

            if (!evnt.WaitOne(timeout))
            {
                EconLogger.Log.Warn("Worker timed-out: " + timeout + "ms, Guids count: " + gobexIds.Count);
                gobexReaderFunc?.Dispose();
            }

            Dictionary<uint, byte[]> ret = new Dictionary<uint, byte[]>();
            foreach (var item in gobexValues)
            {
                ret.Add(item.Key, item.Value);
            }

            return ret;
        }

        /// <summary>
        /// Blocks even though it also takes a completion callback. With no stream no worker starts
        /// and completed is never called, so the full 50 seconds pass.
        /// </summary>
        public void WriteGobexValues(Dictionary<uint, uint> gobexValues, ProgressChangedEventHandler progress,
            RunWorkerCompletedEventHandler completed)
        {
            var evnt = new AutoResetEvent(false);
            var gobexReaderFunc = StartWriteBulksToAccessory(gobexValues, progress, (sender, args) =>
            {
                try
                {
                    if (args.Error != null)
                    {
                        EconLogger.Log.Error(args.Error);
                    }
                    // As the remote client reports it: a failure is a false result, never an error
                    // or a cancel, so callers that read Result directly do not throw.
                    completed?.Invoke(this, new RunWorkerCompletedEventArgs(!args.Cancelled && args.Error == null, null, false));
                    evnt.Set();
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex);
                    // Rethrowing skips evnt.Set, so the caller waits until the timeout.
                    throw;
                }
            });
            // Waits up to 50 seconds for the bulk write, and the completed callback passes
            // success (not cancelled and no error) as the result.
            if (!evnt.WaitOne(50000))
            {
                EconLogger.Log.Debug("GetGobexValues worker timout");
                gobexReaderFunc?.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Virtual hook through which every worker's FatalError reaches CommunicationFatalError
        /// subscribers.
        /// </summary>
        protected virtual void OnCommunicationFatalError(string e)
        {
            CommunicationFatalError?.Invoke(this, e);
        }
    }
}
