/*
 * Imports the Win32 SetThreadExecutionState call with its flags. OR-ed with EsContinuous, the
 * flags keep the system or display awake until the next call.
 */
using System.Runtime.InteropServices;

namespace DORRIFEN.Utilities.Execution
{
    internal static class NativeMethods
    {
        public const uint EsContinuous = 0x80000000u;
        public const uint EsSystemRequired = 0x00000001u;
        public const uint EsDisplayRequired = 0x00000002u;

        [DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState")]
        public static extern uint SetThreadExecutionState(uint esFlags);
    }
}
