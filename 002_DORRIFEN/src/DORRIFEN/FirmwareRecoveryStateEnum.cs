namespace DORRIFEN
{
    /// <summary>State of a firmware recovery started from the web update.</summary>
    public enum FirmwareRecoveryStateEnum
    {
        Idle,
        FirmwareRecoveryInProgress,
        FirmwareRecoverySucceeded
    }
}
