/*
 * Code-behind for editing the functions of the selected remote-control entry, indexing directly
 * into SelectedItem.Functions with no paging. Context-menu handlers parse the sending MenuItem's
 * CommandParameter into a slot index, then load, save, delete, copy or paste the Function at that
 * index through the InfraredConfiguratorDataContext in DataContext. Unlike the six-button control
 * it uses the WinForms clipboard, and pasting replaces the whole Function while relabelling it
 * with the target button's fixed label.
 */
#region using Directives

using System.Windows;

#endregion

namespace DORRIFEN.Controls
{
    #region using Directives

    using System.Windows.Controls;
    using System.Windows.Forms;

    using Jalvetia.Econ.Core.Logic.RemoteControl;
    using Jalvetia.Econ.Resource.Localization;
    using Jalvetia.RemoteControl;

    using DORRIFEN.Data;

    #endregion

    /// <summary>
    /// Interaction logic for InfraredFunctionRemoteControl.xaml
    /// </summary>
    public partial class InfraredFunctionRemoteControl
    {
        #region Private properties

        /// <summary>
        /// Gets the data context.
        /// </summary>
        /// <value>
        /// The data context.
        /// </value>
        private InfraredConfiguratorDataContext GetDataContext
        {
            // Casts on every access, so DataContext must already hold the data context when a
            // handler runs.
            get { return (InfraredConfiguratorDataContext)DataContext; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InfraredFunctionRemoteControl"/> class.
        /// </summary>
        public InfraredFunctionRemoteControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Private methods

        private void LoadMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Only an existing single file is accepted, and loading runs only when the user
            // confirms with OK.
            using (var openFileDialog = new OpenFileDialog { Title = AppResources.Ir_LoadCode, Filter = AppResources.Irc_FileFilter_Load, CheckFileExists = true, Multiselect = false })
            {
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    GetDataContext.LoadFunction(openFileDialog.FileName, GetCallingTextBoxIndex(sender));
                }
            }
        }

        private void SaveMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Saving is skipped when the slot has no codes; otherwise the slot label is suggested
            // as the file name.
            if (GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)].Codes.Count > 0)
            {
                using (var saveFileDialog = new SaveFileDialog { Title = AppResources.Ir_SaveCode, FileName = GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)].Label, Filter = AppResources.Irc_FileFilter_Save })
                {
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)].Save(saveFileDialog.FileName);
                    }
                }
            }
        }

        private void DeleteMenuItemClick(object sender, RoutedEventArgs e)
        {
            GetDataContext.DeleteFunction(GetCallingTextBoxIndex(sender));
        }

        private void CopyMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The Function object goes on the WinForms clipboard, and paste reads it back by the
            // type's full name.
            System.Windows.Forms.Clipboard.SetDataObject(GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)]);
        }

        private void PasteMenuItemClick(object sender, RoutedEventArgs e)
        {
            IDataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject();
            if (dataObject != null)
            {
                // A clipboard without data in that format yields null and nothing is pasted.
                var function = (Function)dataObject.GetData(typeof(Function).FullName);
                if (function != null)
                {
                    // The pasted function takes the target slot's label, so copying slot 0 into
                    // slot 2 yields RemoteButtonLabels[2], and the whole object then replaces the
                    // slot's entry.
                    function.Label = X1Project.RemoteButtonLabels[GetCallingTextBoxIndex(sender)];
                    GetDataContext.SelectedItem.Functions[GetCallingTextBoxIndex(sender)] = function;
                }
            }
        }

        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text edit is reported to the data context.
            GetDataContext.TextChanged();
        }

        /// <summary>
        /// The CommandParameter is expected to be a string holding a decimal slot index; a sender
        /// that is not a MenuItem falls back to slot 0.
        /// </summary>
        private int GetCallingTextBoxIndex(object sender)
        {
            System.Windows.Controls.MenuItem element = sender as System.Windows.Controls.MenuItem;

            if (element != null)
            {
                return int.Parse((string)element.CommandParameter);
            }

            return 0;
        }

        #endregion
    }
}
