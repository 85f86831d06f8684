using System.Windows;
using System.Windows.Controls;
using DORRIFEN.Models.SystemConfigurations;

namespace DORRIFEN.Views
{
    /// <summary>
    /// The default settings (system configurations) screen; SystemConfigurationsViewModel is its
    /// view model, SystemConfigurationsModel the data its controls bind.
    /// </summary>
    public partial class SystemConfigurationsView : UserControl
    {
        public SystemConfigurationsView()
        {
            InitializeComponent();
        }

        private SystemConfigurationsModel Model => DefaultConfigurationsGrid.DataContext as SystemConfigurationsModel;

        private void ViewLoaded(object sender, RoutedEventArgs e)
        {
            Model?.ViewLoadedCommand?.Execute(e);
        }

        /// <summary>
        /// An edited name or comment is written back to the chair's list, once the grid has
        /// committed it to the row.
        /// </summary>
        private void DataGridCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
            {
                Dispatcher.BeginInvoke(new System.Action(() => Model?.DataEditedCommand?.Execute(e.Row.Item)));
            }
        }
    }
}
