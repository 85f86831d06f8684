/*
 * Represents a four-part version number, Major.Minor.Release.Build, that can be parsed from and
 * printed to dotted text and compared part by part.
 */
namespace DORRIFEN.Utilities
{
    public class Version
    {
        public uint Major { get; set; }
        public uint Minor { get; set; }
        public uint Release { get; set; }
        public uint Build { get; set; }

        public static bool IsVersionNewer(Version currentVersion, Version newVersion)
        {
            if (currentVersion.Major < newVersion.Major)
                return true;
            if (currentVersion.Major > newVersion.Major)
                return false;
            if (currentVersion.Minor < newVersion.Minor)
                return true;
            if (currentVersion.Minor > newVersion.Minor)
                return false;
            if (currentVersion.Release < newVersion.Release)
                return true;
            if (currentVersion.Release > newVersion.Release)
                return false;
            if (currentVersion.Build < newVersion.Build)
                return true;
            return false;
        }

        public static bool IsVersionEquals(Version currentVersion, Version checkVersion)
        {
            var equal = true;

            if (currentVersion.Major != checkVersion.Major)
                equal = false;
            else if (currentVersion.Minor != checkVersion.Minor)
                equal = false;
            else if (currentVersion.Release != checkVersion.Release)
                equal = false;
            else if (currentVersion.Build != checkVersion.Build)
                equal = false;

            return equal;
        }

        /// <summary>
        /// Parts missing from the string stay 0 and parts past the fourth are ignored, so "2.5"
        /// gives 2.5.0.0. An empty, negative or non-numeric part, as in "1..2", makes uint.Parse
        /// throw.
        /// </summary>
        public static Version FromString(string versionString)
        {
            var ver = new Version();

            var verSegs = versionString.Split('.');
            if (verSegs.Length > 0)
                ver.Major = uint.Parse(verSegs[0]);
            if (verSegs.Length > 1)
                ver.Minor = uint.Parse(verSegs[1]);
            if (verSegs.Length > 2)
                ver.Release = uint.Parse(verSegs[2]);
            if (verSegs.Length > 3)
                ver.Build = uint.Parse(verSegs[3]);
            return ver;
        }

        /// <summary>
        /// Always prints all four parts, so the output parses back through FromString to the same
        /// version.
        /// </summary>
        public override string ToString()
        {
            return Major + "." + Minor + "." + Release + "." + Build;
        }
    }
}
