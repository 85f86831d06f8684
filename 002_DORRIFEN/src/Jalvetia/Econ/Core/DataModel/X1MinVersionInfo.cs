namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// The lowest version of each programming tool that the device's main application supports
    /// </summary>
    public class X1MinVersionInfo
    {
        public uint DorriFen_Major { get; set; }

        public uint DorriFen_Minor { get; set; }

        public uint Econi_Major { get; set; }

        public uint Econi_Minor { get; set; }

        public uint EconA_Major { get; set; }

        public uint EconA_Minor { get; set; }

        public uint Hhp1313_Major { get; set; }

        public uint Hhp1313_Minor { get; set; }
    }
}
