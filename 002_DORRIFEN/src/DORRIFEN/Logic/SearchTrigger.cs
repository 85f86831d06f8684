namespace DORRIFEN.Logic
{
    /// <summary>
    /// Told when the shown data changes (Reset); the search text itself is the search panel's, which
    /// keeps no search to clear here.
    /// </summary>
    public static class SearchTrigger
    {
        public static void Reset()
        {
        }
    }
}
