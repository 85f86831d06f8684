#region

using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.DataModel;
using System.Collections.Generic;
using System.IO;
using jalvetia.ex1.logicalMaster.errorHandling;

#endregion

namespace Core.Logic.XPAHandler.Logic
{
    /// <summary>
    /// Holds everything read from or written to one controller configuration file; every member is
    /// a settable property, so any of them may be null until filled.
    /// </summary>
    public class XpaContents
    {
        public XpaHeaderDataBlock XpaHeaderDataBlock { get; set; }

        public XpaFactoryDefaultsHeaderDataBlock XpaFactoryHeaderDataBlock { get; set; }

        /// <summary>
        /// Generate/Compare a set of Network topology diagnostic information.
        /// Can be set from an embedded Xpa, optionally set a generated network topology
        /// array from a generated Xpa, or managed during Multi-X1 operations.
        /// This is a viable means to compare user's file to current state at programming
        /// time for Multi-X1.
        /// </summary>
        public X1TopoDevice[] NetTopoDevs { get; set; }

        public ParameterValueDataContainer ParameterValueDataContainer { get; set; }

        public PatchParameterValueDataContainer PatchParameterValueDataContainer { get; set; }

        public ParameterValueDataContainer MonitorValueDataContainer { get; set; }

        /// <summary>
        /// Binary data blocks keyed by a uint, each held as a separate stream.
        /// </summary>
        public Dictionary<uint, MemoryStream> ByteArrays { get; set; }

        /// <summary>
        /// Collected rather than thrown, so loading can continue when the file has compatibility
        /// problems.
        /// </summary>
        public List<Exception> Exceptions { get; set; } // set if compatibility issues occured

        public string Version { get; set; }

        internal SystemLanguageStorage TextContainer { get; set; }
    }
}
