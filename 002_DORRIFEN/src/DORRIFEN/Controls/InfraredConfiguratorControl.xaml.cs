/*
 * Hosts the infrared configurator around an InfraredDialogPresenter created in the constructor.
 * The presenter's data context becomes this control's DataContext, its MenuEntries feed the
 * MenuTree, and the MenuTree is handed back to the data context. The presenter's progress, start
 * and stop transfer events are re-raised as this control's own events, so outer code only
 * subscribes here. Tree and text box handlers keep SelectedItem and IsInEditMode in step with the
 * UI: a double-click enters edit mode, while Return, Escape or focus loss leave it. Dispose passes
 * on to the presenter.
 */
namespace DORRIFEN.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using DORRIFEN.Data;
    using DORRIFEN.Dialogs;
    using DORRIFEN.Logic;

    /// <summary>
    /// Interaction logic for InfraredConfiguratorControl.xaml
    /// </summary>
    public partial class InfraredConfiguratorControl : IDisposable
    {
        #region Private members

        /// <summary>
        /// InfraredDialogPresenter instance
        /// </summary>
        private readonly InfraredDialogPresenter _infraredDialogPresenterDialogPresenter;

        #endregion

        /// <summary>
        /// Occurs when [on transfer progress].
        /// </summary>
        public event ProgressEvent OnTransferProgress;

        /// <summary>
        /// Raised when the presenter starts a transfer, with the presenter's sender and arguments
        /// passed through unchanged.
        /// </summary>
        public event EventHandler OnStartTransfer;

        /// <summary>
        /// Raised when the presenter stops a transfer, passed through the same way as
        /// OnStartTransfer.
        /// </summary>
        public event EventHandler OnStopTransfer;
        /// <summary>
        /// Gets the data context.
        /// </summary>
        /// <value>
        /// The data context.
        /// </value>
        public InfraredConfiguratorDataContext GetDataContext
        {
            // Valid once the constructor has assigned DataContext; before that the cast yields
            // null.
            get { return (InfraredConfiguratorDataContext)DataContext; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfraredConfiguratorControl"/> class.
        /// </summary>
        /// <param name="programmerStateMachineHandler">The <see cref="ProgrammerStateMachineHandler"/> instance.</param>
        /// <param name="isOnlineSystem">if set to <c>true</c> [is online system].</param>
        /// <param name="notificationDialogService">The notification dialog service.</param>
        public InfraredConfiguratorControl(ProgrammerStateMachineHandler programmerStateMachineHandler, bool isOnlineSystem, INotificationDialogService notificationDialogService)
        {
            // Must come first, since MenuTree is created by the XAML and is used below.
            InitializeComponent();
            _infraredDialogPresenterDialogPresenter = new InfraredDialogPresenter(programmerStateMachineHandler, isOnlineSystem, notificationDialogService);
            _infraredDialogPresenterDialogPresenter.OnTransferProgress += InvokeProgressEvent;
            _infraredDialogPresenterDialogPresenter.OnStartTransfer += InvokeStartTransferEvent;
            _infraredDialogPresenterDialogPresenter.OnStopTransfer += InvokeStopTransferEvent;
            // DataContext is set before GetDataContext is used two lines later, because that
            // getter casts DataContext.
            DataContext = _infraredDialogPresenterDialogPresenter.DataContext;
            MenuTree.DataContext = _infraredDialogPresenterDialogPresenter.DataContext.MenuEntries;
            GetDataContext.MenuTree = MenuTree;
        }

        #region Public methods

        public void Dispose()
        {
            // Disposes only the presenter this control created.
            _infraredDialogPresenterDialogPresenter.Dispose();
        }

        #endregion

        #region Private methods

        private void MenuTreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The presenter is notified only after the new selection is stored and edit mode is
            // switched off.
            GetDataContext.SelectedItem = (Jalvetia.RemoteControl.Entry)MenuTree.SelectedItem;
            GetDataContext.IsInEditMode = false;
            _infraredDialogPresenterDialogPresenter.SelectedItemChanged();
        }

        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Return pushes the text box's current text to its bound source right away, then
            // leaves edit mode.
            if (e.Key == Key.Return)
            {
                TextBox b = sender as TextBox;
                if (b != null)
                {
                    var exp = b.GetBindingExpression(TextBox.TextProperty);
                    if (exp != null)
                    {
                        exp.UpdateSource();
                    }
                }

                GetDataContext.IsInEditMode = false;
            }

            // Escape leaves edit mode without an explicit push to the source.
            if (e.Key == Key.Escape)
            {
                GetDataContext.IsInEditMode = false;
            }
        }

        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus also ends edit mode.
            GetDataContext.IsInEditMode = false;
        }

        private void MenuTreePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The preview event fires before the tree's own handling; on a double-click edit mode
            // starts and Handled stops the tree from processing the click further.
            if (e.ClickCount > 1)
            {
                GetDataContext.IsInEditMode = true;
                e.Handled = true;
            }
        }

        private void TextBoxLoaded(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
            {
                // The editing text box takes keyboard focus with all text selected, so typing
                // replaces the whole name.
                Keyboard.Focus(tb);
                tb.SelectAll();
            }
        }

        private void InvokeProgressEvent(int aProgress)
        {
            // With no subscribers the progress value is dropped.
            OnTransferProgress?.Invoke(aProgress);
        }

        private void InvokeStartTransferEvent(object sender, EventArgs e)
        {
            OnStartTransfer?.Invoke(sender, e);
        }

        private void InvokeStopTransferEvent(object sender, EventArgs e)
        {
            OnStopTransfer?.Invoke(sender, e);
        }

        #endregion

        private void Button_OnClick(object sender, RoutedEventArgs e)
        {
            // Clicking the button moves keyboard focus to the menu tree.
            MenuTree.Focus();
        }
    }
}
