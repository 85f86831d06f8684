using System;
using System.Security.Cryptography;
using System.Text;

namespace Jalvetia.Econ.Core.Utilities
{
    public static class StringHashExtension
    {
        /// <summary>
        /// SHA-256 of the UTF-8 text as upper-case hex (the form an offline PIN is handed on in).
        /// </summary>
        public static string ToHash(this string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
