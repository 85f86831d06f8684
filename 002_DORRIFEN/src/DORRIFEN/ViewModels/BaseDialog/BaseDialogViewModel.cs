/*
 * Hosts another view inside a notification dialog and ties that view's close and button-state
 * signals to this dialog. When the dialog opens, the view type passed in the dialog parameters is
 * resolved into an instance. The instance's DataContext decides the extra wiring: a full-screen
 * child's composite parent can close the dialog, and a web update view model gets a close
 * callback. If the view reports button states, those reports drive the Yes, No, OK and Cancel
 * enabled flags of the base class. Every subscription made on open is removed again in
 * OnDialogClosed.
 */
using System;
using System.Windows;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.DataTypes.Interfaces.Composite;
using DORRIFEN.DataTypes.Interfaces.Dialogs;
using DORRIFEN.ViewModels.Fullscreen;
using DORRIFEN.ViewModels.Notification;
using DORRIFEN.ViewModels.WebUpdate;
using Prism.Events;
using Prism.Services.Dialogs;

namespace DORRIFEN.ViewModels.BaseDialog
{
    public class BaseDialogViewModel : NotificationDialogViewModel
    {
        /// <summary>
        /// Type taken from the DisplayingView dialog parameter; DisplayingViewObject holds the
        /// instance resolved from it.
        /// </summary>
        private Type _displayingView;
        private UIElement _displayingViewObject;
        /// <summary>
        /// Kept only so OnDialogClosed can detach from the same parent it subscribed to on open; it
        /// stays null when the hosted view is not a full-screen child.
        /// </summary>
        private ICompositeParent _compositeParent;

        public BaseDialogViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        public Type DisplayingView
        {
            get => _displayingView;
            set => SetProperty(ref _displayingView, value);
        }

        public UIElement DisplayingViewObject
        {
            get => _displayingViewObject;
            set => SetProperty(ref _displayingViewObject, value);
        }

        public string Title
        {
            get { return _title; }
            // A null title is stored as an empty string, so bindings never get null.
            set => SetProperty(ref _title, value ?? string.Empty);
        }

        private string _title = string.Empty;

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // call base method first
            base.OnDialogOpened(parameters);

            // show dialog with resolved view
            if (parameters.ContainsKey(NotificationDialogParameter.DisplayingView.ToString()))
            {
                DisplayingView =
                    parameters.GetValue<Type>(NotificationDialogParameter.DisplayingView.ToString());
                // Nothing below runs without this instance; when the parameter is missing the
                // dialog opens with no hosted view and no extra wiring.
                DisplayingViewObject = App.ResolveInstance(this, DisplayingView);

                // A full-screen child shown here closes through its parent: the parent's close
                // closes this dialog.
                _compositeParent = ((DisplayingViewObject as FrameworkElement)?.DataContext as ChildFullscreenViewModel)?.CompositeParent;
                if (_compositeParent != null)
                {
                    _compositeParent.RequestClose += CloseWithCompositeParent;
                }

                // The web update view's own OK closes this dialog, and no full screen underneath.
                if ((DisplayingViewObject as FrameworkElement)?.DataContext is WebUpdateViewModel webUpdateViewModel)
                {
                    webUpdateViewModel.DialogClose = () => CloseDialog(ButtonResult.OK);
                }

                if (DisplayingViewObject is IDialogView dialogView)
                {
                    // Each handler is removed before it is added, so a view object that is already
                    // wired still ends up with exactly one subscription per event.
                    dialogView.YesButtonStateEvent -= YesHandlerIsEnabled;
                    dialogView.YesButtonStateEvent += YesHandlerIsEnabled;

                    dialogView.NoButtonStateEvent -= NoHandlerIsEnabled;
                    dialogView.NoButtonStateEvent += NoHandlerIsEnabled;

                    dialogView.OkButtonStateEvent -= OkHandlerIsEnabled;
                    dialogView.OkButtonStateEvent += OkHandlerIsEnabled;

                    dialogView.CancelButtonStateEvent -= CancelHandlerIsEnabled;
                    dialogView.CancelButtonStateEvent += CancelHandlerIsEnabled;
                }
            }
        }

        /// <summary>
        /// The four handlers below copy the flag the hosted view reports into the matching enabled
        /// property of the base dialog.
        /// </summary>
        private void CancelHandlerIsEnabled(object sender, bool e)
        {
            CancelButtonIsEnabled = e;
        }

        private void OkHandlerIsEnabled(object sender, bool e)
        {
            OkButtonIsEnabled = e;
        }

        private void NoHandlerIsEnabled(object sender, bool e)
        {
            NoButtonIsEnabled = e;
        }

        private void YesHandlerIsEnabled(object sender, bool e)
        {
            YesButtonIsEnabled = e;
        }

        private void CloseWithCompositeParent()
        {
            // ButtonResult.None tells callers the dialog closed because the parent closed, not
            // because a button was pressed.
            CloseDialog(ButtonResult.None);
        }

        public override void OnDialogClosed()
        {
            base.OnDialogClosed();

            // Detaching here stops the parent and the hosted view from calling into a dialog that
            // is already closed.
            if (_compositeParent != null)
            {
                _compositeParent.RequestClose -= CloseWithCompositeParent;
            }

            if (DisplayingViewObject is IDialogView dialogView)
            {
                dialogView.YesButtonStateEvent -= YesHandlerIsEnabled;
                dialogView.NoButtonStateEvent -= NoHandlerIsEnabled;
                dialogView.OkButtonStateEvent -= OkHandlerIsEnabled;
                dialogView.CancelButtonStateEvent -= CancelHandlerIsEnabled;
            }
        }
    }
}
