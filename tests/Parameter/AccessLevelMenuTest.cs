/*
 * Checks that the settings model picks the menu list stored for an access level. It also checks
 * that a leaf's visibility reference hides the leaf until the referenced parameter holds the set
 * value. The test registers a file with a model root and display texts, which the menu nodes use
 * for their names through text guids. It then builds a tree keyed by access level, in which the
 * drive node is shared by both levels.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Logic.XPAHandler.Data;
using DORRIFEN.Logic;
using DORRIFEN.Models.ParameterSettings;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using jalvetia.x1menutree.v00;
using NUnit.Framework;

namespace DORRIFEN.Tests.Parameter
{
    /// <summary>
    /// The parameter menu is stored once per access level; the settings screen shows the tree of
    /// the current level and hides entries whose visibility reference does not hold.
    /// </summary>
    [TestFixture]
    public class AccessLevelMenuTest
    {
        private const string FileName = "levels.xpa";

        [TearDown]
        public void CloseFile()
        {
            XpaDataContainer.getInstance().Remove(FileName);
            XpaDataContainerBase.ActiveContainerName = string.Empty;
        }

        [Test]
        public void EachAccessLevelGetsItsOwnMenuAndAReferenceHidesAnEntry()
        {
            var mode = new EnumParameter { Guid = 0x50, DataType = ParameterDataType.Enum, EnumParamTypeRef = new EnumParameterType(), ActualValue = 1u };
            var speed = new Int32Parameter { Guid = 0x51, DataType = ParameterDataType.Int32, Int32ParamTypeRef = new Int32ParameterType() };
            var block = new FunctionalBlock { Guid = 1, ParamsByGuid = new Dictionary<uint, BaseParameter> { { 0x50, mode }, { 0x51, speed } } };
            var model = new ModelRoot { FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { 1, block } } };
            var texts = new SystemLanguageStorage();
            // Node names are looked up here by text guid: 0x20 gives Drive and 0x30 gives Service.
            texts.SetDispTextDict("ENU", new Dictionary<uint, string> { { 0x20, "Drive" }, { 0x30, "Service" } });
            XpaDataContainer.getInstance().Add(new XpaContainerItem { Identifier = FileName, Modelroot = model, TextContainer = texts });
            XpaDataContainerBase.ActiveContainerName = FileName;

            var drive = new X1MenuNode { guid = 2, textguid = 0x20 };
            drive.leafs.Add(new X1MenuLeaf { child_guid = 0x51, order = 1 });
            // Shown only while the mode parameter is 2.
            drive.leafs.Add(new X1MenuLeaf { child_guid = 0x50, order = 2, VisibleReference = 0x50, VisibleCondition = 1, VisibleValue = 2 });
            var service = new X1MenuNode { guid = 3, textguid = 0x30, order = 1 };
            service.leafs.Add(new X1MenuLeaf { child_guid = 0x50 });
            var tree = new Dictionary<uint, List<X1MenuNode>>
            {
                { (uint)EAccessLevel.EE_AL_USER, new List<X1MenuNode> { drive } },
                { (uint)EAccessLevel.EE_AL_DEALER, new List<X1MenuNode> { drive, service } }
            };

            // GetMetaData returns the nodes of the level asked for: the user list has only Drive,
            // and the dealer list has Drive then Service.
            var user = ParameterSettingsModel.GetMetaData(EAccessLevel.EE_AL_USER, tree);
            var dealer = ParameterSettingsModel.GetMetaData(EAccessLevel.EE_AL_DEALER, tree);

            Assert.AreEqual(new[] { "Drive" }, user.Select(node => node.Name).ToArray());
            Assert.AreEqual(new[] { "Drive", "Service" }, dealer.Select(node => node.Name).ToArray());
            // This is a static flag, so the false set here stays for later tests in the same run.
            ParameterVisibilityHandler.SetVisibilityOptionInactive = false;
            // Leafs[0] is speed, which has no reference and is shown. Leafs[1] is the mode leaf,
            // hidden while mode is 1 and shown once it becomes 2.
            Assert.IsFalse(ParameterVisibilityHandler.IsHidden(user[0].Leafs[0], model));
            Assert.IsTrue(ParameterVisibilityHandler.IsHidden(user[0].Leafs[1], model));
            mode.ActualValue = 2u;
            Assert.IsFalse(ParameterVisibilityHandler.IsHidden(user[0].Leafs[1], model));
        }
    }
}
