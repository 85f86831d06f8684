/*
 * Backs a selection dialog over a two-level tree of checkable items whose Tag holds a menu node or
 * a parameter. It turns the check state into the list of menu nodes to clone. A fully checked
 * top-level node is taken as it is. A partially checked one is replaced by a new node that holds
 * only its checked children. Changing IsSelectAllEnabled pushes the new check state down into the
 * tree.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Logic;
using Prism.Mvvm;

namespace DORRIFEN.Models.ParameterCloning
{
    public class ParameterCloneSelectionDialogModel : BaseModel
    {
        /// <summary>
        /// Must be set before CreateListOfSelectedParameters runs or IsSelectAllEnabled changes,
        /// since both iterate it.
        /// </summary>
        public List<X1ImportTreeViewModel> X1ImportTree { get; set; }

        internal List<MenuModelNode> CreateListOfSelectedParameters()
        {
            List<MenuModelNode> nodes = new List<MenuModelNode>();

            foreach (var firstLevelNode in X1ImportTree)
            {
                // Top-level items tagged with anything other than MenuModelNode are ignored here,
                // and so are unchecked (false) nodes.
                if (firstLevelNode.Tag is MenuModelNode)
                {
                    var node = firstLevelNode.Tag as MenuModelNode;

                    if (firstLevelNode.IsChecked == true)
                    {
                        nodes.Add(node);
                        continue;
                    }

                    // Null means a partial selection.
                    if (firstLevelNode.IsChecked == null)
                    {
                        // The filtered node starts with empty collections so the Add calls below
                        // work. None of the original node's other properties are carried over.
                        var filteredNode = new MenuModelNode
                        {
                            Leafs = new List<MenuModelParam>(),
                            HiddenNodes = new List<MenuModelNode>(),
                            SubEntries = new System.Collections.ObjectModel.ObservableCollection<MenuModelEntry>()
                        };

                        // Only direct children are inspected. Checked parameters go to Leafs and
                        // checked sub-nodes go to SubEntries.
                        foreach (var node2 in firstLevelNode.Children)
                        {
                            if (node2.IsChecked == true)
                            {
                                if (node2.Tag is MenuModelParam)
                                {
                                    var param = node2.Tag as MenuModelParam;
                                    filteredNode.Leafs.Add(param);
                                }

                                if (node2.Tag is MenuModelNode)
                                {
                                    var subNode = node2.Tag as MenuModelNode;
                                    filteredNode.SubEntries.Add(subNode);
                                }
                            }
                        }

                        // A partially checked node with no matching checked children still yields
                        // an empty filtered node.
                        nodes.Add(filteredNode);
                    }
                }
            }

            return nodes;
        }

        private string _infoText;
        public string InfoText
        {
            get => _infoText;
            set => SetProperty(ref _infoText, value);
        }

        private bool _isSelectAllEnabled = true;
        public bool IsSelectAllEnabled
        {
            get => _isSelectAllEnabled;

            set
            {
                // Only a real change touches the tree; since the field starts true, setting true
                // first does nothing.
                if (_isSelectAllEnabled != value)
                {
                    _isSelectAllEnabled = value;
                    UpdateTreeCheckBoxes(_isSelectAllEnabled);
                }
            }
        }

        /// <summary>
        /// Node-tagged top-level items are set directly. For parameter-tagged top-level items only
        /// their parameter-tagged children are set, and the item itself keeps its state.
        /// </summary>
        private void UpdateTreeCheckBoxes(bool selectAll)
        { 
            foreach (var firstLevelNode in X1ImportTree)
            {
                if (firstLevelNode.Tag is MenuModelNode)
                {
                    firstLevelNode.IsChecked = selectAll;
                    continue;
                }

                if (firstLevelNode.Tag is MenuModelParam)
                {
                    foreach (var secondLevelNode in firstLevelNode.Children)
                    {
                        if (secondLevelNode.Tag is MenuModelParam)
                        {
                            secondLevelNode.IsChecked = selectAll;
                        }
                    }
                }
            }
        }

        public bool IsMioImportEnabled { get; set; }

        public bool IsSeatImportEnabled { get; set; }
    }
}
