namespace Core.Logic.WebUpdater
{
    /// <summary>
    /// An object for passing firmware version information.
    /// </summary>
    public class VersionsInfoContext
    {
        /// <summary>
        /// Plain holder for firmware version numbers; no range or consistency between the parts and
        /// VersionString is enforced.
        /// </summary>
        public uint MajorVersion
        {
            get;
            set;
        }

        public uint MinorVersion
        {
            get;
            set;
        }

        public uint ReleaseVersion
        {
            get;
            set;
        }

        public uint Tag
        {
            get;
            set;
        }

        public string VersionString 
        {
            get;
            set;
        }

        /// <summary>
        /// Compares major, minor and release: 0 when equal, 1 when aFirst is newer, 2 when aFirst
        /// is older than aSecond. A missing version (null) counts as 0.0.0.
        /// </summary>
        public static int CompareVersions(VersionsInfoContext aFirst, VersionsInfoContext aSecond)
        {
            aFirst = aFirst ?? new VersionsInfoContext();
            aSecond = aSecond ?? new VersionsInfoContext();
            var first = new[] { aFirst.MajorVersion, aFirst.MinorVersion, aFirst.ReleaseVersion };
            var second = new[] { aSecond.MajorVersion, aSecond.MinorVersion, aSecond.ReleaseVersion };
            for (var i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return first[i] > second[i] ? 1 : 2;
                }
            }

            return 0;
        }

        /// <summary>
        /// Turns a relation of a patch job ("=", ">" or "<", the device against the job) into the
        /// code CompareVersions returns for it; -1 for anything else.
        /// </summary>
        public static int ConvertVersionRelation(string aRelation)
        {
            switch (aRelation?.Trim())
            {
                case "=":
                    return 0;
                case ">":
                    return 1;
                case "<":
                    return 2;
                default:
                    return -1;
            }
        }

        public bool VersionEqual(VersionsInfoContext aOther)
        {
            return aOther != null && CompareVersions(this, aOther) == 0;
        }

        public override string ToString()
        {
            return MajorVersion + "." + MinorVersion + "." + ReleaseVersion;
        }
    }
}
