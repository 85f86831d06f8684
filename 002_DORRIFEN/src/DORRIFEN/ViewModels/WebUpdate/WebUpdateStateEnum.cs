/*
 * Phases of the web update process for Econ, firmware and seat presets. Idle is the default value,
 * so an unset field reads as Idle.
 */
namespace DORRIFEN.ViewModels.WebUpdate
{
    public enum WebUpdateStateEnum
    {
        Idle,
        EconDownloadInProgress,
        EconUpdateInProgress,
        FirmwareDownloadInProgress,
        FirmwareUpdateInProgress,
        FirmwareRecoveryInProgress,
        SeatPresetsDownloadInProgress,
        SeatPresetsUpdateInProgress,
        CancellationInProgress
    }
}
