namespace Jalvetia.Econ.Branding.Logic.Process
{
    /// <summary>
    /// Result of checking whether a system (device list) may be worked on under the current process
    /// </summary>
    public enum SystemValidationResponse
    {
        Valid,
        InvalidBranding,
        TargetHwNotCompatible,
        TargetSystemNotCompatible
    }
}
