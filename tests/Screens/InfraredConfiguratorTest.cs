/*
 * Builds small infrared menu trees of Entry nodes in an InfraredConfiguratorDataContext. It checks
 * the context's limit checks, its change tracking against OriginalMenuEntries and its paging of
 * six-button pages. It then drives the control command of an InfraredDialogPresenter built with
 * null arguments. The helper tree has three levels with one node each, limits of 3 levels, 4 nodes
 * and 1 screen, and a cloned original, so the tree starts unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DORRIFEN.Data;
using DORRIFEN.Dialogs.Input;
using DORRIFEN.Logic;
using Jalvetia.Econ.Core.Logic.RemoteControl;
using Jalvetia.RemoteControl;
using NUnit.Framework;

namespace DORRIFEN.Tests.Screens
{
    /// <summary>
    /// The rules the infrared configurator's editing and upload rest on: the limits of the chair,
    /// unsaved changes and the six-button pages (InfraredConfiguratorDataContext), and the screen's
    /// button command into InfraredDialogPresenter.
    /// </summary>
    [TestFixture]
    public class InfraredConfiguratorTest
    {
        private static InfraredConfiguratorDataContext MenuOfThreeLevels()
        {
            var data = new InfraredConfiguratorDataContext { MaxLevels = 3, MaxNodes = 4, MaxScreens = 1 };
            var room = new Entry("Living room", 9);
            var tv = new Entry("TV", 9, "", room);
            var keys = new Entry("Keys", 20, "", tv);
            tv.Entries.Add(keys);
            room.Entries.Add(tv);
            data.MenuEntries.Add(room);
            // HasChanges compares against this copy; taking it after the tree is built makes the
            // tree start unchanged.
            data.OriginalMenuEntries = X1Project.Clone(data.MenuEntries);
            return data;
        }

        [Test]
        public void LimitsOfTheChairAreCheckedForUploadAndForAdding()
        {
            var data = MenuOfThreeLevels();

            // false checks the tree as it would be uploaded, true whether one more may be added: 3
            // nodes plus one still fit within 4, but the screen limit of 1 is already reached, so
            // only the adding check reports it.
            Assert.IsFalse(data.CheckMaxLevels(false));
            Assert.IsFalse(data.CheckMaxNodes(false));
            Assert.IsFalse(data.CheckMaxNodes(true));
            Assert.IsFalse(data.CheckMaxScreens(false));
            Assert.IsTrue(data.CheckMaxScreens(true));

            // A fourth level goes past the limit of 3 and makes 4 nodes, which still pass for
            // upload but leave no room for adding another.
            data.MenuEntries[0].Entries[0].Entries[0].Entries.Add(new Entry("Deep", 9));
            Assert.IsTrue(data.CheckMaxLevels(false));
            Assert.IsTrue(data.CheckMaxNodes(true));
            Assert.IsFalse(data.CheckMaxNodes(false));
        }

        [Test]
        public void EditedMenuHasChangesUntilItIsTakenAsOriginal()
        {
            var data = MenuOfThreeLevels();
            Assert.IsFalse(data.HasChanges);

            data.MenuEntries[0].Entries[0].Name = "Television";
            Assert.IsTrue(data.HasChanges);

            // Taking a new clone as the original is what clears HasChanges again.
            data.OriginalMenuEntries = X1Project.Clone(data.MenuEntries);
            Assert.IsFalse(data.HasChanges);
        }

        [Test]
        public void NewSixButtonPageAddsSixFunctionsAndPagesMapToTheirSlots()
        {
            var data = MenuOfThreeLevels();
            var keys = data.MenuEntries[0].Entries[0].Entries[0];
            data.SelectedItem = keys;
            Assert.AreEqual(1, data.PagesCount);

            // Setting page 2 creates it and brings Functions to 12, six slots per page.
            data.ActivePageNo = 2;
            Assert.AreEqual(12, keys.Functions.Count);
            Assert.AreEqual(2, data.PagesCount);

            // Slot 1 of page 2 maps to Functions index 6 + 1 = 7.
            data.ActivePage[1] = new Function { Label = "Volume up" };
            Assert.AreEqual("Volume up", keys.Functions[7].Label);
            // The slot at index 7 is still there after deleting, now with an empty label.
            data.DeleteFunctionOnActivePage(1);
            Assert.AreEqual(string.Empty, keys.Functions[7].Label);
        }

        [Test]
        public void DeleteCommandRemovesTheSelectedEntryThroughThePresenter()
        {
            // Null arguments are enough to reach DataContext and its command here.
            var presenter = new InfraredDialogPresenter(null, false, null);
            var data = presenter.DataContext;
            var room = new Entry("Living room", 9);
            var tv = new Entry("TV", 9, "", room);
            room.Entries.Add(tv);
            data.MenuEntries.Add(room);
            data.SelectedItem = tv;
            var command = data.InfraredConfiguratorControlCommandParameter.ControlCommand;

            Assert.IsTrue(command.CanExecute(InfraredConfiguratorControlCommandTypes.Delete));
            command.Execute(InfraredConfiguratorControlCommandTypes.Delete);

            // tv leaves its parent's Entries, while the top-level list still holds the room.
            Assert.IsEmpty(room.Entries);
            Assert.AreEqual(1, data.MenuEntries.Count);
        }

        [Test]
        public void MoveLevelDownBehindAScreenWithCodeAtTheNodeLimitLeavesTheTreeAsItWas()
        {
            var presenter = new InfraredDialogPresenter(null, false, null);
            var data = presenter.DataContext;
            var room = new Entry("Living room", 9);
            var keys = new Entry("Keys", 20, "", room);
            var function = new Function { Label = "On" };
            // keys gets a function carrying one RC5 code and comes before tv in the room.
            function.Codes.Add(new Code(2, 3600, 30000, new List<Frame> { new Frame(1, new List<uint> { 889, 889, 1778 }) }) { Type = CodeType.RC5 });
            keys.Functions.Add(function);
            var tv = new Entry("TV", 9, "", room);
            room.Entries.Add(keys);
            room.Entries.Add(tv);
            data.MenuEntries.Add(room);
            // Room, keys and tv make three nodes, which puts the tree at the limit of 3.
            data.MaxNodes = 3;
            data.SelectedItem = tv;

            data.InfraredConfiguratorControlCommandParameter.ControlCommand.Execute(InfraredConfiguratorControlCommandTypes.MoveLevelDown);

            // keys stays first and tv gets no children, so no part of the move was applied.
            CollectionAssert.AreEqual(new[] { keys, tv }, room.Entries);
            Assert.IsEmpty(tv.Entries);
            Assert.AreSame(tv, data.SelectedItem);
        }
    }
}
