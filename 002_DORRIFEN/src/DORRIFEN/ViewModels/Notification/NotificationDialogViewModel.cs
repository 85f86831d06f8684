using DORRIFEN.DataTypes.Events.Notification;
using DORRIFEN.DataTypes.Interfaces.Dialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DORRIFEN.DataTypes.Enums.Dialogs;
using static Jalvetia.Econ.Core.Utilities.Logging.EconLogger;

namespace DORRIFEN.ViewModels.Notification
{
    /// <summary>
    /// The notification dialog view model.
    /// </summary>
    public class NotificationDialogViewModel : BindableBase, IDialogAware, INotificationDialog
    {
        /// <summary>
        /// An event aggregator that is used to broadcast events to the client app.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Holds the path for the icon image.
        /// </summary>
        private string _imagePath;

        /// <summary>
        /// Holds the message displayed to the user.
        /// </summary>
        private string _message;

        /// <summary>
        /// Holds the title text for the dialog title bar.
        /// </summary>
        private string _title;

        /// <summary>
        /// Holds the notification type that corresponds to the dialog icon.
        /// </summary>
        private NotificationType _type;

        /// <summary>
        /// Stores the visibility of the cancel button.
        /// </summary>
        private Visibility _cancelButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// Indicates if the no button is enabled.
        /// </summary>
        private bool _noButtonIsEnabled;

        /// <summary>
        /// Indicates if the cancel button is enabled.
        /// </summary>
        private bool _cancelButtonIsEnabled;

        /// <summary>
        /// Indicates if the ok button is enabled.
        /// </summary>
        private bool _okButtonIsEnabled;

        /// <summary>
        /// Indicates if the yes button is enabled.
        /// </summary>
        private bool _yesButtonIsEnabled;

        /// <summary>
        /// Stores the visibility of the no button.
        /// </summary>
        private Visibility _noButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// Stores the visibility of the ok button.
        /// </summary>
        private Visibility _okButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// Holds the non-system buttons for the dialog.
        /// </summary>
        private NotificationDialogButton _buttons;

        /// <summary>
        /// A delegate command that is used for the close dialog command.
        /// </summary>
        private DelegateCommand<ButtonResult?> _closeDialogCommand;

        /// <summary>
        /// Stores the visibility of the yes button.
        /// </summary>
        private Visibility _yesButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// Stores mapping of enum to actual icon path.
        /// NOTE: For convenience, this map stores path to images already housed in the Econ Resource project
        /// Should a new icon be needed, please add it to this map
        /// </summary>
        private readonly Dictionary<NotificationType, string> _images = new Dictionary<NotificationType, string>()
        {
            {NotificationType.None, string.Empty},
            {NotificationType.Information, "pack://application:,,,/EconResource;component/Images/Information_1069.png"},
            {NotificationType.Confirmation, "pack://application:,,,/EconResource;component/Images/SuccessIcon_1056.png"},
            {NotificationType.Warning, "pack://application:,,,/EconResource;component/Images/NormalAlert_1048.png"},
            {NotificationType.Error, "pack://application:,,,/EconResource;component/Images/HighAlert_563.png"}
        };


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="eventAggregator">An event aggregator that is used to broadcast events across the client app.</param>
        public NotificationDialogViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // The subscription is removed in OnDialogClosed. Without that, a closed dialog would
            // keep reacting to close events and stay referenced by the aggregator.
            _eventAggregator.GetEvent<CloseNotificationEvent>().Subscribe(OnCloseNotification);
        }



        /// <summary>
        /// Gets or sets the message displayed to the user.
        /// </summary>
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }



        /// <summary>
        /// Gets or sets a boolean indicating if the yes button is enabled.
        /// </summary>
        public bool YesButtonIsEnabled
        {
            get => _yesButtonIsEnabled;
            set => SetProperty(ref _yesButtonIsEnabled, value);
        }



        /// <summary>
        /// Gets or sets a boolean indicating if the no button is enabled.
        /// </summary>
        public bool NoButtonIsEnabled
        {
            get => _noButtonIsEnabled;
            set => SetProperty(ref _noButtonIsEnabled, value);
        }



        /// <summary>
        /// Gets or sets a boolean indicating if the cancel button is enabled.
        /// </summary>
        public bool CancelButtonIsEnabled
        {
            get => _cancelButtonIsEnabled;
            set => SetProperty(ref _cancelButtonIsEnabled, value);
        }



        /// <summary>
        /// Gets or sets a boolean indicating if the ok button is enabled.
        /// </summary>
        public bool OkButtonIsEnabled
        {
            get => _okButtonIsEnabled;
            set => SetProperty(ref _okButtonIsEnabled, value);
        }



        /// <summary>
        /// Gets or sets the visibility of the cancel button.
        /// </summary>
        public Visibility CancelButtonVisibility
        {
            get => _cancelButtonVisibility;
            set => SetProperty(ref _cancelButtonVisibility, value);
        }



        /// <summary>
        /// Gets or sets the visibility of the no button.
        /// </summary>
        public Visibility NoButtonVisibility
        {
            get => _noButtonVisibility;
            set => SetProperty(ref _noButtonVisibility, value);
        }



        /// <summary>
        /// Gets or sets the visibility of the yes button.
        /// </summary>
        public Visibility YesButtonVisibility
        {
            get => _yesButtonVisibility;
            set => SetProperty(ref _yesButtonVisibility, value);
        }



        /// <summary>
        /// Gets or sets the visibility of the ok button.
        /// </summary>
        public Visibility OkButtonVisibility
        {
            get => _okButtonVisibility;
            set => SetProperty(ref _okButtonVisibility, value);
        }



        /// <summary>
        /// Gets the close dialog command.
        /// </summary>
        public DelegateCommand<ButtonResult?> CloseDialogCommand
            => _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<ButtonResult?>(CloseDialog));
        
        
        
        /// <summary>
        /// Gets or sets the title text displayed in the dialog title bar.
        /// </summary>
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        
        
        
        /// <summary>
        /// An event to auto close dialog
        /// </summary>
        public event Action<IDialogResult> RequestClose;


        /// <summary>
        /// Indicates if the dialog can be closed.
        /// </summary>
        /// <returns>A Boolean; true if the dialog can be closed, otherwise false.</returns>
        public virtual bool CanCloseDialog() => true;


        /// <summary>
        /// Indicates the dialog was closed.
        /// </summary>
        public virtual void OnDialogClosed() => _eventAggregator.GetEvent<CloseNotificationEvent>().Unsubscribe(OnCloseNotification);



        /// <summary>
        /// Indicates the dialog has opened and performs the necessary setup of the dialog.
        /// </summary>
        /// <param name="parameters">A container that stores the parameters used to initialize the dialog.</param>
        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            // Parameter keys are the enum member names as strings, so callers must use the same
            // names. Any missing key leaves that property at its default.
            if (parameters.ContainsKey(NotificationDialogParameter.Title.ToString()))
            {
                Title = parameters.GetValue<string>(NotificationDialogParameter.Title.ToString());
            }

            if (parameters.ContainsKey(NotificationDialogParameter.Message.ToString()))
            {
                Message = parameters.GetValue<string>(NotificationDialogParameter.Message.ToString());
            }

            if (parameters.ContainsKey(NotificationDialogParameter.ImagePath.ToString()))
            {
                ImagePath = parameters.GetValue<string>(NotificationDialogParameter.ImagePath.ToString());
            }

            // Buttons and type are read with the enum type names as keys, unlike the other
            // parameters.
            if (parameters.ContainsKey(nameof(NotificationDialogButton)))
            {
                Buttons = parameters.GetValue<NotificationDialogButton>(nameof(NotificationDialogButton));
            }

            // Type is applied after ImagePath, so a non-None type overwrites any explicit image
            // path through OnPropertyChanged.
            if (parameters.ContainsKey(nameof(NotificationType)))
            {
                Type = parameters.GetValue<NotificationType>(nameof(NotificationType));
            }
        }


        /// <summary>
        /// Gets or sets the notification type.
        /// </summary>
        /// <array>
        /// NotificationType
        /// </array>
        public NotificationType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }



        /// <summary>
        /// Gets or sets the path of the notification icon.
        /// </summary>
        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }



        /// <summary>
        /// Gets or sets the non-system buttons displayed on the dialog.
        /// </summary>
        /// <array>
        /// NotificationDialogButton
        /// </array>
        public NotificationDialogButton Buttons
        {
            get => _buttons;
            set => SetProperty(ref _buttons, value);
        }



        /// <summary>
        /// Handles the close notification event.
        /// </summary>
        /// <param name="args">Arguments used by the close notification event.</param>
        private void OnCloseNotification(CloseNotificationEventArgs args)
        {
            Log.Trace($"Close notification event arguments: {args}");
            // The close event may be raised off the UI thread, so closing is sent to the
            // dispatcher, and the result is always None.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => CloseDialog(ButtonResult.None)));
        }



        /// <summary>
        /// Closes the dialog.
        /// </summary>
        /// <param name="parameter">The result of the dialog.</param>
        protected virtual void CloseDialog(ButtonResult? parameter) => RaiseRequestClose(new DialogResult(parameter ?? ButtonResult.None));



        /// <summary>
        /// Method to raise requet close after CloseDialog
        /// </summary>
        /// <param name="dialogResult"></param>
        public virtual void RaiseRequestClose(IDialogResult dialogResult) => RequestClose?.Invoke(dialogResult);



        /// <summary>
        /// Event for property change
        /// </summary>
        /// <param name="eventArgs">The event args.</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            base.OnPropertyChanged(eventArgs);

            // Button visibility and icon are derived here from the property change, so setting
            // Buttons or Type is enough to update the view.
            switch (eventArgs.PropertyName)
            {
                case nameof(Buttons):
                {
                    // Buttons are only switched on, never hidden again. Changing Buttons a second
                    // time leaves earlier buttons visible, and values not listed here show no
                    // button.
                    switch (Buttons)
                    {
                        case NotificationDialogButton.Ok:
                        {
                            OkButtonVisibility = Visibility.Visible;
                            OkButtonIsEnabled = true;
                            break;
                        }

                        case NotificationDialogButton.OkCancel:
                        {
                            OkButtonVisibility = Visibility.Visible;
                            CancelButtonVisibility = Visibility.Visible;

                            OkButtonIsEnabled = true;
                            CancelButtonIsEnabled = true;
                            break;
                        }

                        case NotificationDialogButton.YesNo:
                        {
                            YesButtonVisibility = Visibility.Visible;
                            NoButtonVisibility = Visibility.Visible;

                            YesButtonIsEnabled = true;
                            NoButtonIsEnabled = true;
                            break;
                        }

                        case NotificationDialogButton.YesNoCancel:
                        {
                            YesButtonVisibility = Visibility.Visible;
                            NoButtonVisibility = Visibility.Visible;
                            CancelButtonVisibility = Visibility.Visible;

                            YesButtonIsEnabled = true;
                            NoButtonIsEnabled = true;
                            CancelButtonIsEnabled = true;
                            break;
                        }
                    }
                    break;
                }
                case nameof(Type):
                {
                    // None, or a type with no map entry, keeps the current ImagePath, so a path
                    // supplied in the parameters still applies then.
                    if (Type != NotificationType.None && _images.TryGetValue(Type, out var iconPath))
                    {
                        ImagePath = iconPath;
                    }
                    break;
                }
            }
        }

    }
}
