/*
 * Splits a command-line string into arguments through shell32's CommandLineToArgvW, copies each
 * one into a managed string, and frees the native array with LocalFree. It also declares the
 * delegate shape for window-message handlers.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using Jalvetia.Econ.Core.Utilities.Logging;
using Microsoft.Shell;

namespace DORRIFEN.Utilities.SingleInstance
{
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW", CharSet = CharSet.Unicode)]
        private static extern IntPtr _CommandLineToArgvW(
            [MarshalAs(UnmanagedType.LPWStr)]
            String cmdLine,
            out int numArgs);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        private static extern IntPtr _LocalFree(IntPtr hMem);

        public static String[] CommandLineToArgvW(String cmdLine)
        {
            var argv = IntPtr.Zero;
            try
            {
                int numArgs;
                argv = _CommandLineToArgvW(cmdLine, out numArgs);
                if (argv == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }

                var result = new String[numArgs];

                for (var i = 0; i < numArgs; i++)
                {
                    // The native result is an array of string pointers, so entry i sits at i times
                    // the pointer size; in a 64-bit process, entry 2 is read at offset 16.
                    var strPointer = Marshal.ReadIntPtr(argv, i * Marshal.SizeOf(typeof(IntPtr)));
                    result[i] = Marshal.PtrToStringUni(strPointer);
                }

                return result;
            }
            finally
            {
                // Runs on every exit, so the array is freed after the strings are copied, and also
                // when the call failed and argv is still zero.
                _LocalFree(argv);
            }
        }

        public delegate IntPtr MessageHandler(WM uMsg, IntPtr wParam, IntPtr lParam, out Boolean handled);
    }
}
