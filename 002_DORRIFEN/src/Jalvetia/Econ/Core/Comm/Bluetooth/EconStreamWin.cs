namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// The Bluetooth connection's stream as the workers use it: writes go straight to the client
    /// stream; a read waits at most <see cref="ReadTimeout"/> and returns 0 when nothing came, so a
    /// worker polling for its reply can still see its timeout. A read not finished in time stays
    /// pending and its bytes are handed to the next read, so nothing is lost between workers.
    /// The end of the client stream is reported as an IOException.
    /// </summary>
    public class EconStreamWin : Stream
    {
        private readonly object _readLock = new object();

        private readonly byte[] _pendingBuffer = new byte[4096];

        private Task<int> _pendingRead;

        private int _readTimeout = 50;

        private int _writeTimeout = -1;

        public EconStreamWin(Stream clientStream)
        {
            ClientStream = clientStream;
        }

        public Stream ClientStream { get; }

        public override bool CanRead => ClientStream.CanRead;

        public override bool CanSeek => false;

        public override bool CanWrite => ClientStream.CanWrite;

        public override bool CanTimeout => true;

        public override int ReadTimeout
        {
            get => _readTimeout;
            set => _readTimeout = value;
        }

        public override int WriteTimeout
        {
            get => _writeTimeout;
            set => _writeTimeout = value;
        }

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (_readLock)
            {
                if (_pendingRead == null)
                {
                    _pendingRead = ClientStream.ReadAsync(_pendingBuffer, 0, Math.Min(count, _pendingBuffer.Length));
                }

                if (!_pendingRead.Wait(_readTimeout))
                {
                    return 0;
                }

                var read = _pendingRead.Result;
                _pendingRead = null;
                if (read == 0)
                {
                    throw new IOException("The Bluetooth connection was closed.");
                }

                Array.Copy(_pendingBuffer, 0, buffer, offset, read);
                return read;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            ClientStream.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            ClientStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
