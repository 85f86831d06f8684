using System;
using System.Security.Cryptography;
using System.Text;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess
{
    /// <summary>
    /// AES-GCM for the payloads of one channel. The key is derived with PBKDF2 from the shared
    /// secret, salted with the channel name, so both ends of a channel with the same secret agree.
    /// A payload is nonce, tag and cipher text; decrypting with another key throws.
    /// </summary>
    public class Encryption
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;
        private readonly byte[] key;

        public Encryption(string sharedSecret, string channelName)
        {
            key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(sharedSecret), Encoding.UTF8.GetBytes(channelName),
                100000, HashAlgorithmName.SHA256, 32);
        }

        public byte[] EncryptBytes(byte[] data)
        {
            var result = new byte[NonceSize + TagSize + data.Length];
            var nonce = new Span<byte>(result, 0, NonceSize);
            RandomNumberGenerator.Fill(nonce);
            using (var aes = new AesGcm(key, TagSize))
            {
                aes.Encrypt(nonce, data, new Span<byte>(result, NonceSize + TagSize, data.Length),
                    new Span<byte>(result, NonceSize, TagSize));
            }
            return result;
        }

        public byte[] DecryptBytes(byte[] data)
        {
            if (data.Length < NonceSize + TagSize)
                throw new CryptographicException("Encrypted message too short");
            var result = new byte[data.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(key, TagSize))
            {
                aes.Decrypt(new ReadOnlySpan<byte>(data, 0, NonceSize), new ReadOnlySpan<byte>(data, NonceSize + TagSize, result.Length),
                    new ReadOnlySpan<byte>(data, NonceSize, TagSize), result);
            }
            return result;
        }
    }
}
