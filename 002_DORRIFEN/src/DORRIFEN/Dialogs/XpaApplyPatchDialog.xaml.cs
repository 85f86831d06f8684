using System.Collections.Generic;
using System.Windows;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Shows a patch file before it is applied: its description, the parameters it sets with
    /// their menu path, and its targets (system only, seat, MIO). OK closes with DialogResult true.
    /// </summary>
    public partial class XpaApplyPatchDialog : Window
    {
        internal XpaApplyPatchDialog(string description, List<EntityBase> parameters, List<MenuModelNode> metaData, bool patchSeat, bool patchMio, bool limitToSystem)
        {
            InitializeComponent();
            DescriptionText.Text = description;
            ParameterList.ItemsSource = XpaCreatePatchDialog.DescribeParameters(parameters, metaData);
            PatchSeatBox.IsChecked = patchSeat;
            PatchMioBox.IsChecked = patchMio;
            LimitToSystemBox.IsChecked = limitToSystem;
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
