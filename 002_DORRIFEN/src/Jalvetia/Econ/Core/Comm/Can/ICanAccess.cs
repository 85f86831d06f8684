/*
 * Defines what a CAN access object offers. It inherits disposal, monitoring, bulk and general
 * communication from other interfaces. It adds events for log messages, disconnection, transfer
 * progress, parameter values and status errors, and members for files, gobex strings, seat
 * configuration, MIO mapping, battery statistics and programmer access. The load, seat,
 * MIO-mapping, battery-statistic and programmer-access operations report back through completion
 * and progress callbacks rather than return values. The file, directory and string calls return
 * their result directly; DoReadFile is the only one that returns a task.
 */
using System.IO;
using System.Threading.Tasks;
using Core.Logic.XPAHandler.Data;
using GalviTix.CanOpen;
using DORRIFEN.Core.Comm;

namespace Jalvetia.Econ.Core.Comm.Can
{
    using System;
    using System.ComponentModel;
    using System.Threading;

    using Jalvetia.Econ.Core.Comm.Monitors;
    using Jalvetia.Econ.Core.DataModel;
    using Jalvetia.Econ.Core.Logic;

    public delegate void ParameterValuesEvent(ParameterValueDataContainer aParameterValueDataContainer);

    public interface ICanAccess : IDisposable, IMonitorInterface, IBulkInterface, ICommunication
    {
        /// <summary>
        /// Settable, so one SemaphoreSlim can be handed in from outside. SemaphoreSlim is not
        /// reentrant, so a holder that waits on it again before releasing blocks itself.
        /// </summary>
        SemaphoreSlim CanMutex { get; set; }

        event EventHandler<string> CodeErrorMessage;

        event EventHandler<string> ErrorMessage;

        event EventHandler<string> WarningMessage;

        event EventHandler<string> InfoMessage;

        event EventHandler<string> FileInfoMessage;

        event EventHandler<string> TraceMessage;

        event EventHandler Disconnected;

        event EventHandler<int> TransferProgress;

        event ParameterValuesEvent OnParameterValues;

        event CanAccessStatusErrorEvent OnStatusEror;

        X1NetTopoDevice LogicalMasterDev { get; set; }

        uint FileTransferSdoIndex { get; set; }

        uint GobexSdoIndex { get; set; }

        /// <summary>
        /// Read-only, unlike the other properties, so callers can use the session but not replace
        /// it.
        /// </summary>
        SdoSession SdoSession { get; }

        void ConnectionCleanup();

        void DoPreloadGobexInfos(RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress);

        void DoLoadFiles(RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress);

        /// <summary>
        /// This overload completes through ErrorFilesLoadingEvent. Its progress and errorContent
        /// parameters default to null, so a caller may pass only the completion handler.
        /// </summary>
        void DoLoadFiles(
            ErrorFilesLoadingEvent completed,
            ProgressChangedEventHandler progress = null, 
            System.Collections.Generic.List<Jalvetia.Econ.Core.Logic.FilePreloadContent> errorContent = null);

        void DoGetProgrammerAccessSmStatus(RunWorkerCompletedEventHandler completed);

        void DoSendProgrammerAccessSmCommand(RunWorkerCompletedEventHandler completed, uint command);

        void DoReadSeatConfiguraition(RunWorkerCompletedEventHandler onReadSeatConfiguraitionCompleted, ProgressChangedEventHandler seatLoadProgressCallback);

        void MioMappingRead(RunWorkerCompletedEventHandler aReadMioMappingCompleted, ProgressChangedEventHandler aMioMappingReadProgressCallback);

        /// <summary>
        /// The seat, MIO-mapping and battery-statistics writes take their payload as a
        /// MemoryStream, next to the completion and progress callbacks.
        /// </summary>
        void DoWriteSeatConfiguraition(RunWorkerCompletedEventHandler onWriteSeatConfiguraitionCompleted, ProgressChangedEventHandler seatWriteProgressCallback, MemoryStream data);

        void DoWriteMioMapping(RunWorkerCompletedEventHandler onWriteMIOMappingCompleted, ProgressChangedEventHandler mioWriteProgressCallback, MemoryStream data);

        void ResetBatteryStatistics(RunWorkerCompletedEventHandler onResetBatteryStatisticsCompleted, ProgressChangedEventHandler resetBatteryStatisticsProgressCallback, MemoryStream data);

        void BatteryStatisticsRead(RunWorkerCompletedEventHandler aBatteryStatisticsCompleted, ProgressChangedEventHandler aBatteryStatisticsReadProgressCallback);

        string DoReadGobexString(uint stringGuid);

        bool DoWriteGobexString(uint guid, string dataString);

        /// <summary>
        /// Returns the file bytes as a task. Unlike the write, cancel and existence calls below, it
        /// takes no X1NetTopoDevice, so its target device is not chosen per call.
        /// </summary>
        Task<byte[]> DoReadFile(string listPath, bool useCaching);

        bool DoWriteFile(string listPath, byte[] xfwListData, X1NetTopoDevice device);

        void DoCancelFileTransfer(X1NetTopoDevice device);

        bool DoDirectoryExist(string listPath, X1NetTopoDevice device);

        bool DoFileExist(string filePath, X1NetTopoDevice device);

        bool DoMakeDirectory(string filePath, X1NetTopoDevice device);
    }
}
