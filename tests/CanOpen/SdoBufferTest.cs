/*
 * Checks that SdoBuffer pins its byte array for native access. The pointer survives a forced
 * collection, equals the address of the array's first element and reads its bytes. Buffer returns
 * the same array. Dispose clears the pointer and can be called a second time without throwing.
 */
using System;
using System.Runtime.InteropServices;
using GalviTix.CanOpen;
using NUnit.Framework;

namespace DORRIFEN.Tests.CanOpen
{
    [TestFixture]
    public class SdoBufferTest
    {
        [Test]
        public void BufferStaysPinnedUntilDispose()
        {
            var bytes = new byte[] { 1, 2, 3, 4 };
            var sdoBuffer = new SdoBuffer(bytes);
            IntPtr address = sdoBuffer.BufferPointer;

            // A collection can move an array that is not pinned, which would make the address
            // comparison below fail.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            Assert.AreEqual(Marshal.UnsafeAddrOfPinnedArrayElement(bytes, 0), address);
            // Offset 2 holds the third byte of {1, 2, 3, 4}, which is 3.
            Assert.AreEqual(3, Marshal.ReadByte(sdoBuffer.BufferPointer, 2));
            Assert.AreSame(bytes, sdoBuffer.Buffer);

            sdoBuffer.Dispose();
            Assert.AreEqual(IntPtr.Zero, sdoBuffer.BufferPointer);
            Assert.DoesNotThrow(sdoBuffer.Dispose);
        }
    }
}
