namespace DORRIFEN.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NotificationDialog.xaml
    /// </summary>
    public partial class NotificationDialog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationDialog"/> class.
        /// </summary>
        public NotificationDialog()
        {
            // Loads the XAML-defined NotificationImage; required before any named element is used.
            this.InitializeComponent();
        }
    }
}
