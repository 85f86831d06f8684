/*
 * Backs a Prism dialog that shows the disclaimer text in either a confirm layout or an info-only
 * layout. The caller passes a boolean under ConfirmationKey, OnDialogOpened stores it, and the two
 * Visibility properties read that flag. CloseDialogCommand turns its parameter into a ButtonResult
 * and raises RequestClose, which Prism uses to close the dialog and hand the result to the
 * caller's callback.
 */
using System;
using System.Windows;
using DORRIFEN.Models.DisclaimerDialog;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace DORRIFEN.ViewModels.DisclaimerDialog
{
    /// <summary>
    /// usage: ae.ShowDialog(DialogNames.DisclaimerDialog,
    ///                      new DialogParameters{{DisclaimerDialogViewModel.ConfirmationKey, true}},
    ///                      result => something();
    /// </summary>
    public class DisclaimerDialogViewModel : BindableBase, IDialogAware
    {
        public const string ConfirmationKey = "Confirmation";
        public string DisclaimerText => DisclaimerDialogModel.GetDisclaimerText();

        private bool _confirmable;

        /// <summary>
        /// Exactly one of this and VisibleIfInfoOnly is Visible at any time, so the view can bind
        /// the confirm buttons to one and the info-only button to the other.
        /// </summary>
        public Visibility VisibleIfConfirmable
        {
            get {
                if(! _confirmable)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }
        public Visibility VisibleIfInfoOnly
        {
            get {
                if(! _confirmable)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        private DelegateCommand<object> _closeDialogCommand;

        public DelegateCommand<object> CloseDialogCommand =>
            _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<object>(CloseDialog));
        

        private string _title = "Disclaimer";

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// A parameter that is not a ButtonResult, including null, closes with ButtonResult.None.
        /// For example, a button bound with CommandParameter OK closes with OK.
        /// </summary>
        protected virtual void CloseDialog(object o)
        {
            var result = ButtonResult.None;

            if(o is ButtonResult)
            {
                var buttonResult = (ButtonResult)o;
                result = buttonResult;
            }

            RaiseRequestClose(new DialogResult(result));
        }

        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        public virtual bool CanCloseDialog()
        {
            return true;
        }

        public virtual void OnDialogClosed()
        {
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            // _confirmable starts false, so the info-only layout is the one shown until this sets
            // the flag from the caller's parameters.
            _confirmable = parameters.GetValue<bool>(ConfirmationKey);
        }
    }
}
