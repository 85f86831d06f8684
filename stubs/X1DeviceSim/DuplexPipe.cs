// Stands in for the RFCOMM link between the program and an X1 device: two connected in-memory
// streams; what one end writes, the other end reads.
namespace X1DeviceSim
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    public static class DuplexPipe
    {
        /// <summary>
        /// Creates the two ends of a link: one for the program, one for the device.
        /// </summary>
        public static void Create(out Stream programEnd, out Stream deviceEnd)
        {
            var toDevice = new ByteQueue();
            var toProgram = new ByteQueue();
            programEnd = new PipeEnd(toProgram, toDevice);
            deviceEnd = new PipeEnd(toDevice, toProgram);
        }

        private class ByteQueue
        {
            private readonly Queue<byte> _bytes = new Queue<byte>();
            private bool _closed;

            public void Add(byte[] buffer, int offset, int count)
            {
                lock (_bytes)
                {
                    for (int i = 0; i < count; i++)
                    {
                        _bytes.Enqueue(buffer[offset + i]);
                    }

                    Monitor.PulseAll(_bytes);
                }
            }

            public int Take(byte[] buffer, int offset, int count)
            {
                lock (_bytes)
                {
                    while (_bytes.Count == 0 && !_closed)
                    {
                        Monitor.Wait(_bytes);
                    }

                    int n = 0;
                    while (n < count && _bytes.Count > 0)
                    {
                        buffer[offset + n++] = _bytes.Dequeue();
                    }

                    return n;
                }
            }

            public void Close()
            {
                lock (_bytes)
                {
                    _closed = true;
                    Monitor.PulseAll(_bytes);
                }
            }
        }

        /// <summary>
        /// One end: Read blocks until data comes, and returns 0 once either end is closed.
        /// </summary>
        private class PipeEnd : Stream
        {
            private readonly ByteQueue _in;
            private readonly ByteQueue _out;

            public PipeEnd(ByteQueue incoming, ByteQueue outgoing)
            {
                _in = incoming;
                _out = outgoing;
            }

            public override bool CanRead => true;

            public override bool CanSeek => false;

            public override bool CanWrite => true;

            public override long Length => throw new NotSupportedException();

            public override long Position
            {
                get => throw new NotSupportedException();
                set => throw new NotSupportedException();
            }

            public override int Read(byte[] buffer, int offset, int count) => _in.Take(buffer, offset, count);

            public override void Write(byte[] buffer, int offset, int count) => _out.Add(buffer, offset, count);

            public override void Flush()
            {
            }

            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

            public override void SetLength(long value) => throw new NotSupportedException();

            protected override void Dispose(bool disposing)
            {
                _in.Close();
                _out.Close();
                base.Dispose(disposing);
            }
        }
    }
}
