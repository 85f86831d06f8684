/*
 * Ranks a remote connection from Good through Slow and VerySlow to Bad.
 */
namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Client
{
    public enum ConnectionQuality
    {
        Good,
        Slow,
        VerySlow,
        Bad
    }
}
