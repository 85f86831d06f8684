/*
 * Encrypts and decrypts text with a Rijndael key built from the C: volume serial number and the
 * processor id, both read through WMI. The constructor creates one encryptor and one decryptor,
 * and every later call reuses them, each behind its own lock. EncryptToString and DecryptString
 * carry ciphertext as a string of three-digit decimal groups, one group per byte. The key
 * therefore depends on the hardware the constructor reads.
 */
using System;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using Jalvetia.Econ.Core.Utilities.Logging;
using DORRIFEN;
using MessageHandler;

public class SimpleAES
{
    private readonly ICryptoTransform _encryptorTransform;
    private readonly ICryptoTransform _decryptorTransform;
    private readonly UTF8Encoding _utfEncoder;
    /// <summary>
    /// 32 bytes gives a 256-bit Rijndael key, which the constructor fills from the hardware values.
    /// </summary>
    private byte[] Key = new byte[32];
    private byte[] Vector = new byte[16];
    private readonly object _decryptProtector = new object();
    private object _encryptProtector = new object();

    public SimpleAES()
    {
        RijndaelManaged rijndael = new RijndaelManaged();

        // A failed WMI query is only reported, and the empty array then adds no bytes to the key.
        byte[] volumeSerial = new byte[0];
        try
        {
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\"");
            disk.Get();
            volumeSerial = Encoding.ASCII.GetBytes(disk["VolumeSerialNumber"].ToString());
        }
        catch (Exception ex)
        {
            EconEnvironment.EconMessage(MessageType.Error, "Unable to get VolumeSerialNumber: " + ex.Message);
        }

        byte[] processorId = new byte[0];
        try
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_processor");
            // With several processors, each pass overwrites processorId, so the id of the last one
            // returned is used.
            foreach (ManagementBaseObject processor in searcher.Get())
            {
                processorId = Encoding.ASCII.GetBytes(processor["ProcessorID"].ToString());
            }
        }
        catch (Exception ex)
        {
            EconEnvironment.EconMessage(MessageType.Error, "Unable to get ProcessorID: " + ex.Message);
        }

        // The serial's bytes fill the start of Key and the processor id's bytes fill its end. An
        // n-byte serial occupies Key[0..n-1] and an m-byte id occupies Key[32-m..31]. Where the
        // two overlap, the id wins because it is copied second.
        Array.Copy(volumeSerial, Key, volumeSerial.Length);
        Array.Copy(processorId, 0, Key, Key.Length - processorId.Length, processorId.Length);

        // Both transforms are created once here. Encrypt and Decrypt use separate locks so that
        // only one call at a time drives each shared transform object.
        _encryptorTransform = rijndael.CreateEncryptor(Key, Vector);
        _decryptorTransform = rijndael.CreateDecryptor(Key, Vector);
        _utfEncoder = new UTF8Encoding();
    }

    /// <summary>
    /// Returns a fresh random key of the default Rijndael size, 32 bytes, independent of the
    /// hardware-derived key.
    /// </summary>
    public static byte[] GenerateEncryptionKey()
    {
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.GenerateKey();
        return rijndael.Key;
    }

    /// <summary>
    /// Returns a fresh random 16-byte IV, matching the default Rijndael block size.
    /// </summary>
    public static byte[] GenerateEncryptionVector()
    {
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.GenerateIV();
        return rijndael.IV;
    }

    public string EncryptToString(string TextValue)
    {
        return ByteArrToString(Encrypt(TextValue));
    }

    public byte[] Encrypt(string TextValue)
    {
        byte[] encrypted;
        lock (_encryptProtector)
        {
            byte[] bytes = _utfEncoder.GetBytes(TextValue);
            MemoryStream memoryStream = new MemoryStream();
            // The default PKCS7 padding rounds the output up to whole 16-byte blocks. For example,
            // 5 UTF-8 bytes encrypt to 16 bytes, which EncryptToString turns into 48 digits.
            CryptoStream cryptoStream = new CryptoStream(memoryStream, _encryptorTransform, CryptoStreamMode.Write);
            cryptoStream.Write(bytes, 0, bytes.Length);
            cryptoStream.FlushFinalBlock();

            // The ciphertext is read back before cryptoStream is closed, because closing the
            // CryptoStream also closes memoryStream.
            memoryStream.Position = 0;
            encrypted = new byte[memoryStream.Length];
            memoryStream.Read(encrypted, 0, encrypted.Length);

            cryptoStream.Close();
            memoryStream.Close();
        }
        return encrypted;
    }

    public string DecryptString(string EncryptedString)
    {
        return Decrypt(StrToByteArray(EncryptedString));
    }

    public string Decrypt(byte[] EncryptedValue)
    {
        byte[] decrypted;
        try
        {
            lock (_decryptProtector)
            {
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, _decryptorTransform, CryptoStreamMode.Write);
                cryptoStream.Write(EncryptedValue, 0, EncryptedValue.Length);
                cryptoStream.FlushFinalBlock();

                memoryStream.Position = 0;
                decrypted = new byte[memoryStream.Length];
                memoryStream.Read(decrypted, 0, decrypted.Length);
                memoryStream.Close();
            }
        }
        catch (Exception ex)
        {
            // On any failure, including a wrong key or malformed input, the result decodes to a
            // single NUL character instead of throwing.
            decrypted = new byte[1];
            EconEnvironment.EconMessage(MessageType.Error, "Decryption failed: " + ex);
        }
        return _utfEncoder.GetString(decrypted);
    }

    /// <summary>
    /// Reverses ByteArrToString by reading fixed three-digit groups, so "072105" gives 72 and 105.
    /// An empty string throws. A non-digit group, a value above 255 or a short trailing group is
    /// logged, and the result is replaced by a new zeroed array of length/3.
    /// </summary>
    public byte[] StrToByteArray(string str)
    {
        if (str.Length == 0)
        {
            throw new Exception("Invalid string value in StrToByteArray");
        }

        byte[] result = new byte[str.Length / 3];
        int position = 0;
        int index = 0;
        try
        {
            do
            {
                result[index++] = byte.Parse(str.Substring(position, 3));
                position += 3;
            }
            while (position < str.Length);
        }
        catch (Exception ex)
        {
            EconLogger.Log.Error(ex);
            result = new byte[str.Length / 3];
        }
        return result;
    }

    /// <summary>
    /// Pads every byte to exactly three digits so StrToByteArray can split the string without
    /// separators: 7 becomes "007", 42 becomes "042" and 200 stays "200".
    /// </summary>
    public string ByteArrToString(byte[] byteArr)
    {
        string result = "";
        foreach (byte value in byteArr)
        {
            if (value < 10)
            {
                result = result + "00" + value.ToString();
            }
            else if (value < 100)
            {
                result = result + "0" + value.ToString();
            }
            else
            {
                result += value.ToString();
            }
        }
        return result;
    }
}
