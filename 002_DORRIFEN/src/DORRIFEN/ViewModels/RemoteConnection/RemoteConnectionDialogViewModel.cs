/*
 * Prism dialog view model that collects a channel id and a shared secret for a remote connection.
 * On open, the channel id passed in is cut to its first four characters. On close, both values go
 * back to the caller as dialog parameters under the public keys, and the channel id is also stored
 * in the application settings as RemoteChannel.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using DORRIFEN.Dialogs;
using DORRIFEN.Logic;

namespace DORRIFEN.ViewModels.RemoteConnection
{
    public class RemoteConnectionDialogViewModel : BindableBase, IDialogAware
    {
        #region IDialogAware

        /// <summary>
        /// These keys name the dialog parameters in both directions and are also passed as property
        /// names in change notifications; their text matches the property names.
        /// </summary>
        public const string ChannelIdKey = "ChannelId";
        public const string SharedSecretKey = "SharedSecret";

        public event Action<IDialogResult> RequestClose;

        INotificationDialogService _notificationDialogService;

        public RemoteConnectionDialogViewModel(INotificationDialogService service)
        {
            _notificationDialogService = service;
        }

        DelegateCommand<object> _closeDialogCommand;
        public DelegateCommand<object> CloseDialogCommand => _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<object>(CloseDialog));

        /// <summary>
        /// The result comes from the command parameter only when it is a ButtonResult; anything
        /// else, including a string such as "Cancel", results in OK.
        /// </summary>
        protected virtual void CloseDialog(object o)
        {
            ButtonResult result = ButtonResult.OK;

            if (o is ButtonResult)
            {
                result = (ButtonResult)o;
            }

            DialogParameters dialogParameters = new DialogParameters();
            dialogParameters.Add(ChannelIdKey, _channelId);
            dialogParameters.Add(SharedSecretKey, _sharedSecret);
            // The channel id is stored in the settings on every close, whatever the result.
            ApplicationStettingsProvider.ApplicationSettings.RemoteChannel = _channelId;

            RaiseRequestClose(new DialogResult(result, dialogParameters));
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
            // Do nothing
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            _channelId = parameters.GetValue<string>(ChannelIdKey);
           
            // Example: "123456" becomes "1234"; a value of fewer than four characters is kept as
            // it is.
            if (_channelId.Length >= 4)
            {
                _channelId = _channelId.Substring(0, 4);
            }
        }

        private string _title = "Connect to Interactive Assist";
        public string Title
        { 
            get => _title;

            set => SetProperty(ref _title, value);
        }

        private string _channelId;
        public string ChannelId
        {
            get { return _channelId; }

            set => SetProperty(ref _channelId, value,ChannelIdKey);
        }

        private string _sharedSecret;
        public string SharedSecret
        {
            get { return _sharedSecret; }

            set => SetProperty(ref _sharedSecret, value, SharedSecretKey);
        }

        public void ShowDisclaimerInfo()
        {
            // With no notification service the call is skipped.
            _notificationDialogService?.ShowDisclaimerDialog(false);
        }

        #endregion
    }
}
