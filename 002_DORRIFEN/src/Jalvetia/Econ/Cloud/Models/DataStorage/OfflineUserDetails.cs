using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using Jalvetia.Econ.Cloud.Models.Response;

namespace Jalvetia.Econ.Cloud.Models.DataStorage
{
    /// <summary>
    /// A user kept on this computer: his last online details and, once he chose one, a salted hash
    /// of his offline PIN. Only users with a PIN can log in offline.
    /// </summary>
    public class OfflineUserDetails
    {
        private const int Iterations = 100000;

        public int UserId { get; set; }
        public UserDetailsResponse Details { get; set; }
        public string PinSalt { get; set; }
        public string PinHash { get; set; }

        /// <summary>
        /// Offline time left, filled in when the list of offline users is read.
        /// </summary>
        [JsonIgnore]
        public TimeSpan? RemainingOfflineTime { get; set; }

        /// <summary>
        /// Stores a fresh salt and the hash of the PIN; an empty PIN removes the offline login.
        /// </summary>
        public void SetPin(string pin)
        {
            if (string.IsNullOrEmpty(pin))
            {
                PinSalt = null;
                PinHash = null;
                return;
            }

            var salt = RandomNumberGenerator.GetBytes(16);
            PinSalt = Convert.ToBase64String(salt);
            PinHash = Convert.ToBase64String(Hash(pin, salt));
        }

        public bool CheckPin(string pin)
        {
            if (string.IsNullOrEmpty(pin) || PinHash == null || PinSalt == null)
            {
                return false;
            }

            return CryptographicOperations.FixedTimeEquals(Hash(pin, Convert.FromBase64String(PinSalt)),
                                                           Convert.FromBase64String(PinHash));
        }

        /// <summary>
        /// Time left of the offline period of the brand's access (the first access for brand 0),
        /// counted from the last online login.
        /// </summary>
        public TimeSpan RemainingTime(uint brandId)
        {
            var access = brandId != 0 ? Details?.FindAccess(brandId) : Details?.Access?.FirstOrDefault();
            if (access == null)
            {
                return TimeSpan.Zero;
            }

            var remaining = Details.LastOnlineLogin + TimeSpan.FromSeconds(access.RevalidatePeriod) - DateTime.Now;
            return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
        }

        private static byte[] Hash(string pin, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(pin), salt, Iterations, HashAlgorithmName.SHA256, 32);
        }
    }
}
