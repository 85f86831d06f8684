using System.Collections.Generic;
using System.Windows;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Asks for the description and the targets of a patch file: it lists the parameters the patch
    /// sets with their menu path; OK closes with DialogResult true.
    /// </summary>
    public partial class XpaCreatePatchDialog : Window
    {
        internal XpaCreatePatchDialog(List<EntityBase> parameters, List<MenuModelNode> metaData)
        {
            InitializeComponent();
            ParameterList.ItemsSource = DescribeParameters(parameters, metaData);
        }

        public string Description
        {
            get { return DescriptionBox.Text; }
            set { DescriptionBox.Text = value; }
        }

        public bool PatchSeat
        {
            get { return PatchSeatBox.IsChecked == true; }
            set { PatchSeatBox.IsChecked = value; }
        }

        public bool PatchMio
        {
            get { return PatchMioBox.IsChecked == true; }
            set { PatchMioBox.IsChecked = value; }
        }

        /// <summary>
        /// The patch applies only to the system it was made from (PatchMode 1).
        /// </summary>
        public bool LimitToSystem
        {
            get { return LimitToSystemBox.IsChecked == true; }
            set { LimitToSystemBox.IsChecked = value; }
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// One line per parameter: its menu path in the meta data and its display name. A
        /// parameter that no menu holds gets its name alone.
        /// </summary>
        internal static List<string> DescribeParameters(List<EntityBase> parameters, List<MenuModelNode> metaData)
        {
            var lines = new List<string>();
            foreach (var parameter in parameters)
            {
                if (parameter == null)
                {
                    continue;
                }
                var path = FindPath(metaData, parameter.Guid);
                lines.Add(path == null ? parameter.ActLangDisplayName : path + " / " + parameter.ActLangDisplayName);
            }
            return lines;
        }

        private static string FindPath(IEnumerable<MenuModelEntry> entries, uint guid)
        {
            if (entries == null)
            {
                return null;
            }
            foreach (var entry in entries)
            {
                var node = entry as MenuModelNode;
                if (node == null)
                {
                    continue;
                }
                if (node.Leafs != null && node.Leafs.Exists(l => l.Param != null && l.Param.Guid == guid))
                {
                    return node.Name;
                }
                var sub = FindPath(node.SubEntries, guid) ?? FindPath(node.HiddenNodes, guid);
                if (sub != null)
                {
                    return node.Name + " / " + sub;
                }
            }
            return null;
        }
    }
}
