using Jalvetia.Drarodex.Output;

namespace DORRIFEN.Logic.RightToRepairService
{
    /// <summary>
    /// Something whose answers depend on an access level
    /// </summary>
    public interface IAccessLevel
    {
        EAccessLevel AccessLevel { get; set; }
    }
}
