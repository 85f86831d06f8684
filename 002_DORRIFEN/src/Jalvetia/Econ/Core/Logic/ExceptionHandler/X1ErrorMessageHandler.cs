#region Using

using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using jalvetia.ex1.logicalMaster.errorHandling;
using Exception = jalvetia.ex1.logicalMaster.errorHandling.Exception;

#endregion

namespace Jalvetia.Econ.Core.Logic.ExceptionHandler
{
    /// <summary>
    /// Error Header for messages
    /// </summary>
    public class X1ErrorHandlerHeader
    {
        /// <summary>
        /// The magic byte
        /// </summary>
        public byte MagicByte;
        /// <summary>
        /// The format version
        /// </summary>
        public byte FormatVersion;
        /// <summary>
        /// The size
        /// </summary>
        public ushort Size;
    }


    /// <summary>
    /// Parses a buffer of back-to-back records, each a 4-byte header followed by a protobuf-encoded
    /// Exception of the size the header gives.
    /// </summary>
    public class X1ErrorMessageHandler
    {
        /// <summary>
        /// Length of the record header in bytes; the payload of each record starts this far past
        /// the record's offset.
        /// </summary>
        private const int STANDARDOFFSET = 4;
        private const uint MAGIC_NUMBER_ = 0x74657673;
        private const byte FILEMAGIC = 0xEC;   // 236;
        /// <summary>
        /// Set by GetX1ErrorHandlerHeader as a side effect, so it must be checked right after each
        /// header is parsed and before the next one is read.
        /// </summary>
        private bool _magicError;

        /// <summary>
        /// Raised with one of the ERROR_ codes below and the file name; only raised when a handler
        /// is attached.
        /// </summary>
        public event ReadErrorEvent OnReadError;

        public const int ERROR_DESERIALIZE = 1;
        public const int ERROR_FILEMAGIC = 2;
        public const int ERROR_MAGIC_NUMBER = 3;

        /// <summary>
        /// Reads the exceptions from file preload content.
        /// </summary>
        /// <param name="aErrorFileList">A error file list.</param>
        /// <returns></returns>
        public List<Exception> ReadExceptionsFromFilePreloadContent(List<FilePreloadContent> aErrorFileList)
        {
            var result = new List<Exception>();

            // A null list or an entry with null Content is skipped, so the result can be empty but
            // is never null.
            if (aErrorFileList != null)
            {
                foreach (var errorFile in aErrorFileList)
                {
                    if (errorFile.Content != null)
                    {
                        // Each file's records are already newest first, so the combined list is
                        // ordered newest first within each file but keeps the files in list order.
                        result.AddRange(GetExceptionData(errorFile.Content, errorFile.Filename));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the exception data.
        /// </summary>
        /// <param name="aRawData">A raw data.</param>
        /// <param name="aFileName">Name of the a file.</param>
        /// <returns></returns>
        public List<Exception> GetExceptionData(byte[] aRawData, string aFileName)
        {
            var done = false;
            var offset = 0;
            var tmpList = new List<Exception>();

            while (!done)
            {
                // An empty array ends at once and returns an empty list; every failure below
                // returns the records decoded so far, still in file order, not reversed.
                if (offset < aRawData.Length)
                {
                    // Fewer than 4 bytes left cannot hold a header, so trailing bytes are treated
                    // as a corrupt record.
                    if (aRawData.Length - offset < STANDARDOFFSET)
                    {
                        if (OnReadError != null)
                            OnReadError(ERROR_DESERIALIZE, aFileName);
                        return tmpList;
                    }

                    var headerRawData = BitConverter.ToUInt32(aRawData, offset);
                    var header = GetX1ErrorHandlerHeader(headerRawData);

                    if (_magicError)
                    {
                        if (OnReadError != null)
                            OnReadError(ERROR_FILEMAGIC, aFileName);
                        return tmpList;
                    }

                    // Guards the copy below: with 10 bytes left and Size 8, 8 > 10 - 4 fails the
                    // record.
                    if (header.Size > aRawData.Length - offset - STANDARDOFFSET)
                    {
                        if (OnReadError != null)
                            OnReadError(ERROR_DESERIALIZE, aFileName);
                        return tmpList;
                    }

                    // Get the rest of the Array, starting after the header, for size length
                    var contentData = new byte[header.Size];

                    // Buffer copy is faster than using the stream object
                    Buffer.BlockCopy(aRawData, offset + STANDARDOFFSET, contentData, 0, header.Size);

                    // Deserlize the content
                    var exception = new Exception();
                    var stream = new MemoryStream(contentData, 0, header.Size);
                    try
                    {
                        exception = Serializer.Deserialize<Exception>(stream);
                    }
                    catch
                    {
                        if (OnReadError != null)
                            OnReadError(ERROR_DESERIALIZE, aFileName);
                        return tmpList;
                    }

                    // A decoded record whose magicNumber does not match is dropped; with no
                    // OnReadError handler attached, reading then continues with the next record
                    // instead of stopping.
                    if (exception.magicNumber == MAGIC_NUMBER_)
                    {
                        var item = exception;
                        tmpList.Add(item);
                    }
                    else if (OnReadError != null)
                    {
                        OnReadError(ERROR_MAGIC_NUMBER, aFileName);

                        return tmpList;
                    }
                    
                    // Advances past header and payload: a record at offset 0 with Size 20 puts the
                    // next header at offset 24.
                    offset = offset + STANDARDOFFSET + header.Size;
                }
                else
                {
                    // We have gotten to the end of the array
                    done = true;
                }
            }

            // Records are stored oldest first, so reversing puts the newest on top.
            var result = new List<Exception>();
            // Lets re-order the exception sucht that the most recent on is on top
            for (var i = tmpList.Count - 1; i >= 0; i--)
            {
                result.Add(tmpList[i]);
            }

            return result;
        }
        /// <summary>
        /// Gets the X1 error handler header.
        /// </summary>
        /// <param name="aRawData">A raw data.</param>
        /// <returns></returns>
        private X1ErrorHandlerHeader GetX1ErrorHandlerHeader(uint aRawData)
        {
            var header = new X1ErrorHandlerHeader();

            // Convert the uInt32 to bytes and extract the header information and size
            var headerArray = BitConverter.GetBytes(aRawData);

            // BitConverter uses machine byte order; on a little-endian machine byte 0 is the low
            // byte of the uint, so the magic byte comes first in the file.
            header.FormatVersion = headerArray[1];
            header.MagicByte = headerArray[0];
            // Size is read as signed and cast back, so values above 32767 keep their full 16-bit
            // value.
            header.Size = (ushort)BitConverter.ToInt16(headerArray, 2);

            _magicError = (header.MagicByte != FILEMAGIC);

            return header;
        }
    }
}
