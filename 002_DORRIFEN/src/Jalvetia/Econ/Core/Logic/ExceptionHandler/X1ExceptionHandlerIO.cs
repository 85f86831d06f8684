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
    /// Reads and Writes X1 Exception
    /// </summary>
    public class X1ExceptionHandlerIO : X1ErrorMessageHandler
    {
        /// <summary>
        /// Reads the ex1 exception from file.
        /// </summary>
        /// <param name="aFileName">Full name of the a file.</param>
        /// <returns></returns>
        public List<Exception> ReadX1ExceptionFromFile(string aFileName)
        {
            // Open the file, read the contents, and the close the file
            var rawData = File.ReadAllBytes(aFileName);

            // The returned list is newest first, and a read error is reported through OnReadError
            // with the records decoded so far rather than thrown.
            return GetExceptionData(rawData, aFileName);
        }

        /// <summary>
        /// Writes the ex1 exception to file.
        /// </summary>
        /// <param name="aFileName">Full name of the a file.</param>
        /// <param name="aExceptionHistory">The a exception history.</param>
        public void WriteX1ExceptionToFile(string aFileName, ExceptionHistory aExceptionHistory)
        {
            try
            {
                // CreateNew throws if the file already exists, so an existing log is never
                // overwritten; that failure and any serialization failure are swallowed below.
                using (var exceptionFile = new FileStream(aFileName, FileMode.CreateNew))
                {
                    Serializer.Serialize(exceptionFile, aExceptionHistory);
                    exceptionFile.Flush();
                }
            }
            catch (System.Exception)
            {
                // Not able to write the exception to a file yet,
                //  well that would be exceptional wouldnt it!!
            }
        }
    }
}
