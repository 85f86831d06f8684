using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Microsoft.Win32;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Chat with the remote party of a remote-access session; media files are sent and received
    /// when the remote party supports them.
    /// </summary>
    public partial class ChatDialog : Window
    {
        public ChatDialog()
        {
            InitializeComponent();
        }

        public event EventHandler<string> ChatMessageSend;

        public event EventHandler<FileData> MediaFileSend;

        public bool SupportMediaFiles
        {
            get => SendFileButton.Visibility == Visibility.Visible;
            set => SendFileButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Progress of a file transfer in percent; may be set from any thread.
        /// </summary>
        public int Progress
        {
            set => Dispatcher.Invoke(() => ProgressBar.Value = value);
        }

        public void ChatMessageReceived(string message)
        {
            Dispatcher.Invoke(() => Messages.Items.Add("> " + message));
        }

        /// <summary>
        /// A received file is saved where the user chooses.
        /// </summary>
        public void MediaFileReceived(FileData file)
        {
            Dispatcher.Invoke(() =>
            {
                Messages.Items.Add("> " + file.fileName);
                var dialog = new SaveFileDialog { FileName = Path.GetFileName(file.fileName) };
                if (dialog.ShowDialog(this) == true)
                    File.WriteAllBytes(dialog.FileName, file.data);
            });
        }

        /// <summary>
        /// Closing a visible dialog only hides it, so the chat history stays for the session and
        /// it can be shown again; a hidden one closes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (IsVisible)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(MessageText.Text))
                return;
            Messages.Items.Add(MessageText.Text);
            ChatMessageSend?.Invoke(this, MessageText.Text);
            MessageText.Text = string.Empty;
        }

        private void SendFile_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) == true)
            {
                Messages.Items.Add(Path.GetFileName(dialog.FileName));
                MediaFileSend?.Invoke(this, new FileData { fileName = Path.GetFileName(dialog.FileName), data = File.ReadAllBytes(dialog.FileName) });
            }
        }
    }
}
