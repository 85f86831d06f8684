/*
 * Declares the device access contract: removing directories and files, reading and writing binary
 * blocks addressed by a uint id, and reading, writing or bulk-loading parameter values through
 * completion and progress callbacks.
 */
using System.ComponentModel;
using Jalvetia.RemoteControl;
using Jalvetia.Econ.Core.DataModel;


namespace DORRIFEN.Core.Comm
{
   public interface ICommunication
   {
      void CancelLastParamRead();

      bool RemoveDirectory(string aDirectory);
      bool DeleteFile(string listPath);
      /// <summary>
      /// The bytes come back as the return value, so progress can only be reported while this call
      /// runs.
      /// </summary>
      byte[] DoReadGobexBinary(uint guid, ProgressChangedEventHandler progress);
      bool DoWriteGobexBinary(uint guid, byte[] data, ProgressChangedEventHandler progress);
      /// <summary>
      /// Returns nothing, so the outcome of the write reaches the caller only through completed.
      /// </summary>
      void DoWriteGobexValue(BaseParameter param, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress);
      void DoReadGobexValue(BaseParameter param, RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress);
      void DoLoadGobexValues(RunWorkerCompletedEventHandler completed, ProgressChangedEventHandler progress, ModelRoot dataModelLoaded);
   }
}
