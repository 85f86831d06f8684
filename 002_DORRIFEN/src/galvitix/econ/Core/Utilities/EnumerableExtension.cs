namespace galvitix.econ.Core.Utilities
{
    using System.Collections.Generic;
    using System.Linq;

    public static class EnumerableExtension
    {
        /// <summary>
        /// A copy of the sequence's elements, taken now; later changes to the source don't reach it.
        /// </summary>
        public static IEnumerable<T> Clone<T>(this IEnumerable<T> source)
        {
            return source.ToArray();
        }
    }
}
