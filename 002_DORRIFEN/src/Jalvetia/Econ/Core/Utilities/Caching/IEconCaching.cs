namespace Jalvetia.Econ.Core.Utilities.Caching
{
    /// <summary>
    /// The cache of files read from the controller.
    /// </summary>
    public interface IEconCaching
    {
        void ClearCache();
    }
}
