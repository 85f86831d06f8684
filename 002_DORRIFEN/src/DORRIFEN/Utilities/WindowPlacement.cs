/*
 * Saves a WPF window's placement to the registry and puts it back later. StorePlacement reads the
 * native placement of the window's handle, turns the struct into raw bytes and writes them as a
 * binary value under WinPos. RestorePlacement reads the bytes back, rebuilds the struct and
 * applies it. The window must already have a native handle. Errors in storing or restoring are
 * logged and rethrown, while GetWindowPosition logs and returns an empty struct.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Jalvetia.Econ.Core.Utilities.Logging;
using Microsoft.Win32;

namespace DORRIFEN.Utilities
{
    public static class WindowPlacement
    {
        #region Private Fields

        /// <summary>
        /// Win32 show commands; restoring maps a saved minimized state to normal.
        /// </summary>
        private const int SwShowNormal = 1;
        private const int SwShowMinimized = 2;

        #endregion

        #region Interop Specific

        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        /// <summary>
        /// The sequential layout must match the native WINDOWPLACEMENT, since the same bytes are
        /// stored and read back: three ints, two POINTs and a RECT make eleven ints, or 44 bytes.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public int length;
            public int flags;
            public int showCmd;
            public POINT minPosition;
            public POINT maxPosition;
            public RECT normalPosition;
        }

        [DllImport("user32.dll", ExactSpelling = true)]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll", ExactSpelling = true)]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        #endregion

        /// <summary>
        /// Returns the window's current placement, or a zeroed struct if an exception is thrown.
        /// </summary>
        public static WINDOWPLACEMENT GetWindowPosition(Window window)
        {
            var wpContainer = new WINDOWPLACEMENT();
            try
            {
                var hWnd = new WindowInteropHelper(window).Handle;
                var wp = new WINDOWPLACEMENT();
                GetWindowPlacement(hWnd, out wp);
                return wp;
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
            }
            return wpContainer;
        }

        public static void StorePlacement(Window window, string windowPersistName)
        {
            try
            {
                var hWnd = new WindowInteropHelper(window).Handle;
                var wp = new WINDOWPLACEMENT();
                // Nothing is stored when the native call reports failure, so an earlier saved
                // placement stays in the registry.
                if (GetWindowPlacement(hWnd, out wp))
                    StorePosition(windowPersistName, wp);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                throw;
            }
        }

        public static void RestorePlacement(string windowPersistName, Window window)
        {
            try
            {
                var hWnd = new WindowInteropHelper(window).Handle;
                var oWp = LoadPosition(windowPersistName);
                // No saved value, or one shorter than the struct, leaves the window as it is.
                if (oWp == null)
                    return;
                var wp = (WINDOWPLACEMENT)oWp;
                // The native call reads length to learn the struct size, so it is set to 44 here
                // rather than taken from the stored bytes, and flags are cleared.
                wp.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                wp.flags = 0;
                // A saved minimized state (2) becomes normal (1) so the window does not reopen
                // minimized; any other show command, such as maximized, is applied as saved.
                wp.showCmd = (wp.showCmd == SwShowMinimized ? SwShowNormal : wp.showCmd);
                SetWindowPlacement(hWnd, ref wp);
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Applies a saved placement by the same steps as RestorePlacement.
        /// </summary>
        public static void RestoreOnlyPlacement(string windowPersistName, Window window, double aWidth, double aHeight)
        {
            try
            {
                var hWnd = new WindowInteropHelper(window).Handle;
                var oWp = LoadPosition(windowPersistName);
                if (oWp == null)
                    return;
                var wp = (WINDOWPLACEMENT)oWp;
                wp.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                wp.flags = 0;

                wp.showCmd = (wp.showCmd == SwShowMinimized ? SwShowNormal : wp.showCmd);

                SetWindowPlacement(hWnd, ref wp);

            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                throw;
            }
        }

        private static object LoadPosition(string windowPersistName)
        {
            try
            {
                // Only a binary value is turned back into a struct. A missing value, or one of
                // another type, gives null, which callers read as nothing saved.
                if (RegistryUtils.ReadRegistryValue("WinPos\\", windowPersistName, null) is byte[] state)
                    return RawDeserializeEx(state, typeof(WINDOWPLACEMENT));

            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                throw;
            }
            return null;
        }

        private static void StorePosition(string windowPersistName, object windowPlace)
        {
            try
            {
                var state = RawSerializeEx(windowPlace);

                RegistryUtils.WriteRegistryValue("WinPos\\", windowPersistName, state, RegistryValueKind.Binary);

            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns null when rawData is shorter than the native size of type, so a truncated
        /// registry value never reads past the array. Pinning keeps the array from moving while
        /// PtrToStructure copies out of it.
        /// </summary>
        internal static object RawDeserializeEx(byte[] rawData, Type type)
        {
            if (Marshal.SizeOf(type) > rawData.Length)
                return null;

            var handle = GCHandle.Alloc(rawData, GCHandleType.Pinned);
            var rawObject = Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);

            handle.Free();
            return rawObject;
        }

        internal static byte[] RawSerializeEx(object anything)
        {
            var rawSize = Marshal.SizeOf(anything);

            var rawData = new byte[rawSize];

            var handle = GCHandle.Alloc(rawData, GCHandleType.Pinned);
            var buffer = handle.AddrOfPinnedObject();

            // Passing false tells the marshaller the fresh buffer holds no earlier structure whose
            // contents need releasing.
            Marshal.StructureToPtr(anything, buffer, false);

            handle.Free();
            return rawData;
        }
    }
}
