namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// The lowest version of each programming tool that the device's main application supports
    /// </summary>
    public class X1MinVersionInfo
    {
        public int DorriFen_Major { get; set; }

        public int DorriFen_Minor { get; set; }

        public int Econi_Major { get; set; }

        public int Econi_Minor { get; set; }

        public int EconA_Major { get; set; }

        public int EconA_Minor { get; set; }

        public int Hhp1313_Major { get; set; }

        public int Hhp1313_Minor { get; set; }
    }
}
