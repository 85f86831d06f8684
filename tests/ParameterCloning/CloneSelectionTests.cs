using System.Collections.Generic;
using DORRIFEN.Models.ParameterCloning;
using DORRIFEN.ViewModels.ParameterCloning;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;
using Prism.Services.Dialogs;

namespace DORRIFEN.Tests.ParameterCloning
{
    [TestFixture]
    public class CloneSelectionTests
    {
        private static X1ImportTreeViewModel Item(object tag, params X1ImportTreeViewModel[] children)
        {
            var item = new X1ImportTreeViewModel { Tag = tag };
            item.Children.AddRange(children);
            return item;
        }

        [Test]
        public void OkHandsOnWholeCheckedMenusAndOnlyTheCheckedParametersOfPartlyCheckedOnes()
        {
            var wholeMenu = new MenuModelNode();
            var partMenu = new MenuModelNode();
            var chosen = new MenuModelParam(new X1MenuLeaf { child_guid = 1 });
            var left = new MenuModelParam(new X1MenuLeaf { child_guid = 2 });
            var chosenItem = Item(chosen);
            var partItem = Item(partMenu, chosenItem, Item(left));
            var model = new ParameterCloneSelectionDialogModel
            {
                X1ImportTree = new List<X1ImportTreeViewModel> { Item(wholeMenu, Item(new MenuModelParam(new X1MenuLeaf()))), partItem, Item(new MenuModelNode()) },
                IsMioImportEnabled = true
            };
            model.X1ImportTree[0].IsChecked = true;
            chosenItem.IsChecked = true;
            partItem.IsChecked = null;

            var viewModel = new ParameterCloneSelectionDialogViewModel();
            var parameters = new DialogParameters();
            parameters.Add(ParameterCloneSelectionDialogViewModel.KeyModel, model);
            viewModel.OnDialogOpened(parameters);
            IDialogResult result = null;
            viewModel.RequestClose += r => result = r;
            viewModel.CloseDialogCommand.Execute(ButtonResult.OK);

            Assert.AreEqual(ButtonResult.OK, result.Result);
            var nodes = result.Parameters.GetValue<List<MenuModelNode>>(ParameterCloneSelectionDialogViewModel.KeySelectedParameters);
            Assert.AreEqual(2, nodes.Count);
            Assert.AreSame(wholeMenu, nodes[0]);
            CollectionAssert.AreEqual(new[] { chosen }, nodes[1].Leafs);
            Assert.IsTrue(result.Parameters.GetValue<bool>(ParameterCloneSelectionDialogViewModel.KeyMioImport));
            Assert.IsFalse(result.Parameters.GetValue<bool>(ParameterCloneSelectionDialogViewModel.KeySeatImport));
        }
    }
}
