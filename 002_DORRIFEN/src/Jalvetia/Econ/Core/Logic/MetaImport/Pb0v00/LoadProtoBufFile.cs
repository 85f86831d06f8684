/*
 * Unpacks a meta file body. It reads a fixed header of 32-bit fields, checks the lengths and CRCs
 * the header declares, inflates the Deflate-compressed payload and returns the raw bytes. The
 * caller must already have consumed the file's leading 4-byte magic, so reading starts at the
 * update number. The protobuf magic found in the header is returned so the caller can check it
 * against the message type it expects.
 */
namespace Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00
{
    using System;
    using System.IO;

    using galvitix.econ.Core.Utilities;
    using Jalvetia.Econ.Core.Utilities;

    public static class LoadProtoBufFile
    {
        /// <summary>
        /// Every rule violation throws ArgumentException, and BitConverter decodes each field in
        /// the platform's byte order.
        /// </summary>
        public static byte[] DoLoadNewGenFile(MemoryStream memStream, out uint protobufMagic, out uint updateNo)
        {
            byte[] temp = new byte[4];
            memStream.Read(temp, 0, 4);
            // read & save update number (4 Bytes)
            updateNo = BitConverter.ToUInt32(temp, 0);

            // read & ignore generation (4 Bytes)
            memStream.Read(temp, 0, 4);

            // read & save the magic for checking the message type inside of this class
            memStream.Read(temp, 0, 4);
            protobufMagic = BitConverter.ToUInt32(temp, 0);

            // read & check CryptoOption (4 Bytes)
            memStream.Read(temp, 0, 4);
            // Two 4-byte words are read for this field, and only the second one must be zero.
            memStream.Read(temp, 0, 4);
            if (BitConverter.ToUInt32(temp, 0) != 0)
            {
                throw new ArgumentException("Meta file CryptoOption field not yet supported <> 0!");
            }

            // read & dummy (4 Bytes)
            memStream.Read(temp, 0, 4);
            // read & Reserved (4 Bytes)
            memStream.Read(temp, 0, 4);
            // read & save ComprDataLength (4 Bytes)
            memStream.Read(temp, 0, 4);
            int comprlength = BitConverter.ToInt32(temp, 0);
            // The compressed length must be 10 to 524288 bytes (512 KiB), and the raw length below
            // is capped at 921600 (900 KiB).
            if (comprlength < 10 || comprlength > (512 * 1024))
            {
                throw new ArgumentException(string.Format("Meta file ComprDataLength invalid [{0}] !", comprlength));
            }
            // read & save CRC of Data (4 Bytes)
            memStream.Read(temp, 0, 4);
            uint comprcrc = BitConverter.ToUInt32(temp, 0);

            // read & save RawDataLength (4 Bytes)
            memStream.Read(temp, 0, 4);
            int rawlength = BitConverter.ToInt32(temp, 0);
            if (rawlength < 10 || rawlength > (900 * 1024))
            {
                throw new ArgumentException(string.Format("Meta file RawDataLength invalid [{0}] !", rawlength));
            }
            // read & save CRC of raw data (4 Bytes)
            memStream.Read(temp, 0, 4);
            uint rawcrc = BitConverter.ToUInt32(temp, 0);

            temp = new byte[comprlength];
            // read & extract the compressed data
            memStream.Read(temp, 0, comprlength);
            // The CRC covers exactly comprlength bytes of compressed data and is checked before
            // any inflation is tried.
            if (Crc32.Compute(temp) != comprcrc)
            {
                throw new ArgumentException("CRC (compressed real data) does not match!");
            }

            // The capacity is the declared raw length plus 16 KiB of slack, so CopyTo rarely has
            // to regrow the buffer.
            MemoryStream deCompressStream = new MemoryStream(rawlength + 16384);
            using (MemoryStream destrStream = new MemoryStream(temp, false))
            {
                destrStream.Position = 0;
                using (var decompressionStream = new System.IO.Compression.DeflateStream(destrStream, System.IO.Compression.CompressionMode.Decompress, true))
                {
                    decompressionStream.CopyTo(deCompressStream, 65536);
                }
            }

            temp = deCompressStream.ToArray();
            // Output longer than rawlength is accepted here, but the CRC below is then computed
            // over all of it.
            if (temp.Length < rawlength)
            {
                throw new ArgumentException("Length (after decompress) does not match!");
            }

            if (Crc32.Compute(temp) != rawcrc)
            {
                throw new ArgumentException("CRC (after decompress) does not match!");
            }

            return temp;
        }
    }
}
