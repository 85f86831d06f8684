/*
 * Declares bulk reads that return byte arrays keyed by the requested uint and bulk writes of uint
 * values, both reporting through BackgroundWorker event handler types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Jalvetia.Econ.Core.Comm
{
  public interface IBulkInterface
  {
    Dictionary<UInt32, Byte[]> GetGobexValues(List<UInt32> values, ProgressChangedEventHandler progress);

    void WriteGobexValues(Dictionary<UInt32, UInt32> values, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed);
  }
}
