/*
 * Code-behind for the remote connection dialog. On load, it builds the acknowledgement text from a
 * localized string, turning the part inside angle brackets into a hyperlink that calls the view
 * model's ShowDisclaimerInfo. It also moves the caret to the end of a text box whenever its
 * binding transfers a value.
 */
namespace DORRIFEN.Views.RemoteConnection
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Jalvetia.Econ.Resource.Localization;
    using ViewModels.RemoteConnection;

    /// <summary>
    /// RemoteConnectionDialogView - usercontrol to display the Remote Connection dialog.
    /// </summary>
    public partial class RemoteConnectionDialogView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteConnectionDialogView" /> class.
        /// </summary>
        public RemoteConnectionDialogView()
        {
            this.InitializeComponent();
        }

        private void RemoteConnectionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.AssignAcknowledgementText(AppResources.Txt_Disclaimer_Ack_Note);
        }

        private void AssignAcknowledgementText(string text)
        {
            // For example, "Read the <disclaimer> first" splits into "Read the ", "disclaimer" and
            // " first", so the middle part becomes the link text.
            string[] splitText = text.Split('<', '>');
            // Any other part count, such as text without brackets or with two bracketed parts, is
            // shown unchanged as plain text, brackets included.
            if (splitText.Count() == 3)
            {
                Hyperlink hLink = new Hyperlink();
                hLink.Inlines.Add(splitText[1]);
                hLink.Click += this.Hyperlink_OnClick;
                this.AcknowledgementTextBlock.Inlines.Add(splitText[0]);
                this.AcknowledgementTextBlock.Inlines.Add(hLink);
                this.AcknowledgementTextBlock.Inlines.Add(splitText[2]);
            }
            else
            {
                this.AcknowledgementTextBlock.Inlines.Add(text);
            }
        }

        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            ((RemoteConnectionDialogViewModel)this.DataContext).ShowDisclaimerInfo();
        }

        /// <summary>
        /// Runs on a binding data transfer; focusing the TextBox and putting the caret after its
        /// text lets typing continue at the end of the updated value.
        /// </summary>
        private void OnChannelIdUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            textBox.Focus();
            textBox.CaretIndex = textBox.Text.Length;
        }
    }
}
