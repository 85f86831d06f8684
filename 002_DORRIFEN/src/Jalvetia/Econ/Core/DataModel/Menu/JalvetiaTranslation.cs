using System;

namespace Jalvetia.Econ.Core.DataModel.Menu
{
    /// <summary>
    /// Meanings of the flag bits of the menu tree's nodes
    /// </summary>
    public static class JalvetiaTranslation
    {
        [Flags]
        public enum TrnMenuNodeFlags : uint
        {
            /// <summary>
            /// The node's leaves are shown as one table
            /// </summary>
            TrnFlagIsTable = 0x0001
        }
    }
}
