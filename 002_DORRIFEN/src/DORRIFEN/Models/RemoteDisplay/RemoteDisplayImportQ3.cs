/*
 * Binds the functions of the native RemoteDisplay-Q3.dll through P/Invoke, using cdecl and C++
 * decorated export names. These names must match the DLL's exports exactly, or the call fails when
 * first made. Only Init has an instance wrapper; the other imports are public statics called
 * directly.
 */
using System;
using System.Runtime.InteropServices;

namespace DORRIFEN.Models.RemoteDisplay
{
    public class RemoteDisplayImportQ3
    {
        [DllImport(@"RemoteDisplay-Q3.dll", EntryPoint = "?Init@@YAXPAUHWND__@@PAUHINSTANCE__@@KHHHH@Z", CallingConvention = CallingConvention.Cdecl)]
        public static extern void InitQ3(IntPtr hwnd, IntPtr hinstance, uint devUID, int posX, int posY, int sizeX, int sizeY);

        [DllImport(@"RemoteDisplay-Q3.dll", EntryPoint = "?Close@@YAXXZ", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseQ3();

        /// <summary>
        /// Passes a byte buffer with its length and returns the native function's int result.
        /// </summary>
        [DllImport(@"RemoteDisplay-Q3.dll", EntryPoint = "?UpdateViewTable@@YAHQAEK@Z", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.Int32 UpdateViewTableQ3(byte[] data, int len);

        [DllImport(@"RemoteDisplay-Q3.dll", EntryPoint = "?SetConfig@@YAXUDispConfig@@@Z", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetConfigQ3(DispConfig dc);

        [DllImport(@"RemoteDisplay-Q3.dll", EntryPoint = "?SetTextPath@@YAXQAEK@Z", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetTextPathQ3(byte[] data, int len);

        [DllImport(@"RemoteDisplay-Q3.dll", EntryPoint = "?GetViewVersion@@YAHXZ", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetViewVersionQ3();

        /// <summary>
        /// Forwards all arguments unchanged to the native InitQ3.
        /// </summary>
        public void Init(IntPtr hwnd, IntPtr hinstance, uint devUID, int posX, int posY, int sizeX, int sizeY)
        {
            InitQ3(hwnd, hinstance, devUID, posX, posY, sizeX, sizeY);
        }
    }
}
