using System;
using System.IO;
using System.Linq;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace Jalvetia.Econ.Core.Utilities
{
    /// <summary>
    /// Keeps files read from the controller in a folder, so that a file whose first bytes (its
    /// header) are unchanged is not read again.
    /// </summary>
    public static class FileCaching
    {
        private static readonly string CachePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DORRIFEN", "FileCache");

        /// <summary>
        /// Returns the cached content of the file when it starts with the given header, else null.
        /// </summary>
        public static MemoryStream TryLoadFsMetaFile(this MemoryStream header, string fileName)
        {
            string path = GetCacheFilePath(fileName);
            if (!File.Exists(path))
            {
                return null;
            }

            byte[] headerBytes = header.ToArray();
            byte[] content = File.ReadAllBytes(path);
            if (content.Length < headerBytes.Length || !content.Take(headerBytes.Length).SequenceEqual(headerBytes))
            {
                return null;
            }
            return new MemoryStream(content);
        }

        /// <summary>
        /// Stores the content of the file, from the stream's current position on.
        /// </summary>
        public static void SaveMetaFileToFs(this MemoryStream content, string fileName)
        {
            try
            {
                Directory.CreateDirectory(CachePath);
                using (FileStream file = File.Create(GetCacheFilePath(fileName)))
                {
                    content.CopyTo(file);
                }
            }
            catch (IOException e)
            {
                EconLogger.Log.Warn(e, "File not cached: " + fileName);
            }
        }

        public static void Clear()
        {
            if (Directory.Exists(CachePath))
            {
                Directory.Delete(CachePath, true);
            }
        }

        private static string GetCacheFilePath(string fileName)
        {
            string name = fileName.Replace('/', '_').Replace('\\', '_');
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return Path.Combine(CachePath, name);
        }
    }
}
