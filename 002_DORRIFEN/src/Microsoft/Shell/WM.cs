namespace Microsoft.Shell
{
    /// <summary>
    /// Win32 window message numbers handed to NativeMethods.MessageHandler. No value is named
    /// because no caller names one.
    /// </summary>
    public enum WM : uint
    {
    }
}
