/*
 * Code-behind for editing the MappedIo list in MioMappingDataNoEsm: buttons add, remove or clear
 * entries, and saving is handed to subscribers of SaveConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Jalvetia.Econ.Core.DataModel.Mio;
using jalvetia.x1meta;
using belviVel;

namespace DORRIFEN.Dialogs.ESM
{
    /// <summary>
    /// Interaction logic for MioConfigurator.xaml
    /// </summary>
    public partial class MioConfigurator : UserControl
    {
        public MioConfigurator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is not an EsmSupportDataContext; the handlers below cast it
        /// further to MioSupportDataContext, so the DataContext must be of that type.
        /// </summary>
        public EsmSupportDataContext Configuration
        {
            get
            {
                return DataContext as EsmSupportDataContext;
            }
        }

        public event EventHandler SaveConfiguration;

        /// <summary>
        /// Appends a blank MappedIo with no save.
        /// </summary>
        private void AddNewMappedIo(object sender, RoutedEventArgs e)
        {
            ((MioSupportDataContext)Configuration).MioMappingDataNoEsm.Add(new MappedIo());
        }

        /// <summary>
        /// Re-reads the multi-binding on the ComboBox's ItemsSource so its choices follow the
        /// current data; a ComboBox without such a binding is left as it is.
        /// </summary>
        private void RefreshItemsSource(object sender, System.EventArgs e)
        {
            var comboBox = sender as ComboBox;

            if (comboBox != null)
            {
                var bindingExpression = BindingOperations.GetMultiBindingExpression(comboBox, ItemsControl.ItemsSourceProperty);

                if (bindingExpression != null)
                {
                    bindingExpression.UpdateTarget();
                }
            }
        }
        /// <summary>
        /// The clicked button's DataContext is the row's MappedIo; removing it does not save,
        /// unlike DeleteAllMapping.
        /// </summary>
        private void DeleteRow(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;

            if (button != null)
            {
                ((MioSupportDataContext)Configuration).MioMappingDataNoEsm.Remove(button.DataContext as MappedIo);
            }
        }

        private void DeleteAllMapping(object sender, RoutedEventArgs e)
        {
            ((MioSupportDataContext)Configuration).MioMappingDataNoEsm.Clear();
            OnSaveConfiguration(sender);
        }

        private void Save(object sender, RoutedEventArgs e)
        {
            OnSaveConfiguration(sender);
        }

        protected virtual void OnSaveConfiguration(object sender)
        {
            SaveConfiguration?.Invoke(sender, EventArgs.Empty);
        }
    }
}
