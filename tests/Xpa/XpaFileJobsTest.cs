/*
 * Runs two save-and-read round trips through the XPA handler's providers. The first makes a patch
 * from the marked parameters of one model and writes it as a patch block. It reads the block back
 * and applies it to an unmarked model. The second writes a protobuf photo list with its CRC32 as
 * the album header, saves one image to a temporary file and loads it with a new provider.
 */
using System.Collections.Generic;
using System.IO;
using belviVel;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XpaHandler;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Logic;
using Jalvetia.Econ.Core.DataModel;
using galvitix.econ.Core.Utilities;
using NUnit.Framework;
using ProtoBuf;

namespace DORRIFEN.Tests.Xpa
{
    [TestFixture]
    public class XpaFileJobsTest
    {
        /// <summary>
        /// Only guid 7 follows the flag and guid 8 is never marked. With true the patch holds just
        /// 7; with false the model is a target with nothing marked.
        /// </summary>
        private static ModelRoot MakeModel(bool addToPatch)
        {
            var block = new FunctionalBlock { Guid = 1, ParamsByGuid = new Dictionary<uint, BaseParameter>() };
            block.ParamsByGuid.Add(7, new Int32Parameter { Guid = 7, ActualValue = 42, AddToPatch = addToPatch });
            block.ParamsByGuid.Add(8, new Int32Parameter { Guid = 8, ActualValue = 5 });
            return new ModelRoot { FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { 1, block } } };
        }

        /// <summary>
        /// A patch made from the parameters marked for it, written as the patch block and read
        /// back, marks the same parameters of another model and keeps its values and settings.
        /// </summary>
        [Test]
        public void PatchCreateThenApply()
        {
            PatchParameterValueDataContainer patch = ParameterValueHandler.CreatePatchParameterValueContainer(MakeModel(true));
            patch.Description = "seat limits";
            patch.PatchMode = 1;
            byte[] block = ParameterBlockDataProvider.PatchParameterValueDataToStream(patch);

            PatchParameterValueDataContainer read = ParameterBlockDataProvider.PatchParameterValueDataFromStream(block);
            ModelRoot target = MakeModel(false);
            // The target starts with nothing marked, so after this call guid 7 can only be marked
            // because of the patch that was read back.
            ParameterValueHandler.InitPatchParameters(target, read);

            CollectionAssert.AreEqual(new List<uint> { 7 }, target.GetAllPatchParamsGuids());
            // The value is checked on the read patch, because the target already holds 42 of its
            // own.
            Assert.AreEqual(42, read.DataBlockInt32Container[0].ActualValue);
            Assert.AreEqual("seat limits", read.Description);
            Assert.AreEqual(1u, read.PatchMode);
        }

        /// <summary>
        /// A photo album saved with its photo list and images loads back with the same list, names
        /// and image bytes.
        /// </summary>
        [Test]
        public void PhotoAlbumSaveThenLoad()
        {
            var list = new MemoryStream();
            Serializer.Serialize(list, new List<Photo> { new Photo { fileName = "1.JPG" } });
            byte[] listBytes = list.ToArray();
            var header = new XphHeaderDataBlock
            {
                Data = ByteArrayExtension.Combine(listBytes, System.BitConverter.GetBytes(Crc32.Compute(listBytes)))
            };
            // The image starts with the JPEG start marker FF D8 and ends with the end marker FF
            // D9.
            byte[] image = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 4, 5, 0xFF, 0xD9 };
            var contents = new XphContents
            {
                XphHeaderDataBlock = header,
                PhotoAlbumData = new List<SpecificDataBlock> { new SpecificDataBlock { SpecificName = "1.JPG", Data = image } }
            };
            // A fixed name, so each run overwrites the previous file.
            string path = Path.Combine(Path.GetTempPath(), "xpa_jobs_album.xph");

            Assert.IsTrue(new PhotoAlbumDataProvider().SaveXphFile(contents, path));
            // A fresh provider, so the asserted data can only come from the file.
            var loaded = new PhotoAlbumDataProvider();
            Assert.IsTrue(loaded.LoadXphFile(path));

            Assert.AreEqual("1.JPG", loaded.GetPhotoInfoData[0].fileName);
            Assert.AreEqual(1, loaded.GetFileDatas.Count);
            Assert.AreEqual("1.JPG", loaded.GetFileDatas[0].Filename);
            CollectionAssert.AreEqual(image, loaded.GetFileDatas[0].RawData);
        }
    }
}
