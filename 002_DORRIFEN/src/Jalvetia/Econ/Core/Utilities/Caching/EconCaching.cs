namespace Jalvetia.Econ.Core.Utilities.Caching
{
    /// <summary>
    /// The cache of files read from the controller, kept in the folder of FileCaching.
    /// </summary>
    public class EconCaching : IEconCaching
    {
        public void ClearCache()
        {
            FileCaching.Clear();
        }
    }
}
