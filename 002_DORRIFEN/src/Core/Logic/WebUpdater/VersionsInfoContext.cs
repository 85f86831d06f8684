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
    }
}
