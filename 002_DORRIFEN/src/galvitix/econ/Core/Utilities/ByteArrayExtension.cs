/*
 * Concatenates any number of byte arrays into a single newly allocated array.
 */
using System;

namespace galvitix.econ.Core.Utilities
{
    public static class ByteArrayExtension
    {
        /// <summary>
        /// Joins the arrays, in order, into one new array.
        /// </summary>
        public static byte[] Combine(params byte[][] arrays)
        {
            // The first pass sums the lengths so the result is allocated once: {1,2} and {3} give
            // a length of 3 and then {1,2,3}, and no arrays at all give an empty array.
            int length = 0;
            foreach (byte[] array in arrays)
            {
                length += array.Length;
            }

            byte[] result = new byte[length];
            int offset = 0;
            foreach (byte[] array in arrays)
            {
                Buffer.BlockCopy(array, 0, result, offset, array.Length);
                offset += array.Length;
            }
            return result;
        }
    }
}
