/*
 * Passes the default configuration manager's button clicks and grid edits on to subscribers as
 * parameterless events, leaving all saving, loading and deleting to whoever handles them. Each
 * handler raises its event only when someone has subscribed, so a click does nothing otherwise.
 */
using DORRIFEN.Logic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// Interaction logic for DefaultConfigManagerControl.xaml
    /// </summary>
    public partial class DefaultConfigManagerControl : UserControl
    {
        public event Action SaveCurrentClicked;
        public event Action SaveFromFileClicked;
        public event Action DeleteSelectedClicked;
        public event Action LoadSelectedClicked;
        public event Action DataEdited;

        public DefaultConfigManagerControl()
        {
            InitializeComponent();

            // Listens for binding updates on the grid as a whole; WPF raises SourceUpdated only
            // for bindings that have NotifyOnSourceUpdated enabled.
            Binding.AddSourceUpdatedHandler(DataGrid, OnDataGridSourceUpdated);
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            if (SaveCurrentClicked != null) SaveCurrentClicked();
        }

        private void BtnSaveEx_OnClick(object sender, RoutedEventArgs e)
        {
            if (SaveFromFileClicked != null) SaveFromFileClicked();
        }

        private void BtnLoad_OnClick(object sender, RoutedEventArgs e)
        {
            if (LoadSelectedClicked != null) LoadSelectedClicked();
        }


        private void BtnDel_OnClick(object sender, RoutedEventArgs e)
        {
            if (DeleteSelectedClicked != null) DeleteSelectedClicked();
        }


        private void OnDataGridSourceUpdated(object sender, DataTransferEventArgs e)
        {
            //changing values without committing value via enter. UpdateSource by Lostfocus
            if (e.OriginalSource is TextBlock)
            {
                
                // Only updates whose original source is a TextBlock count as an edit; updates
                // coming from any other element are ignored.
                if (DataEdited != null) DataEdited();
            }
        }

        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }
    }
}
