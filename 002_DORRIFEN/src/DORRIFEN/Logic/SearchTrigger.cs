namespace DORRIFEN.Logic
{
    /// <summary>
    /// The text the user searches the menu and monitor trees for; cleared when the shown data changes.
    /// </summary>
    public static class SearchTrigger
    {
        private static string _searchItem = string.Empty;

        public static string SetSearchItem
        {
            set { _searchItem = value ?? string.Empty; }
        }

        public static void Reset()
        {
            _searchItem = string.Empty;
        }
    }
}
