/*
 * Writes firmware packages and seat preset data to the chair, reads back installed versions, and
 * can cancel an update or remove its folder. Progress comes through two separate EventHandler<int>
 * events, one for presets and one for firmware.
 */
using System;
using System.Threading.Tasks;
using belviVel;
using X1FlashWriterLib.Core;

namespace DORRIFEN.ViewModels.WebUpdate
{
    public interface ISystemFileAccessService
    {
        event EventHandler<int> NotifyProgressOfSeatPresetsUpdate;
        event EventHandler<int> NotifyProgressOfFwUpdate;

        /// <summary>
        /// The target path is a uint, not a file system string.
        /// </summary>
        Task<bool> UploadFile(uint targetFilePath, byte[] presetsData);
        Task<bool> WriteXfp(XfpFile xfpFile, bool localFiles);
        Task<uint> GetInstalledSeatPresetVersion();
        Task<XfpVersion> GetInstalledFirmwareVersion();
        Task CancelSystemUpdate();
        Task RemoveSystemUpdateFolder();
    }
}
