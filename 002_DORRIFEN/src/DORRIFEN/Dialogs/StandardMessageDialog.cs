/*
 * Shows a MessageProvider's text in an OK-only message box titled "Info", owned by the
 * application's main window, with the icon taken from the message type. GetMessage maps the type
 * to an icon and then shows the box either through the application dispatcher or directly. When
 * there is no main window, nothing is shown and a warning is logged instead.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Jalvetia.Econ.Core.Utilities.Logging;
using MessageHandler;
using MessageHandler.Interface;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Implementaion of a standard message dialog which blocks the execution
    /// until the dialog is completed.
    /// </summary>
    public class StandardMessageDialog : IReceiveMessage
    {
        #region Public Methods

        /// <summary>
        /// See base class <see cref="IReceiveMessage.GetMessage"/>
        /// </summary>
        public void GetMessage(MessageProvider messageProvider)
        {
            // Any message type other than Info, Warning or Error keeps MessageBoxImage.None, so
            // the box shows no icon.
            var image = MessageBoxImage.None;
            switch (messageProvider.Type)
            {
                case MessageType.Info:
                    image = MessageBoxImage.Information;
                    break;
                case MessageType.Warning:
                    image = MessageBoxImage.Warning;
                    break;
                case MessageType.Error:
                    image = MessageBoxImage.Error;
                    break;
            }

            if (Thread.CurrentThread == Dispatcher.CurrentDispatcher.Thread)
            {
                // Invoke runs ShowMessage on the application's dispatcher at ContextIdle priority.
                // It blocks the caller until the modal box has been closed.
                Application.Current.Dispatcher.Invoke(() => ShowMessage(messageProvider, image), DispatcherPriority.ContextIdle);
            }
            else if (Application.Current.MainWindow != null)
            {
                MessageBox.Show(Application.Current.MainWindow, messageProvider.Text,
                    "Info",
                    MessageBoxButton.OK, image, MessageBoxResult.OK);
            }
            else
            {
                EconLogger.Log.Warn("Econ MainWindow is NULL!");
            }
        }

        /// <summary>
        /// Runs on the application dispatcher and reads MainWindow at display time, so a main
        /// window that has gone away by then is logged rather than used as the owner.
        /// </summary>
        private static void ShowMessage(MessageProvider messageProvider, MessageBoxImage image)
        {
            if (Application.Current.MainWindow != null)
                MessageBox.Show(Application.Current.MainWindow, messageProvider.Text,
                    "Info",
                    MessageBoxButton.OK, image, MessageBoxResult.OK);
            else
                EconLogger.Log.Warn("Econ MainWindow is NULL!");
        }
        #endregion
    }
}
