using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Jalvetia.Econ.Cloud.Models.DataStorage
{
    /// <summary>
    /// Keeps the stored users and this computer's device id in one JSON file in the user data
    /// folder. The file is read on every call, so every instance sees the same users.
    /// </summary>
    public class UsersStorageWrapper : IUsersStorageWrapper
    {
        private static readonly object FileLock = new object();

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>
        /// The folder of the file; the user's local application data by default.
        /// </summary>
        public static string DataFolder { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DORRIFEN");

        private static string FilePath => Path.Combine(DataFolder, "CloudUsers.json");

        public List<OfflineUserDetails> OfflineUsers()
        {
            var users = Load().Users.Where(user => user.PinHash != null).ToList();
            foreach (var user in users)
            {
                user.RemainingOfflineTime = user.RemainingTime(0);
            }

            return users;
        }

        public OfflineUserDetails FindUser(int userId)
        {
            return Load().Users.FirstOrDefault(user => user.UserId == userId);
        }

        public void SaveUser(OfflineUserDetails user)
        {
            lock (FileLock)
            {
                var file = Load();
                file.Users.RemoveAll(stored => stored.UserId == user.UserId);
                file.Users.Add(user);
                Save(file);
            }
        }

        /// <summary>
        /// This computer's device id, made once and kept in the file.
        /// </summary>
        public string DeviceUuid()
        {
            lock (FileLock)
            {
                var file = Load();
                if (string.IsNullOrEmpty(file.DeviceUuid))
                {
                    file.DeviceUuid = Guid.NewGuid().ToString();
                    Save(file);
                }

                return file.DeviceUuid;
            }
        }

        private static StorageFile Load()
        {
            lock (FileLock)
            {
                if (!File.Exists(FilePath))
                {
                    return new StorageFile();
                }

                return JsonSerializer.Deserialize<StorageFile>(File.ReadAllText(FilePath), JsonOptions) ?? new StorageFile();
            }
        }

        private static void Save(StorageFile file)
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file, JsonOptions));
        }

        private class StorageFile
        {
            public string DeviceUuid { get; set; }
            public List<OfflineUserDetails> Users { get; set; } = new List<OfflineUserDetails>();
        }
    }
}
