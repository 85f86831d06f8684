/*
 * Builds the dialog from its XAML and labels its OK button with localized text from AppResources.
 */
using Jalvetia.Econ.Resource.Localization;


namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Interaction logic for UserDetailsDialog.xaml
    /// </summary>
    public partial class UserDetailsDialog
    {
        #region Constructor
        public UserDetailsDialog()
        {
            InitializeComponent();
            btnOk.Content = AppResources.Btn_OK;
        }
        #endregion
    }
}
