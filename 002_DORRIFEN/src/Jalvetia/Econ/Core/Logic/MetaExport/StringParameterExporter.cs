/*
 * Turns a string parameter's current value into a zero-terminated UTF-8 byte stream.
 */
namespace Jalvetia.Econ.Core.Logic.MetaExport
{
    using System;
    using System.IO;
    using System.Text;

    public static class StringParameterExporter
    {
        internal static void SerializeStringParameter(Jalvetia.Econ.Core.DataModel.StringParameter aStringParameter, out MemoryStream stream)
        {
            // Stays null if anything below throws, for example when ActualValue is null.
            stream = null;
            try
            {
                byte[] byteArray = StringToByteArray(aStringParameter.ActualValue);
                // Grows the array by one so that a terminating zero byte follows the text; "AB"
                // becomes 65, 66, 0.
                Array.Resize<byte>(ref byteArray, byteArray.Length + 1);
                byteArray[byteArray.Length - 1] = 0;
                stream = new MemoryStream(byteArray);
            }
            catch (Exception)
            {
            }
        }

        private static byte[] StringToByteArray(string aString)
        {
            return Encoding.UTF8.GetBytes(aString);
        }
    }
}
