using System;
using System.Globalization;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.Utilities.Security
{
    /// <summary>
    /// AES with a key built from this machine's C: volume serial number and processor ID.
    /// Ciphertext only decrypts where both values read the same.
    /// </summary>
    public class SimpleAES
    {
        #region Private Fields

        // 32-byte key placeholder
        private readonly byte[] _key = new byte[32];

        // 16-byte vector placeholder
        private readonly byte[] _vector = new byte[16];
        private readonly ICryptoTransform _encryptorTransform;
        private readonly ICryptoTransform _decryptorTransform;
        private readonly UTF8Encoding _utfEncoder;
        private readonly object _decryptProtector;
        private readonly object _encryptProtector;

        #endregion

        #region Constructor

        public SimpleAES()
        {
            _decryptProtector = new object();
            _encryptProtector = new object();
            //This is our encryption method
            //Create a new instance of the RijndaelManaged
            //class.  This generates a new key and initialization 
            //vector (IV).

            var rm = new RijndaelManaged();

            // Stays empty if the WMI query fails, and then only the processor ID goes into the
            // key.
            var hdSerialNo = new byte[0];
            try
            {
                var dsk = new ManagementObject(@"win32_logicaldisk.deviceid=""c:""");
                dsk.Get();
                hdSerialNo = Encoding.ASCII.GetBytes(dsk["VolumeSerialNumber"].ToString());
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e, "Unable to get VolumeSerialNumber");
            }


            var processorInfo = new byte[0];
            try
            {
                var mosProcessor =
                    new ManagementObjectSearcher("Select * From Win32_processor");
                // With several processors, the last one's ID is the one used.
                foreach (var o in mosProcessor.Get())
                {
                    var mo = (ManagementObject)o;
                    processorInfo = Encoding.ASCII.GetBytes(mo["ProcessorID"].ToString());

                }
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e, "Unable to get ProcessorID");
            }

            // The volume serial fills the key from the front and the processor ID from the back.
            // Bytes neither covers keep their initial value, and a value longer than 32 bytes
            // makes Array.Copy throw.
            Array.Copy(hdSerialNo, _key, hdSerialNo.Length);
            Array.Copy(processorInfo, 0, _key, _key.Length - processorInfo.Length, processorInfo.Length);
            // Create encryptor and decryptor
            _encryptorTransform = rm.CreateEncryptor(_key, _vector);
            // Both transforms are created once and shared by every call, which is why Encrypt and
            // Decrypt each take a lock.
            _decryptorTransform = rm.CreateDecryptor(_key, _vector);
            // Instantiate a new encoder 

            // to provide string to byte 
            // conversion
            _utfEncoder = new UTF8Encoding();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a fresh random key from RijndaelManaged, 32 bytes at its default size.
        /// </summary>
        public static byte[] GenerateEncryptionKey()
        {
            var rm = new RijndaelManaged();
            rm.GenerateKey();
            return rm.Key;
        }

        /// <summary>
        /// Returns a fresh random 16-byte IV from RijndaelManaged.
        /// </summary>
        public static byte[] GenerateEncryptionVector()
        {
            var rm = new RijndaelManaged();
            rm.GenerateIV();
            return rm.IV;
        }

        public string EncryptToString(string textValue)
        {
            // The output has three decimal digits per ciphertext byte, the format DecryptString
            // reads.
            return ByteArrToString(Encrypt(textValue));
        }

        /// <summary>
        /// Encrypts a string by using the AES encryption algorithm.
        /// This routine serves as a wrapper around the encryption routine
        /// provided by the SimpleAES class (this) object.
        /// </summary>
        /// <param name="textValue">String to encrypt.</param>
        public byte[] Encrypt(String textValue)
        {
            // Serialises use of the single shared encryptor transform.
            lock (_encryptProtector)
            {
                // Translates our text value into a byte array.
                var bytValue = _utfEncoder.GetBytes(textValue);

                var encoded = new MemoryStream();
                var cryptStream = new CryptoStream(encoded, _encryptorTransform, CryptoStreamMode.Write);
                cryptStream.Write(bytValue, 0, bytValue.Length);
                // FlushFinalBlock writes the padded last block. Without it the output would be
                // short.
                cryptStream.FlushFinalBlock();
                encoded.Position = 0;
                var encryptedBytes = new Byte[encoded.Length];

                encoded.Read(encryptedBytes, 0, encryptedBytes.Length);
                cryptStream.Close();
                encoded.Close();

                return (encryptedBytes);
            } // end lock
        }

        /// <summary>
        /// DeCrypts a string by using the AES encryption algorithm.
        /// This routine serves as a wrapper around the decryption routine
        /// provided by the SimpleAES class (this) object.
        /// </summary>
        /// <param name="encryptedString"></param>
        public String DecryptString(string encryptedString)
        {
            // StrToByteArray throws on null, empty or malformed text, and that is not caught here,
            // unlike failures inside Decrypt.
            return Decrypt(StrToByteArray(encryptedString));
        }

        public String Decrypt(Byte[] encryptedValue)
        {
            byte[] decryptedBytes;
            try
            {
                lock (_decryptProtector)
                {
                    MemoryStream encrypted = new MemoryStream();
                    var decryptStream = new CryptoStream(encrypted, _decryptorTransform, CryptoStreamMode.Write);
                    decryptStream.Write(encryptedValue, 0, encryptedValue.Length);
                    decryptStream.FlushFinalBlock();

                    encrypted.Position = 0;
                    decryptedBytes = new Byte[encrypted.Length];

                    encrypted.Read(decryptedBytes, 0, decryptedBytes.Length);
                    encrypted.Close();
                } // end lock
            }
            catch (Exception e)
            {
                // On any failure, including padding errors from a different key, the result is a
                // single NUL character instead of an exception.
                decryptedBytes = new byte[1];
                EconLogger.Log.Trace(e, "Decryption failed");
            }
            // Return everything we've gathered back to the caller.
            return (_utfEncoder.GetString(decryptedBytes));
        }

        /// <summary>
        /// Converts from a string representation of a byte array to its byte array representation.
        /// Every block of three digits (starting with the first) is parsed to its equivalent byte,
        /// so byte values of less than 100 must be written with leading zeros; for example the
        /// values 1, 10 and 100 are written as 001010100. Trailing characters that do not form a
        /// complete block of three are trimmed before parsing.
        /// <remarks>
        /// For example the string "002005003" will be converted to the byte array {2, 5, 3}
        /// </remarks>
        /// </summary>
        /// <param name="value">the string representation byte array to convert</param>
        public static Byte[] StrToByteArray(string value)
        {

            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("Value cannot be null or empty.", "value");

            // TrimEnd removes every trailing copy of the last character, so more than the surplus
            // can go: "0020055" becomes "002".
            while (value.Length % 3 != 0)
            {
                value = value.TrimEnd(value[value.Length - 1]);
            }

            var arrBytes = new Byte[value.Length / 3];
            var startIndex = 0;
            var arrByteIndex = 0;

            while (startIndex < value.Length)
            {
                var toParse = value.Substring(startIndex, 3);
                byte result;
                // NumberStyles.None accepts digits only. A block above 255, such as "256", throws.
                if (!Byte.TryParse(toParse, NumberStyles.None, CultureInfo.InvariantCulture, out result))
                {
                    throw new FormatException(String.Format("Invalid byte value '{0}' at position {1}.", toParse, startIndex));
                }
                arrBytes[arrByteIndex] = result;
                startIndex += 3;
                arrByteIndex++;
            }

            return arrBytes;
        }

        /// <summary>
        /// Converts an array of bytes to a string representation.
        /// Each byte value in the byte array is represented by a three byte character string. For values
        /// with a byte value of less than 100, leading zeros are added so each byte value in the array of
        /// bytes is represented by 3 bytes in the returned string.
        /// </summary>
        public string ByteArrToString(byte[] byteArr)
        {
            // For example, {2, 5, 203} gives "002005203".
            var sb = "";
            for (var i = 0; i <= byteArr.GetUpperBound(0); i++)
            {
                var byteValue = byteArr[i];
                if (byteValue < 10)
                {
                    sb += "00" + byteValue;
                }
                else if (byteValue < 100)
                {
                    sb += "0" + byteValue;
                }
                else
                {
                    sb += byteValue;
                }
            }
            return sb;
        }

        #endregion
    }
}
