using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

namespace GalviTix.CanOpen
{

     /**
     * It is pinned if constructed with a buffer or a buffer size.  Pinning is needed 
     * when the actual buffer is to be accessed.  If it is accessed from C#, the buffer variable
     * probably suffices, as it should be a reference to the buffer.  For C++ code the
     * internally saved reference is probably needed.
     */
    public sealed class SdoBuffer : IDisposable
    {
        private Byte[] buffer_;
        private System.IntPtr bufferPointer_;

        public SdoBuffer(Byte[] buffer)
        {
            buffer_ = buffer;
            pinningHandle_ = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            bufferPointer_ = pinningHandle_.AddrOfPinnedObject();
        }

        public SdoBuffer(int bufferSize)
        {
            // A negative size throws before any handle is allocated.
            Byte[] buffer = new Byte[bufferSize];
            buffer_ = buffer;
            pinningHandle_ = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            bufferPointer_ = pinningHandle_.AddrOfPinnedObject();
        }

        public SdoBuffer() { }

        void OnRelease()
        {
            Cleanup();
        }


        public Byte[] Buffer
        {
            get
            {
                return buffer_;
            }
            set
            {
                // Setting a new array neither pins it nor updates BufferPointer, which still holds
                // the address taken at construction.
                buffer_ = value;
            }
        }

        public System.IntPtr BufferPointer
        {
            get
            {
                return bufferPointer_;
            }
            set
            {
                bufferPointer_ = value;
            }

        }

        void Cleanup()
        {
            // The guard makes Cleanup repeatable: a second Dispose, or an instance built without a
            // buffer, has no allocated handle, and freeing one would throw.
            if (pinningHandle_.IsAllocated)
            {
                pinningHandle_.Free();

            }
            // The address is cleared because the array may move once unpinned, so the old address
            // must not reach native code.
            bufferPointer_ = IntPtr.Zero;

        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                OnRelease();
            }
            else
            {
                Cleanup();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected System.Runtime.InteropServices.GCHandle pinningHandle_;

    }
}
