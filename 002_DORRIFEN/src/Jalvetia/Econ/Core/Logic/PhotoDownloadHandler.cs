using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using belviVel;
using galvitix.econ.Core.Utilities;
using ProtoBuf;

namespace Jalvetia.Econ.Core.Logic
{
    /// <summary>
    /// Keeps the photo album folder on the controller: the pictures as JPG files and their list
    /// (internal file name and caption) in PICTURES.XPB, a protobuf Photo list followed by a CRC32.
    /// </summary>
    public class PhotoDownloadHandler
    {
        public const string PhotoAlbumInfoFileName = "PICTURES.XPB";

        private const int CrcSize = 4;

        private string _photoAlbumPath;
        private int _transferIndex;
        private int _transferCount;

        /// <summary>
        /// Raised by Init: true when the album folder is there (or was made) and its list was read.
        /// </summary>
        public event Action<bool> OnInitialized;

        /// <summary>
        /// Raised by ReadFileList with every picture of the list; a picture that could not be read
        /// comes with empty raw data.
        /// </summary>
        public event Action<List<ImageData>> OnReadImageFiles;

        public event Action<string> OnDeleteImage;

        /// <summary>
        /// Overall progress of the running transfer, 0 to 100.
        /// </summary>
        public event EventHandler<int> TransferProgress;

        public IPhotoDownloadDeviceAccess DeviceAccess { get; set; }

        /// <summary>
        /// The album folder on the controller, as the controller reports it.
        /// </summary>
        public string SetPhotoAlbumPath
        {
            set { _photoAlbumPath = value; }
        }

        /// <summary>
        /// The pictures listed on the controller; null until Init has read the list.
        /// </summary>
        public List<Photo> FileInfoData { get; private set; }

        public async Task Init()
        {
            bool initialized = false;

            if (!string.IsNullOrEmpty(_photoAlbumPath))
            {
                initialized = await DeviceAccess.DirectoryExist(_photoAlbumPath) || await DeviceAccess.MakeDirectory(_photoAlbumPath);

                if (initialized)
                {
                    FileInfoData = await ReadPhotoAlbumFileInfo();
                }
            }

            OnInitialized?.Invoke(initialized);
        }

        /// <summary>
        /// Reads the list and then every picture on it.
        /// </summary>
        public async Task ReadFileList()
        {
            FileInfoData = await ReadPhotoAlbumFileInfo();

            List<ImageData> images = new List<ImageData>();
            StartTransfer(FileInfoData.Count);

            foreach (Photo photo in FileInfoData)
            {
                byte[] data = await DeviceAccess.ReadFileAsync(GetFilePath(photo.fileName), FileProgress, false);

                images.Add(new ImageData
                {
                    ImageName = photo.displayText,
                    InternalFileName = photo.fileName,
                    RawData = data ?? new byte[0]
                });

                _transferIndex++;
            }

            OnReadImageFiles?.Invoke(images);
        }

        /// <summary>
        /// Writes each picture under a file name not yet on the list, gives the picture that name,
        /// and writes the list. Returns false as soon as a write fails.
        /// </summary>
        public async Task<bool> AddPictures(List<ImageData> images)
        {
            if (FileInfoData == null)
            {
                FileInfoData = await ReadPhotoAlbumFileInfo();
            }

            StartTransfer(images.Count);

            foreach (ImageData image in images)
            {
                string fileName = GetFreeFileName();

                if (!await DeviceAccess.WriteFileAsync(GetFilePath(fileName), image.RawData, FileProgress))
                {
                    return false;
                }

                image.InternalFileName = fileName;
                FileInfoData.Add(new Photo { fileName = fileName, displayText = image.ImageName ?? string.Empty });
                _transferIndex++;
            }

            return await WritePhotoAlbumFileInfo(FileInfoData);
        }

        /// <summary>
        /// Deletes one picture and takes it off the list on the controller.
        /// </summary>
        public async Task<bool> DeleteFileWithRefresh(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            if (!await DeviceAccess.DeleteFileAsync(GetFilePath(fileName)))
            {
                return false;
            }

            OnDeleteImage?.Invoke(fileName);

            if (FileInfoData == null)
            {
                FileInfoData = await ReadPhotoAlbumFileInfo();
            }

            FileInfoData.RemoveAll(p => string.Equals(p.fileName, fileName, StringComparison.OrdinalIgnoreCase));

            return await WritePhotoAlbumFileInfo(FileInfoData);
        }

        /// <summary>
        /// Deletes every listed picture and leaves an empty list.
        /// </summary>
        public async Task<bool> DeleteAll()
        {
            List<Photo> photos = FileInfoData ?? await ReadPhotoAlbumFileInfo();
            bool success = true;

            foreach (Photo photo in photos)
            {
                if (await DeviceAccess.DeleteFileAsync(GetFilePath(photo.fileName)))
                {
                    OnDeleteImage?.Invoke(photo.fileName);
                }
                else
                {
                    success = false;
                }
            }

            FileInfoData = new List<Photo>();

            return await WritePhotoAlbumFileInfo(FileInfoData) && success;
        }

        public Task<bool> WritePhotoAlbumFileInfo(List<Photo> photos)
        {
            return DeviceAccess.WriteFileAsync(GetFilePath(PhotoAlbumInfoFileName), DoSerializePhotoalbumInfoData(photos), null);
        }

        /// <summary>
        /// The list as protobuf, followed by the CRC32 of the whole buffer taken with these four
        /// bytes zeroed.
        /// </summary>
        public static byte[] DoSerializePhotoalbumInfoData(List<Photo> photos)
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, photos);
            stream.Write(new byte[CrcSize], 0, CrcSize);

            byte[] data = stream.ToArray();
            BitConverter.GetBytes(Crc32.Compute(data)).CopyTo(data, data.Length - CrcSize);

            return data;
        }

        /// <summary>
        /// A missing, short or corrupt list counts as an empty album.
        /// </summary>
        private static List<Photo> DoDeserializePhotoalbumInfoData(byte[] data)
        {
            if (data == null || data.Length < CrcSize)
            {
                return new List<Photo>();
            }

            uint checksum = BitConverter.ToUInt32(data, data.Length - CrcSize);
            byte[] body = (byte[])data.Clone();
            Array.Clear(body, body.Length - CrcSize, CrcSize);

            if (checksum != Crc32.Compute(body))
            {
                return new List<Photo>();
            }

            return Serializer.Deserialize<List<Photo>>(new MemoryStream(data, 0, data.Length - CrcSize));
        }

        private async Task<List<Photo>> ReadPhotoAlbumFileInfo()
        {
            byte[] data = await DeviceAccess.ReadFileAsync(GetFilePath(PhotoAlbumInfoFileName), null, false);
            return DoDeserializePhotoalbumInfoData(data);
        }

        private string GetFreeFileName()
        {
            int number = 1;

            while (FileInfoData.Any(p => string.Equals(p.fileName, number + ".jpg", StringComparison.OrdinalIgnoreCase)))
            {
                number++;
            }

            return number + ".jpg";
        }

        private string GetFilePath(string fileName)
        {
            if (_photoAlbumPath.EndsWith("\\") || _photoAlbumPath.EndsWith("/"))
            {
                return _photoAlbumPath + fileName;
            }

            return _photoAlbumPath + "\\" + fileName;
        }

        private void StartTransfer(int count)
        {
            _transferIndex = 0;
            _transferCount = Math.Max(count, 1);
        }

        private void FileProgress(object sender, int percent)
        {
            TransferProgress?.Invoke(this, (_transferIndex * 100 + percent) / _transferCount);
        }
    }
}
