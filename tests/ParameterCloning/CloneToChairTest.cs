using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using DORRIFEN.Logic;
using DORRIFEN.Models.ParameterSettings;
using DORRIFEN.Tests.Comm;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using jalvetia.x1menutree.v00;
using NUnit.Framework;

namespace DORRIFEN.Tests.ParameterCloning
{
    /// <summary>
    /// A file cloned onto the connected chair at an access level: the menu tree of the level, as the
    /// program picks it (ParameterSettingsModel.GetMetaData), handed to ParameterCloneHandler, which
    /// writes through GobexHandler to the simulated X1 node and keeps the clone log.
    /// </summary>
    [TestFixture]
    public class CloneToChairTest
    {
        [Test]
        public void OnlyTheParametersOfTheLevelsMenuAreClonedAndTheLogRecordsThem()
        {
            using var sim = new SimCanGobex();
            var logFolder = Directory.CreateTempSubdirectory().FullName;
            CloningLogger.UserAppDataPath = logFolder;
            var source = Model(40, 50, 60);
            var chair = Model(4, 5, 6);
            foreach (var guid in new uint[] { 0x61, 0x62, 0x63 })
            {
                sim.Node.Gobex.SetValue(guid, BitConverter.GetBytes(guid - 0x5D));
            }

            var dealerMenu = new X1MenuNode { guid = 2, textguid = 0x20 };
            dealerMenu.leafs.Add(new X1MenuLeaf { child_guid = 0x61 });
            dealerMenu.leafs.Add(new X1MenuLeaf { child_guid = 0x63 });
            var factoryMenu = new X1MenuNode { guid = 3, textguid = 0x20 };
            factoryMenu.leafs.Add(new X1MenuLeaf { child_guid = 0x62 });
            var menuTree = new Dictionary<uint, List<X1MenuNode>>
            {
                { (uint)EAccessLevel.EE_AL_DEALER, new List<X1MenuNode> { dealerMenu } },
                { (uint)EAccessLevel.EE_AL_FACTORY, new List<X1MenuNode> { dealerMenu, factoryMenu } }
            };
            var texts = new SystemLanguageStorage();
            texts.SetDispTextDict("ENU", new Dictionary<uint, string> { { 0x20, "Drive" } });
            XpaDataContainer.getInstance().Add(new XpaContainerItem { Identifier = "OnlineSystem.XPA", Modelroot = chair, TextContainer = texts });
            XpaDataContainerBase.ActiveContainerName = "OnlineSystem.XPA";

            try
            {
                var nodes = ParameterSettingsModel.GetMetaData(EAccessLevel.EE_AL_DEALER, menuTree);
                // WriteMetaDataToDevice (it takes a WPF owner window) once the user confirmed: the parameters of the nodes, written.
                var guids = typeof(ParameterCloneHandler).GetMethod("Guids", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { nodes });
                Assert.IsTrue(Write(new ParameterCloneHandler(null, source, chair, null), (IEnumerable<uint>)guids, true, true));

                CollectionAssert.AreEqual(BitConverter.GetBytes(40), sim.Node.Gobex.GetValue(0x61));
                CollectionAssert.AreEqual(BitConverter.GetBytes(5), sim.Node.Gobex.GetValue(0x62));
                CollectionAssert.AreEqual(BitConverter.GetBytes(6), sim.Node.Gobex.GetValue(0x63));
                Assert.IsTrue(File.ReadAllLines(Path.Combine(logFolder, "CloningLog.csv")).Any(line => line.StartsWith("99;") && line.EndsWith(";Non Clonable")));
                var general = File.ReadAllText(Path.Combine(logFolder, "GeneralInfoLog.csv"));
                StringAssert.Contains("Nbr. of parameters to clone; 2;", general);
                StringAssert.Contains("Nbr. of parameters cloned; 1;", general);
            }
            finally
            {
                XpaDataContainer.getInstance().Remove("OnlineSystem.XPA");
                XpaDataContainerBase.ActiveContainerName = string.Empty;
                Directory.Delete(logFolder, true);
            }
        }

        [Test]
        public void APatchWithTheSeatButNotTheMioWritesTheSeatOnlyAndFailsWhenTheSeatIsRefused()
        {
            using var sim = new SimCanGobex();
            CloningLogger.UserAppDataPath = Path.GetTempPath();
            sim.Node.Gobex.SetValue(0x61, BitConverter.GetBytes(4));
            sim.Node.Gobex.SetValue(0x62, BitConverter.GetBytes(5));
            var seatAnswer = SystemWritingResponse.Success;
            int seatWrites = 0, mioWrites = 0;
            var handler = new ParameterCloneHandler(null, Model(40, 50, 60), Model(4, 5, 6), null)
            {
                WriteSeatParam = () =>
                {
                    seatWrites++;
                    return Task.FromResult(seatAnswer);
                },
                WriteMioConfiguration = () =>
                {
                    mioWrites++;
                    return Task.FromResult(SystemWritingResponse.Success);
                }
            };

            // What DoWritePatchParameters does with the patch's parameters.
            Assert.IsTrue(Write(handler, new uint[] { 0x62 }, true, false));
            seatAnswer = SystemWritingResponse.FAILURE;
            Assert.IsFalse(Write(handler, new uint[] { 0x62 }, true, false));

            CollectionAssert.AreEqual(BitConverter.GetBytes(4), sim.Node.Gobex.GetValue(0x61));
            CollectionAssert.AreEqual(BitConverter.GetBytes(50), sim.Node.Gobex.GetValue(0x62));
            Assert.AreEqual(2, seatWrites);
            Assert.AreEqual(0, mioWrites);
        }

        /// <summary>
        /// ParameterCloneHandler's write, which its public entries (they take a WPF owner window) hand on to.
        /// </summary>
        private static bool Write(ParameterCloneHandler handler, IEnumerable<uint> guids, bool cloneSeat, bool cloneMio)
        {
            var write = typeof(ParameterCloneHandler).GetMethod("WriteParametersAsync", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((Task<bool>)write.Invoke(handler, new object[] { guids, false, cloneSeat, cloneMio })).Result;
        }

        /// <summary>
        /// Three integer parameters 0x61..0x63; the last one is not clonable.
        /// </summary>
        private static ModelRoot Model(params int[] values)
        {
            var block = new FunctionalBlock { Guid = 1, ParamsByGuid = new Dictionary<uint, BaseParameter>() };
            for (uint i = 0; i < 3; i++)
            {
                block.ParamsByGuid.Add(0x61 + i, new Int32Parameter
                {
                    Guid = 0x61 + i,
                    NonClonable = i == 2,
                    Int32ParamTypeRef = new Int32ParameterType { AbsoluteMinimum = 0, AbsoluteMaximum = 100 },
                    ActualValue = values[i]
                });
            }

            return new ModelRoot { FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { 1, block } }, CountOfParams = 3 };
        }
    }
}
