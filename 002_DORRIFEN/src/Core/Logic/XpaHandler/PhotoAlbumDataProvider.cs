/*
 * Reads and writes XPH photo album containers through XpaProvider. Loading from a file or a stream
 * first lets the provider parse the data, then LoadXph checks the header tag. It then deserializes
 * the header payload into the Photo list and copies each specific data block into a FileData.
 * Results are read afterwards through GetPhotoInfoData and GetFileDatas, which hold the state of
 * the last load. Saving builds a fresh provider from XphContents, retags every photo block and
 * forwards this class's error event to it.
 */
using Core.Logic.XPAHandler.Data;
using belviVel;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core.Logic.XpaHandler
{
    ///<summary>
    /// Provider for storing and loading XPH file.
    ///</summary>
    public class PhotoAlbumDataProvider
    {
        private const uint XphTag = 59493;
        private const uint XpdTag = 59656;
        private const int CrcSize = 4;

        public event XPAHandler.Logic.XpaErrorMessageEvent OnParameterHandlerError;

        private List<belviVel.Photo> _photoData;
        private List<FileData> _imageDataList;

        /// <summary>
        /// Output processed FileData and Photo information
        /// </summary>
        public List<FileData> GetFileDatas
        {
            get { return _imageDataList; }
        }

        /// <summary>
        /// Output processed Photo information
        /// </summary>
        public List<belviVel.Photo> GetPhotoInfoData
        {
            get { return _photoData; }
        }

        /// <summary>
        /// Input Photo data
        /// </summary>
        public List<belviVel.Photo> SetPhotoInfoData
        {
            set { _photoData = value; }
        }

        /// <summary>
        /// Load XPH file data from file to an object
        /// </summary>
        /// <param name="aFileName">file to load</param>
        /// <returns>true when process sucessful, else return false.</returns>
        public bool LoadXphFile(String aFileName)
        {
            // Only the empty string is rejected here; a null name passes this check.
            if (aFileName == string.Empty)
            {
                return false;
            }

            XPAHandler.Logic.XpaProvider xpaProvider = new XPAHandler.Logic.XpaProvider();

            // The && operator means LoadXph runs only after the provider reports that the file
            // loaded.
            return xpaProvider.LoadDataFromFile(aFileName) && LoadXph(xpaProvider);
        }

        /// <summary>
        /// Load XPH file data from Memory Stream to an object
        /// </summary>
        /// <param name="aStream">MemoryStream contained</param>
        /// <returns>true when process sucessful, else return false.</returns>
        public bool LoadXphStream(MemoryStream aStream)
        {
            // Only an empty stream is rejected; a null stream throws here, and the stream position
            // is not checked.
            if (aStream.Length == 0)
            {
                return false;
            }

            XPAHandler.Logic.XpaProvider xpaProvider = new XPAHandler.Logic.XpaProvider();

            return xpaProvider.LoadDataFromStream(aStream) && LoadXph(xpaProvider);
        }

        public bool SaveXphFile(XphContents contents, String aFilename)
        {
            XPAHandler.Logic.XpaProvider xpaProvider = PrepareXphProvider(contents);

            // PrepareXphProvider runs before the name check, so block copying and event wiring
            // happen even when an empty name makes this return false.
            return aFilename != string.Empty && xpaProvider.XphFileCreate(aFilename);
        }

        private bool LoadXph(XPAHandler.Logic.XpaProvider aXpaProvider)
        {
            try
            {
                XphHeaderDataBlock header = aXpaProvider.XphHeaderDataBlock;

                // The header must carry the same tag that XphHeaderDataBlock assigns to itself by
                // default.
                if (header.Tag != XphTag)
                {
                    return false;
                }

                if (!GetPhotoData(header))
                {
                    return false;
                }

                // A new list is built on each load, so blocks from an earlier load never
                // accumulate. When the provider has no blocks, the list stays empty.
                _imageDataList = new List<FileData>();

                if ((aXpaProvider.GetSpecificDataBlockList != null) && (aXpaProvider.GetSpecificDataBlockList.Count > 0))
                {
                    foreach (SpecificDataBlock dataBlock in aXpaProvider.GetSpecificDataBlockList)
                    {
                        var fileData = new FileData()
                        {
                            Filename = dataBlock.SpecificName,
                            RawData = dataBlock.Data
                        };

                        _imageDataList.Add(fileData);
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        private bool GetPhotoData(XphHeaderDataBlock headerData)
        {
            try
            {
                // The last CrcSize bytes are excluded; for example, 100 data bytes give 96 bytes
                // to deserialize. Data shorter than 4 bytes produces a negative count, which
                // MemoryStream rejects with an exception, so this method returns false.
                List<Photo>     photoList = Serializer.Deserialize<List<Photo>>(new MemoryStream(headerData.Data, 0, headerData.Data.Length - CrcSize));
                _photoData = photoList;

                return true;
            }
            catch
            {
                return false;
            }
        }

        private XPAHandler.Logic.XpaProvider PrepareXphProvider(XphContents contents)
        {
            XPAHandler.Logic.XpaProvider xpaProvider = new XPAHandler.Logic.XpaProvider()
            {
                XphHeaderDataBlock = contents.XphHeaderDataBlock
            };

            // The += operation combines the handlers subscribed at this moment. Handlers added to
            // OnParameterHandlerError later do not reach this provider.
            xpaProvider.OnXpaErrorMessage += OnParameterHandlerError;

            foreach (var dataBlock in contents.PhotoAlbumData)
            {
                SpecificDataBlock block = CreatePhotoAlbumDataBlock(dataBlock);

                if (block != null)
                {
                    xpaProvider.AddFileDataBlock(block);
                }
            }

            return xpaProvider;
        }

        /// <summary>
        /// The data and name are taken over, but the tag is always set to XpdTag, whatever tag the
        /// input block had; a null input block throws.
        /// </summary>
        private static SpecificDataBlock CreatePhotoAlbumDataBlock(SpecificDataBlock aDataBlock)
        {
            var dataBlock = new SpecificDataBlock()
            {
                Data = aDataBlock.Data,
                Tag = XpdTag,
                SpecificName = aDataBlock.SpecificName
            };

            return dataBlock;
        }
    }

    /// <summary>
    /// Input for SaveXphFile. PhotoAlbumData is enumerated unconditionally, so a null list throws
    /// while the provider is being prepared.
    /// </summary>
    public class XphContents
    {
        public XphHeaderDataBlock XphHeaderDataBlock
        {
            get;
            set;
        }

        public List<SpecificDataBlock> PhotoAlbumData
        {
            get;
            set;
        }
    }
}
