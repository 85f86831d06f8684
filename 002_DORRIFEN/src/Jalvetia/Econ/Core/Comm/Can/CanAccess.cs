/*
 * Declares two callback signatures: one passes a status error message, the other a list of
 * preloaded error files.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Core.Comm.Monitors;
using System;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;

namespace Jalvetia.Econ.Core.Comm.Can
{
  public delegate void CanAccessStatusErrorEvent(String aMessage);

  public delegate void ErrorFilesLoadingEvent(List<FilePreloadContent> aErrorFileList);
}
