/*
 * Code-behind for a paged six-slot infrared function editor, where every handler works through the
 * InfraredConfiguratorDataContext held in DataContext. Context-menu handlers for load, save,
 * delete, copy and paste pick their slot by parsing the sending MenuItem's CommandParameter as an
 * index into ActivePage. The page buttons move ActivePageNo between 1 and PagesCount, or point it
 * one past the last page while fewer than MaxPages exist. Deleting a page removes six consecutive
 * entries from the selected item's Functions list, so pages are stored there as flat blocks of
 * NumberOfButtons. DataContext must already hold the data context before any handler runs.
 */
#region using Directives

using System.Windows;

#endregion

namespace DORRIFEN.Controls
{
    #region using Directives

    using System.Windows.Controls;
    using System.Windows.Forms;

    using Jalvetia.Econ.Resource.Localization;
    using Jalvetia.RemoteControl;

    using DORRIFEN.Data;

    #endregion

    /// <summary>
    /// Interaction logic for Infrared6ButtonControl.xaml
    /// </summary>
    public partial class Infrared6ButtonControl
    {
        #region Constants

        /// <summary>
        /// Upper limit on the page count, checked by NewButtonClick before it moves to a new page.
        /// </summary>
        public const int MaxPages = 3;

        /// <summary>
        /// Slots per page, used by DeleteButtonClick both as the removal count and as the stride to
        /// a page's first entry, so page n starts at Functions index (n - 1) * 6.
        /// </summary>
        private const int NumberOfButtons = 6;

        #endregion

        #region Private properties

        /// <summary>
        /// Gets the data context.
        /// </summary>
        /// <value>
        /// The data context.
        /// </value>
        private InfraredConfiguratorDataContext GetDataContext
        {
            // Casts on every access, so a DataContext of another type throws here, and a null
            // DataContext fails at the first member access on the result.
            get { return (InfraredConfiguratorDataContext)DataContext; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Infrared6ButtonControl"/> class.
        /// </summary>
        public Infrared6ButtonControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Private methodes

        private void LoadMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The WinForms dialog accepts one existing file and is disposed by the using block,
            // and the slot is only loaded when the user confirms with OK.
            using (var openFileDialog = new OpenFileDialog { Title = AppResources.Ir_LoadCode, Filter = AppResources.Irc_FileFilter_Load, CheckFileExists = true, Multiselect = false })
            {
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    GetDataContext.LoadFunctionOnActivePage(openFileDialog.FileName, GetCallingTextBoxIndex(sender));
                }
            }
        }

        private void SaveMenuItemClick(object sender, RoutedEventArgs e)
        {
            // With no codes in the slot, nothing happens and no dialog is shown; otherwise the
            // slot label is the suggested file name.
            if (GetDataContext.ActivePage[GetCallingTextBoxIndex(sender)].Codes.Count > 0)
            {
                using (var saveFileDialog = new SaveFileDialog { Title = AppResources.Ir_SaveCode, FileName = GetDataContext.ActivePage[GetCallingTextBoxIndex(sender)].Label, Filter = AppResources.Irc_FileFilter_Save })
                {
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        GetDataContext.ActivePage[GetCallingTextBoxIndex(sender)].Save(saveFileDialog.FileName);
                    }
                }
            }
        }

        private void DeleteMenuItemClick(object sender, RoutedEventArgs e)
        {
            GetDataContext.DeleteFunctionOnActivePage(GetCallingTextBoxIndex(sender));
        }

        private void CopyMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Puts the Function object itself on the WPF clipboard, and PasteMenuItemClick reads
            // it back using the type's full name as the format.
            System.Windows.Clipboard.SetDataObject(GetDataContext.ActivePage[GetCallingTextBoxIndex(sender)]);
        }

        private void PasteMenuItemClick(object sender, RoutedEventArgs e)
        {
            System.Windows.IDataObject dataObject = System.Windows.Clipboard.GetDataObject();
            if (dataObject != null)
            {
                // When the clipboard holds no data in that format, GetData yields null and the
                // paste is skipped.
                var function = (Function)dataObject.GetData(typeof(Function).FullName);
                if (function != null)
                {
                    // The existing slot object keeps its identity, so only label, codes and
                    // repetition are taken from the pasted function, and writing it back through
                    // the indexer runs the ActivePage setter.
                    var currentFunction = GetDataContext.ActivePage[GetCallingTextBoxIndex(sender)];
                    currentFunction.Label = function.Label;
                    currentFunction.Codes = function.Codes;
                    currentFunction.Repetition = function.Repetition;
                    GetDataContext.ActivePage[GetCallingTextBoxIndex(sender)] = currentFunction;
                }
            }
        }

        /// <summary>
        /// The CommandParameter is expected to be a string holding a decimal slot index, for
        /// example "3" gives 3; a sender that is not a MenuItem falls back to slot 0.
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

        private void PreviousButtonClick(object sender, RoutedEventArgs e)
        {
            // Pages are numbered from 1, so Previous does nothing on the first page.
            if (GetDataContext.ActivePageNo > 1)
            {
                GetDataContext.ActivePageNo--;
            }
        }

        private void NextButtonClick(object sender, RoutedEventArgs e)
        {
            // Next stops at the last existing page.
            if (GetDataContext.ActivePageNo < GetDataContext.PagesCount)
            {
                GetDataContext.ActivePageNo++;
            }
        }

        private void NewButtonClick(object sender, RoutedEventArgs e)
        {
            if (GetDataContext.PagesCount < MaxPages)
            {
                // No entries are added here; for example with 2 pages the active page becomes 3,
                // and creating that page is left to the data context.
                GetDataContext.ActivePageNo = GetDataContext.PagesCount + 1;
            }
        }

        private void DeleteButtonClick(object sender, RoutedEventArgs e)
        {
            // At least one page always remains.
            if (GetDataContext.PagesCount > 1)
            {
                // Removing six times at the same index works because each removal shifts later
                // entries down; on page 2 index 6 is removed six times, dropping entries 6 to 11.
                for (int i = 0; i < NumberOfButtons; i++)
                {
                    GetDataContext.SelectedItem.Functions.RemoveAt((GetDataContext.ActivePageNo - 1) * NumberOfButtons);
                }

                // Deleting page 3 moves to page 2, deleting page 2 or 1 lands on page 1, which
                // then shows the entries that followed.
                if (GetDataContext.ActivePageNo > 2)
                {
                    GetDataContext.ActivePageNo--;
                }
                else
                {
                    GetDataContext.ActivePageNo = 1;
                }
            }
        }

        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text edit in a slot is reported to the data context.
            GetDataContext.TextChanged();
        }

        #endregion
    }
}
