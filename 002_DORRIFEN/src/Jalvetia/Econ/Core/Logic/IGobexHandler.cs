/*
 * Declares the gobex access used by the logic layer. It covers single and bulk parameter reads and
 * writes, strings, raw byte arrays addressed by GUID, files and directories, monitor values, and
 * the mapped-IO, seat and battery-statistic writes. Most members return tasks. A few blocking or
 * callback-style members stand beside async twins, such as DoReadGobexValue beside
 * DoReadGobexValueAsync and ReadGobexString beside ReadGobexStringAsync. Whole-model loading and
 * bulk reads report through progress and completion handlers instead of a result.
 */
namespace Jalvetia.Econ.Core.Logic
{
    using System;
    using System.Threading.Tasks;

    using Jalvetia.Econ.Core.Comm;
    using Jalvetia.Econ.Core.Comm.Monitors;
    using Jalvetia.Econ.Core.DataModel;

    using jalvetia_ex1_bbc_battery_statistic;
    using prineNia;
    using belviVel;

    public interface IGobexHandler
    {
        /// <summary>
        /// Blocking read; the timeout is 350 when the caller omits it.
        /// </summary>
        BaseParameter DoReadGobexValue(BaseParameter param, int timeout = 350);

        /// <summary>
        /// Reports the outcome through the bool of the completed handler rather than through a
        /// return value.
        /// </summary>
        void DoWriteGobexValue(BaseParameter param, EventHandler<bool> completed);

        Task<BaseParameter> DoReadGobexValueAsync(BaseParameter param);

        Task DoWriteGobexValueAsync(BaseParameter param);

        string ReadGobexString(uint guid);

        Task<string> ReadGobexStringAsync(uint guid);

        void DoLoadAllGobexValues(ModelRoot dataModel, System.ComponentModel.ProgressChangedEventHandler progress, System.ComponentModel.RunWorkerCompletedEventHandler completed);

        Task<bool> WriteFileAsync(string filePath, byte[] fileData, EventHandler<int> progress);

        /// <summary>
        /// useCaching has no default, so every caller must pass it explicitly.
        /// </summary>
        Task<byte[]> ReadFileAsync(string filePath, EventHandler<int> progress, bool useCaching);

        Task<bool> DeleteFileAsync(string filePath);

        Task<bool> RemoveDirectory(string directory);

        Task<bool> IsDirectoryExisting(string directoryPath);

        Task<bool> IsFileExisting(string filePath);

        Task<bool> MakeDirectory(string directoryPath);
        
        Task<SystemWritingResponse> DoWriteMioConfigAsync(MappedIoConfig mappedIoList);

        Task<SystemWritingResponse> DoWriteSeatConfigValueAsync(SeatConfig seatConfig);

        Task<SystemWritingResponse> DoResetBatteryStatisticConfigAsync(BatteryStatisticData batteryStatisticData);

        Task<byte[]> ReadByteArrayFromSystemAsync(uint guid);

        byte[] ReadByteArrayFromSystem(uint guid);

        Task<bool> WriteByteArrayToSystem(uint guid, byte[] data);

        Task<bool> GetMonitorValues(System.Collections.Generic.List<KeyValueObject> monitors);

        Task<bool> GetMonitorValue(uint monitorGuid, byte[] value);

        /// <summary>
        /// The completed dictionary is keyed by the parameters' GUIDs.
        /// </summary>
        void DoReadGobexBulkValuesAsync(System.Collections.Generic.List<BaseParameter> parameters, System.ComponentModel.ProgressChangedEventHandler progress, EventHandler<System.Collections.Generic.Dictionary<uint, byte[]>> completed);

        /// <summary>
        /// Unlike the bulk read, the bulk write returns a task and also completes through a
        /// RunWorkerCompletedEventHandler.
        /// </summary>
        Task DoWriteGobexBulkValuesAsync(System.Collections.Generic.List<BaseParameter> parameters, System.ComponentModel.ProgressChangedEventHandler progress, System.ComponentModel.RunWorkerCompletedEventHandler completed);
    }
}
