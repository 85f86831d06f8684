namespace DORRIFEN.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Prism.Events;
    using Prism.Services.Dialogs;

    /// <summary>
    /// Notification dialog window.
    /// </summary>
    /// <seealso cref="System.Windows.Window" />
    /// <seealso cref="Prism.Services.Dialogs.IDialogWindow" />
    public class NotificationDialogWindow : Window, IDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationDialogWindow" /> class.
        /// </summary>
        public NotificationDialogWindow()
        {
            // Owner is taken when the window is constructed, so a window built before MainWindow
            // exists has no owner and cannot centre on it.
            if (System.Windows.Application.Current.MainWindow != this)
            {
                this.Owner = System.Windows.Application.Current.MainWindow;
            }
            else
            {
                // WPF has made this first window the main window. Like the splash screen it must
                // not stay one: with ShutdownMode OnMainWindowClose, closing it would end the program.
                System.Windows.Application.Current.MainWindow = null;
            }
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public IDialogResult Result { get; set; }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void IDialogWindow.Close()
        {
            // Explicit implementations forward to the Window members so Prism can drive this
            // window through IDialogWindow.
            this.Close();
        }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        System.Windows.Window IDialogWindow.Owner
        {
            // Prism may replace the constructor-set owner through this property.
            get { return Owner; }
            set { Owner = value; }
        }

        /// <summary>
        /// Shows this instance.
        /// </summary>
        void IDialogWindow.Show()
        {
            this.Show();
        }

        /// <summary>
        /// Shows the this instance dialog box.
        /// </summary>
        bool? IDialogWindow.ShowDialog()
        {
            // Returns the WPF nullable result; Prism uses the Result property for the dialog
            // outcome.
            return this.ShowDialog();
        }

        /// <summary>
        /// Gets or sets the content of the user interface element.
        /// </summary>
        /// <returns>
        /// The content.
        /// </returns>
        object IDialogWindow.DataContext
        {
            get
            {
                // Prism assigns the dialog view model here, which CloseNonRelevantNotification
                // later inspects.
                return DataContext;
            }

            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// Occurs when the window is loaded.
        /// </summary>
        event RoutedEventHandler IDialogWindow.Loaded
        {
            add
            {
                // Forwarding the events lets Prism attach its own open and close handling to this
                // window.
                this.Loaded += value;
            }

            remove
            {
                this.Loaded -= value;
            }
        }

        /// <summary>
        /// Occurs when the window is closed.
        /// </summary>
        event EventHandler IDialogWindow.Closed
        {
            add
            {
                this.Closed += value;
            }

            remove
            {
                this.Closed -= value;
            }
        }

        /// <summary>
        /// Occurs when the window is closing.
        /// </summary>
        event System.ComponentModel.CancelEventHandler IDialogWindow.Closing
        {
            add
            {
                // Closing is forwarded so a handler can cancel the close.
                this.Closing += value;
            }

            remove
            {
                this.Closing -= value;
            }
        }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>
        /// The style.
        /// </value>
        Style IDialogWindow.Style 
        {
            // Lets Prism apply a window style registered for the dialog.
            get { return Style; }
            set { Style = value; }
        }
    }
}
