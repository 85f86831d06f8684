namespace DORRIFEN.Logic
{
    /// <summary>
    /// Which menu trees (keyed by menu level, bit n = level n) a clone at an access level reads: the access level's own tree.
    /// </summary>
    public static class CloneStringTable
    {
        public static readonly int[] AccessLevelMap =
        {
            1 << 0, 1 << 1, 1 << 2, 1 << 3, 1 << 4, 1 << 5, 1 << 6, 1 << 7,
            1 << 8, 1 << 9, 1 << 10, 1 << 11, 1 << 12, 1 << 13, 1 << 14, 1 << 15
        };
    }
}
