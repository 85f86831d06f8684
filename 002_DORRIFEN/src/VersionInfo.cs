/// <summary>
/// Holds build metadata as string constants: source revision and local-change flag, build user and
/// machine, revision type with its label, and developer and test flags.
/// </summary>
public class VersionInfo
{
    public const string SvnRevision = "526256";
    public const string SvnLocalChanges = "1";
    public const string UserId = "BUILDUSER";
    public const string DeveloperFlag = "0";
    public const string MachineId = "BUILDHOST01";
    public const string RevisionType = "2";
    public const string RevisionTypeStr = "tag";
    public const string TestVersionFlag = "0";
    public const string TestVersionFlagStr = "";
}
