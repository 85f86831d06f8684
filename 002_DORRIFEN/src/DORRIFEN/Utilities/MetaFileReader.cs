using System.IO;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;
using X1FlashWriterLib.Core;

namespace DORRIFEN.Utilities
{
    /// <summary>
    /// Reads the versions of the files the web update downloaded into its folder.
    /// </summary>
    public static class MetaFileReader
    {
        /// <summary>
        /// The version of the downloaded firmware package; 0.0.0 when there is none. A package
        /// that can't be read throws (see XfpFile).
        /// </summary>
        public static Version ReadLocalXfpVersion()
        {
            var path = EconEnvironment.EconFirmwarePackageBinFilePath;
            if (!File.Exists(path))
            {
                return new Version();
            }

            using (var stream = File.OpenRead(path))
            {
                var parts = new XfpFile(path, stream).GetVersion().Split('.');
                return new Version { Major = uint.Parse(parts[0]), Minor = uint.Parse(parts[1]), Release = uint.Parse(parts[2]) };
            }
        }

        /// <summary>
        /// The update number of the downloaded seat presets, as the major version; 0.0.0 when there are none.
        /// </summary>
        public static Version ReadLocalSeatPresetsVersion()
        {
            var path = EconEnvironment.EconSeatPresetsBinFilePath;
            if (!File.Exists(path))
            {
                return new Version();
            }

            MetaProtoImporter.DoDeserializeSeatPresetFileTodataModel(new MemoryStream(File.ReadAllBytes(path), false), out uint updateNo);
            return new Version { Major = updateNo };
        }
    }
}
