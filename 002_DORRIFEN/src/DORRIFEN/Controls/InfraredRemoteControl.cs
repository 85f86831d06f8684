/*
 * Code-behind for a control that edits the infrared functions of the data context's selected item.
 * Each context-menu item carries a button index in its CommandParameter. The click handlers turn
 * that index into a slot of SelectedItem.Functions and load, save, delete, copy or paste that
 * slot, delegating loading and deletion to the data context. Text edits are forwarded to the data
 * context as well. DataContext must be an InfraredConfiguratorDataContext for any handler to work.
 */
using System.Windows;
using System.Windows.Controls;
using Jalvetia.Econ.Core.Logic.RemoteControl;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.RemoteControl;
using DORRIFEN.Data;
using System.Diagnostics.CodeAnalysis;
using Clipboard = System.Windows.Forms.Clipboard;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace DORRIFEN.Controls
{
    public partial class InfraredRemoteControl
    {
        public InfraredRemoteControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast runs on every access, so a DataContext of another type throws
        /// InvalidCastException. A null DataContext leads to a NullReferenceException at the
        /// caller.
        /// </summary>
        private InfraredConfiguratorDataContext GetDataContext => (InfraredConfiguratorDataContext)DataContext;

        private void LoadMenuItemClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog o = new OpenFileDialog
            {
                Title = AppResources.Ir_LoadCode,
                Filter = AppResources.Irc_FileFilter_Load,
                CheckFileExists = true,
                Multiselect = false
            };
            if (o.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                GetDataContext.LoadFunction(o.FileName, GetCallingTextBoxIndex(sender));
            }
        }

        private void SaveMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The save dialog opens only when the slot holds codes, so an empty function is
            // silently skipped. The function's label becomes the suggested file name.
            if (GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)].Codes.Count > 0)
            {
                System.Windows.Forms.SaveFileDialog save = new SaveFileDialog
                {
                    Title = AppResources.Ir_SaveCode,
                    FileName = GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)].Label,
                    Filter = AppResources.Irc_FileFilter_Save
                };
                if (save.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)].Save(save.FileName, 1, false);
                }
            }
        }

        private void DeleteMenuItemClick(object sender, RoutedEventArgs e)
        {
            GetDataContext.DeleteFunction(GetCallingTextBoxIndex(sender));
        }

        private void CopyMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The Function object itself goes on the clipboard. The paste handler retrieves it
            // under its type's full name.
            Clipboard.SetDataObject(GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)]);
        }

        private void PasteMenuItemClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.IDataObject iData = Clipboard.GetDataObject();
            if (iData != null)
            {
                // If the clipboard holds nothing in that format, this yields null and the paste
                // does nothing.
                Function function = (Function) iData.GetData(typeof(Function).FullName);
                if (function != null)
                {
                    // The pasted label is replaced with the target slot's label. For example,
                    // copying slot 3 into slot 5 gives it slot 5's label.
                    function.Label = X1Project.RemoteButtonLabels[GetCallingTextBoxIndex(sender)];
                    GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)] = function;
                }
            }
        }

        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Called on every text change, not only when editing ends.
            GetDataContext.TextChanged();
        }

        private int GetCallingTextBoxIndex(object sender)
        {
            // A MenuItem's CommandParameter must be a numeric string. Any other sender maps to
            // index 0.
            return (sender as MenuItem) != null ? int.Parse((string)((MenuItem)sender).CommandParameter) : 0;
        }
    }
}
