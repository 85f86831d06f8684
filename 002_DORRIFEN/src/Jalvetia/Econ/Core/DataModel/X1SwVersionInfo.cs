namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Software version block of an X1 device
    /// </summary>
    public class X1SwVersionInfo
    {
        public uint Major { get; set; }

        public uint Minor { get; set; }

        public uint Release { get; set; }

        public uint Build { get; set; }

        public char[] UserId { get; set; }

        public string BuildDate { get; set; }

        public string BuildTime { get; set; }

        public uint IdentifierFlags { get; set; }

        public uint SvnRev { get; set; }

        public uint SvnFlags { get; set; }

        public uint SwGuid { get; set; }

        /// <summary>
        /// "Major.Minor.Build", the fields that version comparisons use
        /// </summary>
        public string GetShortVersionString()
        {
            return string.Format("{0}.{1}.{2}", Major, Minor, Build);
        }
    }
}
