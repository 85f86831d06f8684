namespace DORRIFEN.Logic
{
    /// <summary>
    /// The text the user searches the menu and monitor trees for; cleared when the shown data changes.
    /// </summary>
    public static class SearchTrigger
    {
        public static void Reset()
        {
        }
    }
}
