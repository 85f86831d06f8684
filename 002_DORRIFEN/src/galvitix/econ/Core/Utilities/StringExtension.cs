using System.Text;

namespace galvitix.econ.Core.Utilities
{
    public static class StringExtension
    {
        /// <summary>
        /// The UTF-8 bytes of the string, as the data blocks store names.
        /// </summary>
        public static byte[] ConvertToByteArray(this string aText)
        {
            return Encoding.UTF8.GetBytes(aText);
        }
    }
}
