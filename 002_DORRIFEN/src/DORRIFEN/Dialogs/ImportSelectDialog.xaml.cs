/*
 * Lets the user tick which parameter groups to import in a checkbox tree, then returns the ticked
 * groups to the caller. The root list is built and bound when the window loads. Both the
 * select-all box and the OK button walk that same list. OK turns each root's check state into
 * MenuModelNode entries in SelectedParameterList and sets DialogResult, while Escape closes
 * without doing either.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Logic;

namespace DORRIFEN.Dialogs
{
    public partial class ImportSelectDialog : Window
    {
        public List<MenuModelNode> SelectedParameterList { get; set; }

        public bool SelectAll { get; set; }
        public bool CloneSeat { get; set; }
        public bool CloneMio { get; set; }
        private List<X1ImportTreeViewModel> treeRootList;
        public string DialogTitle { get; set; }

        public ImportSelectDialog(string dialogTitle) : base()
        {
            this.DialogTitle = dialogTitle;
            this.InitializeComponent();
            this.Loaded += this.Window_Loaded;
            this.PreviewKeyDown += CloseOnEscape;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // treeRootList stays null until this runs, and both click handlers iterate it.
            treeRootList = X1ImportTreeViewModel.CreateTargetParameterList();
            treeView.ItemsSource = treeRootList;
        }

        private void CloseOnEscape(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Only roots tagged MenuModelNode are set directly. For a root tagged MenuModelParam,
            // the root itself is left alone and only its MenuModelParam children change.
            SelectAll = SelectAllCheckbox.IsChecked.Value;
            foreach (var node in treeRootList)
            {
                if (node.Tag is MenuModelNode)
                {
                    node.IsChecked = SelectAll;
                }
                else
                    if (node.Tag is MenuModelParam)
                    {
                        foreach (var child in node.Children)
                        {
                            if (child.Tag is MenuModelParam)
                            {
                                child.IsChecked = SelectAll;
                            }
                        }
                    }
            }
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The list is only assigned here, so after Escape it keeps whatever value it had
            // before.
            this.SelectedParameterList = new List<MenuModelNode>();
            foreach (var node in treeRootList)
            {
                // Roots tagged with anything other than MenuModelNode are never returned, even
                // when checked.
                if (node.Tag is MenuModelNode)
                {
                    var menuModelNode = node.Tag as MenuModelNode;
                    // A true state adds the original node unchanged, false adds nothing, and null
                    // (partly checked) is rebuilt below.
                    if (node.IsChecked.GetValueOrDefault())
                    {
                        SelectedParameterList.Add(menuModelNode);
                    }

                    if (!node.IsChecked.HasValue)
                    {
                        // The rebuilt node holds only the checked children: MenuModelParam tags go
                        // into Leafs and MenuModelNode tags into SubEntries, HiddenNodes stays
                        // empty, and nothing else is copied from the original.
                        var newNode = new MenuModelNode()
                        {
                            Leafs = new List<MenuModelParam>(),
                            HiddenNodes = new List<MenuModelNode>(),
                            SubEntries = new System.Collections.ObjectModel.ObservableCollection<MenuModelEntry>()
                        };
                        foreach (var child in node.Children)
                        {
                            if (child.IsChecked.GetValueOrDefault())
                            {
                                if (child.Tag is MenuModelParam)
                                {
                                    var paramModelParam = child.Tag as MenuModelParam;
                                    newNode.Leafs.Add(paramModelParam);
                                }
                                if (child.Tag is MenuModelNode)
                                {
                                    var paramMenuNode = child.Tag as MenuModelNode;
                                    newNode.SubEntries.Add(paramMenuNode);
                                }
                            }
                        }
                        SelectedParameterList.Add(newNode);
                    }
                }
            }
            // A true DialogResult closes the window and makes ShowDialog return true, which tells
            // the caller the list is filled.
            DialogResult = true;
        }
    }
}
