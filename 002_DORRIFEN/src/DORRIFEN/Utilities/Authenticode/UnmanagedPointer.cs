/*
 * Owns one native memory block along with the way it was allocated. It frees the block with the
 * matching Marshal call when disposed or, failing that, when finalized. Callers pass the wrapper
 * wherever an IntPtr is expected through the implicit conversion.
 */
using System;
using System.Runtime.InteropServices;

namespace DORRIFEN.Utilities.Authenticode
{ 
    internal sealed class UnmanagedPointer : IDisposable
    {
        private IntPtr _pointer;
        private readonly AllocMethod _allocMethod;

        internal UnmanagedPointer(IntPtr ptr, AllocMethod method)
        {
            _allocMethod = method;
            _pointer = ptr;
        }

        public static implicit operator IntPtr(UnmanagedPointer unmanagedPointer)
        {
            return unmanagedPointer._pointer;
        }

        ~UnmanagedPointer()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (_pointer != IntPtr.Zero)
            {
                if (_allocMethod == AllocMethod.HGlobal)
                {
                    Marshal.FreeHGlobal(_pointer);
                }
                else if (_allocMethod == AllocMethod.CoTaskMem)
                {
                    Marshal.FreeCoTaskMem(_pointer);
                }
                // Zeroing the field makes a second Dispose, or the finalizer after Dispose, skip
                // the free, so the block is released at most once.
                _pointer = IntPtr.Zero;
            }
            if (disposing)
                GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
