namespace Jalvetia.Econ.Branding.Logic.Process
{
    /// <summary>
    /// The brand read from the connected device's branding block
    /// </summary>
    public class ActiveBrand
    {
        public uint Id { get; set; }
        public uint Year { get; set; }
        public uint Month { get; set; }
        public uint Day { get; set; }
        public uint BrandingSerial { get; set; }
    }
}
