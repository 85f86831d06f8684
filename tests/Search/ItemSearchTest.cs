/*
 * Builds small menu and monitor trees in memory and runs the search handlers on them. Parameters
 * are found by their own name or by the text of a menu on their path, without regard to case, and
 * each hit gives its main and sub menu positions. Monitor nodes whose device is not present are
 * left out, the parameter path passes over hidden nodes, and a pattern search keeps \d as a
 * character class. Menu names come from a SystemLanguageStorage filled for ENU by text GUID.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DORRIFEN.Core.Logic;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using jalvetia.x1menutree.v00;
using NUnit.Framework;

namespace DORRIFEN.Tests.Search
{
    /// <summary>
    /// Finding a parameter of the menu tree or a monitor value of the monitor tree by a part of
    /// its name or of the path that leads to it.
    /// </summary>
    [TestFixture]
    public class ItemSearchTest
    {
        [TearDown]
        public void ShowAll()
        {
            // DeviceData is static, so it is reset after each test to keep one test's device list
            // from hiding items in another.
            ParameterVisibilityHandler.DeviceData = new List<X1TopoDevice>();
        }

        [Test]
        public void AParameterIsFoundByPartOfItsNameAndOfItsMenu()
        {
            var texts = new SystemLanguageStorage();
            // These menu nodes have only a TextGuid, so their names come from this ENU table: 0x20
            // Seating, 0x30 Drive, 0x31 Speed limits.
            texts.SetDispTextDict("ENU", new Dictionary<uint, string> { { 0x20, "Seating" }, { 0x30, "Drive" }, { 0x31, "Speed limits" } });
            var forward = new Int32Parameter { Guid = 7 };
            var speedMenu = new MenuModelNode { TextGuid = 0x31, Leafs = new List<MenuModelParam> { new MenuModelParam(new X1MenuLeaf()) { Name = "Max forward", Param = forward }, new MenuModelParam(new X1MenuLeaf()) { Name = "Max reverse" } } };
            var tree = new List<MenuModelNode>
            {
                new MenuModelNode { TextGuid = 0x20, SubEntries = new ObservableCollection<MenuModelEntry>() },
                new MenuModelNode { TextGuid = 0x30, SubEntries = new ObservableCollection<MenuModelEntry> { speedMenu } }
            };

            // FORWARD in capitals still finds Max forward, while Max reverse is not returned.
            var byName = MenuItemSearchHandler.ProvideMenuItemsBySearchString(tree, "FORWARD", new ModelRoot(), texts);
            // limit matches only the menu text Speed limits, so the single hit is that submenu,
            // not its leaves.
            var byMenu = MenuItemSearchHandler.ProvideMenuItemsBySearchString(tree, "limit", new ModelRoot(), texts);

            Assert.AreEqual(1, byName.Count);
            Assert.AreSame(forward, byName[0].ConcerningParameter);
            Assert.AreEqual(MenuItemDefinitionType.Parameter, byName[0].DefinitionType);
            // Main level 1 is Drive, the second top node counted from 0; sub level 0 is Speed
            // limits, its first entry.
            Assert.AreEqual(1, byName[0].MainMenuLevel);
            Assert.AreEqual(0, byName[0].SubMenuLevel);
            Assert.AreEqual(MenuItemDefinitionType.SubMenu, byMenu.Single().DefinitionType);
            Assert.AreEqual(1, byMenu.Single().MainMenuLevel);
        }

        [Test]
        public void AMonitorValueOfAMissingDeviceIsNotFound()
        {
            // An empty device list means the device behind HideIfNotPresentGuid 0x4711 is absent.
            ParameterVisibilityHandler.DeviceData = new List<X1TopoDevice>();
            var lightsCurrent = new Int32MonitorValue { Guid = 9 };
            var tree = new List<MonitorModelNode>
            {
                new MonitorModelNode { Name = "Lights module", HideIfNotPresentGuid = 0x4711, Leafs = new List<MonitorModelParam> { new MonitorModelParam { Name = "Lights current", Param = new Int32MonitorValue { Guid = 8 } } } },
                new MonitorModelNode { Name = "Power", SubEntries = new ObservableCollection<MonitorModelEntry> { new MonitorModelNode { Name = "Battery", Leafs = new List<MonitorModelParam> { new MonitorModelParam { Name = "Motor current", Param = lightsCurrent } } } } }
            };

            // current is part of both Lights current and Motor current, but the hidden Lights
            // module drops its leaf.
            var found = MonitorItemSearchHandler.ProvideMonitorItemsBySearchString(tree, "current", new MonitorRoot());

            Assert.AreEqual(1, found.Count);
            Assert.AreSame(lightsCurrent, found[0].ConcerningMonitorValue);
            // The hidden main node takes no menu position.
            Assert.AreEqual(0, found[0].MainMonitorLevel);
            Assert.AreEqual(0, found[0].SubMenuLevel);
        }

        [Test]
        public void AHiddenLeafWithoutParameterDoesNotEndThePathSearch()
        {
            var forward = new Int32Parameter { Guid = 7 };
            // The hidden node's leaf has no Param; the path search must go past it and on to Max
            // forward in Limits.
            var hidden = new MenuModelNode { Name = "Hidden", Leafs = new List<MenuModelParam> { new MenuModelParam(new X1MenuLeaf()) { Name = "Label" } } };
            var limits = new MenuModelNode { Name = "Limits", HiddenNodes = new List<MenuModelNode> { hidden }, Leafs = new List<MenuModelParam> { new MenuModelParam(new X1MenuLeaf()) { Name = "Max forward", Param = forward } } };
            var tree = new List<MenuModelNode> { new MenuModelNode { Name = "Drive", SubEntries = new ObservableCollection<MenuModelEntry> { limits } } };

            // The path joins node names with / from the top, Drive then Limits, and leaves the
            // hidden node out.
            Assert.AreEqual("Drive/Limits", DORRIFEN.Extensions.Parameter.EntityBaseExtensions.GetParameterPath(forward, tree));
        }

        [Test]
        public void APatternSearchKeepsItsCharacterClasses()
        {
            var texts = new SystemLanguageStorage();
            texts.SetDispTextDict("ENU", new Dictionary<uint, string> { { 0x20, "Seating" }, { 0x30, "Drive 2" } });
            var tree = new List<X1MenuNode> { new X1MenuNode { textguid = 0x20 }, new X1MenuNode { textguid = 0x30 } };

            // With these flags \d is kept as a digit class rather than matched as literal text, so
            // it matches only the 2 in Drive 2.
            var found = MenuItemSearchHandler.FilterMenuItemsBySearchString(tree, @"\d", new ModelRoot(), texts, false, true, false).ToList();

            Assert.AreEqual(0x30u, found.Single().textguid);
        }
    }
}
