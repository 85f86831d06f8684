namespace Core.Logic.XpaHandler
{
    /// <summary>
    /// Raw content of a file together with its name.
    /// </summary>
    public class FileData
    {
        /// <summary>
        /// Name and raw bytes of one image taken from an album container.
        /// </summary>
        public byte[] RawData;
        public string Filename;
    }
}
