namespace Jalvetia.Econ.Core.Logic
{
    /// <summary>
    /// A picture of the photo album with its file data and its state in the album manager
    /// </summary>
    public class ImageData
    {
        public string ImageName { get; set; }

        public string InternalFileName { get; set; }

        public byte[] RawData { get; set; }

        public bool HasChanged { get; set; }

        public bool IsSelected { get; set; }

        public bool IsEnabled { get; set; }
    }
}
