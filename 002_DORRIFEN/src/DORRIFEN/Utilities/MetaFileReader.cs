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
        /// The version of the firmware package at the path (by default the downloaded one); 0.0.0
        /// when there is none. A package that can't be read throws (see XfpFile).
        /// </summary>
        public static Version ReadLocalXfpVersion(string path = null)
        {
            path = path ?? EconEnvironment.EconFirmwarePackageBinFilePath;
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
        /// The version (as Major) of the downloaded seat presets; 0 when there are none. Presets
        /// that can't be read throw.
        /// </summary>
        public static Version ReadLocalSeatPresetsVersion()
        {
            var path = EconEnvironment.EconSeatPresetsBinFilePath;
            uint version = 0;
            if (File.Exists(path))
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                {
                    MetaProtoImporter.DoDeserializeSeatPresetFileTodataModel(stream, out version);
                }
            }

            return new Version { Major = version };
        }
    }
}
