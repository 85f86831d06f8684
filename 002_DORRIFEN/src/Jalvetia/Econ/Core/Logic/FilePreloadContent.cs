using System.Linq;

namespace Jalvetia.Econ.Core.Logic
{
    /// <summary>
    /// A file to load, with its content and whether it came from the memory cache.
    /// </summary>
    public class FilePreloadContent
    {
        /// <summary>
        /// Convenient way for referencing the file
        /// </summary>
        public string Id { get; set; }

        public string Filename { get; set; }

        /// <summary>
        /// Skip error messages if the file does not exist
        /// </summary>
        public bool SkipErrorMessage { get; set; }

        public byte[] Content { get; set; }

        // Tells if the file got loaded from memory cache
        public bool LoadedFromCache { get; set; }

        /// <summary>
        /// Shows the file name, for example in lists and the debugger.
        /// </summary>
        public override string ToString()
        {
            return this.Filename;
        }
    }

    /// <summary>
    /// Holds text fields for the language list, data paths and files used to load a configuration.
    /// </summary>
    public class GobexPreloadInfos
    {
        public string AvailLangs { get; set; }

        public string ParamMeta { get; set; }

        public string TxtPath { get; set; }

        public string HlpPath { get; set; }

        public string BaseMenutree { get; set; }

        public string SeatPresets { get; set; }

        public string ErrorData { get; set; }

        public string MonitorData { get; set; }

        public string MonitorTree { get; set; }

        public string SysFnct { get; set; }

        public string DefaultParams { get; set; }

        public string PhotoAlbumPath { get; set; }

        public string XfwListPath { get; set; }
    }
}
