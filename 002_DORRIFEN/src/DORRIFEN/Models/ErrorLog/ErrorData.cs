/*
 * Models the error-log view in three layers. ErrorData owns one ErrorMessageData, created in its
 * constructor and never replaced, plus settable commands for showing details and refreshing.
 * ErrorMessageData carries a details flag and a connection flag, the label texts for the view, and
 * two observable lists of entries: one for the full history and one for active errors. Each entry
 * is an ErrorHistoryDataContext holding the data of one error together with its own label texts.
 */
namespace DORRIFEN.Models.ErrorLog
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using DORRIFEN.ViewModels;
    using DORRIFEN.Controls.DataModel.Text;
    using Prism.Commands;
    using Prism.Events;
    using Jalvetia.Econ.Core.Utilities;

    public class ErrorData : BaseViewModel
    {
        private DelegateCommand<object> _displayErrorDetailsCommand;
        private DelegateCommand<object> _refreshErrorCommand;

        public ErrorData()
        {
            // ErrorListData is a get-only property set once here, so bindings to it can rely on it
            // never changing instance.
            ErrorListData = new ErrorMessageData();
        }

        public ErrorMessageData ErrorListData { get; }

        public DelegateCommand<object> DisplayErrorDetailsCommand
        {
            get => _displayErrorDetailsCommand;
            // Both commands are assigned after construction through SetProperty from
            // BaseViewModel.
            set => SetProperty(ref _displayErrorDetailsCommand, value);
        }

        public DelegateCommand<object> RefreshErrorCommand
        {
            get => _refreshErrorCommand;
            set => SetProperty(ref _refreshErrorCommand, value);
        }
    }


    /// <summary>
    /// Setters here call OnPropertyChanged on every assignment with no equality check, so even
    /// rewriting the same text notifies the view.
    /// </summary>
    public class ErrorMessageData : BaseViewModel
    {
        #region Fields

        private bool _displayDetails;
        private bool _isConnected;
        /// <summary>
        /// The _text fields back the Txt_ properties and hold the label strings the view shows,
        /// kept apart from the error entries themselves.
        /// </summary>
        private string _textActiveError;
        private string _textDevice;
        private string _textDeviceSn;
        private string _textDisplayNo;
        private string _textErrorHistory;
        private string _textMessage;
        private string _textRefresh;
        private string _textTime;
        private string _textType;

        #endregion

        #region Properties

        public bool DisplayDetails
        {
            get => _displayDetails;
            set
            {
                _displayDetails = value;
                OnPropertyChanged(nameof(DisplayDetails));
            }
        }

        /// <summary>
        /// IsConnected is a plain flag that nothing in this class sets, so its value comes from
        /// whoever owns this object.
        /// </summary>
        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                _isConnected = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        /// <summary>
        ///     Error History
        /// </summary>
        public string Txt_ErrorHistory
        {
            get => _textErrorHistory;
            set
            {
                _textErrorHistory = value;
                OnPropertyChanged(nameof(Txt_ErrorHistory));
            }
        }

        /// <summary>
        ///     Active Errors
        /// </summary>
        public string Txt_ActiveError
        {
            get => _textActiveError;
            set
            {
                _textActiveError = value;
                OnPropertyChanged(nameof(Txt_ActiveError));
            }
        }

        /// <summary>
        ///     Refresh
        /// </summary>
        public string Txt_Refresh
        {
            get => _textRefresh;
            set
            {
                _textRefresh = value;
                OnPropertyChanged(nameof(Txt_Refresh));
            }
        }

        /// <summary>
        ///     Type
        /// </summary>
        public string Txt_Type
        {
            get => _textType;
            set
            {
                _textType = value;
                OnPropertyChanged(nameof(Txt_Type));
            }
        }

        /// <summary>
        ///     Display Nr.:
        /// </summary>
        public string Txt_DisplayNo
        {
            get => _textDisplayNo;
            set
            {
                _textDisplayNo = value;
                OnPropertyChanged(nameof(Txt_DisplayNo));
            }
        }

        /// <summary>
        ///     Device SN:
        /// </summary>
        public string Txt_DeviceSN
        {
            get => _textDeviceSn;
            set
            {
                _textDeviceSn = value;
                OnPropertyChanged(nameof(Txt_DeviceSN));
            }
        }

        /// <summary>
        ///     Message
        /// </summary>
        public string Txt_Message
        {
            get => _textMessage;
            set
            {
                _textMessage = value;
                OnPropertyChanged(nameof(Txt_Message));
            }
        }

        /// <summary>
        ///     Device
        /// </summary>
        public string Txt_Device
        {
            get => _textDevice;
            set
            {
                _textDevice = value;
                OnPropertyChanged(nameof(Txt_Device));
            }
        }

        /// <summary>
        ///     Time
        /// </summary>
        public string Txt_Time
        {
            get => _textTime;
            set
            {
                _textTime = value;
                OnPropertyChanged(nameof(Txt_Time));
            }
        }

        /// <summary>
        /// This is the full history list. Rows added or removed here appear in the view because
        /// ObservableCollection reports those changes, but the setter raises no notification, so
        /// existing bindings do not see a newly assigned collection.
        /// </summary>
        public ObservableCollection<ErrorHistoryDataContext> ErrorHistoryDataContext { get; set; } = new ObservableCollection<ErrorHistoryDataContext>();
        /// <summary>
        /// This list has the same type as the history list but holds the active entries; nothing
        /// here stops one entry from sitting in both lists.
        /// </summary>
        public ObservableCollection<ErrorHistoryDataContext> ActiveErrorHistoryDataContext { get; set; } = new ObservableCollection<ErrorHistoryDataContext>();

        #endregion
    }

    /// <summary>
    /// Holds one error entry. Its auto-properties raise no change notifications, so a bound view
    /// shows the values present when it read them, and later changes stay hidden unless the entry
    /// is replaced in its list.
    /// </summary>
    public class ErrorHistoryDataContext : BaseViewModel
    {
        #region Properties

        /// <summary>
        ///     time stamp
        /// </summary>
        public System.DateTime TimeStamp { get; set; }

        /// <summary>
        ///     line number
        /// </summary>
        public uint LineNumber { get; set; }

        /// <summary>
        ///     type
        /// </summary>
        public string ErrorGuid { get; set; }

        /// <summary>
        ///     additional info
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        ///     type
        /// </summary>
        public string ErrorGuidLiteral { get; set; }

        /// <summary>
        /// DeviceName, DeviceSerialNumber and DisplayNumber carry the values, while Txt_Device,
        /// Txt_DeviceSN and Txt_DisplayNo carry the label text shown beside them.
        /// </summary>
        public string DeviceName { get; set; }

        public uint DeviceSerialNumber { get; set; }

        /// <summary>
        /// ErrorIcon is an ImageSource, so it can be bound straight to an Image element; it stays
        /// null unless it is set.
        /// </summary>
        public System.Windows.Media.ImageSource ErrorIcon { get; set; }

        public string HelpText { get; set; }

        /// <summary>
        ///     message text
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// PopupMessage and HelpText are kept separate from ErrorMessage, and each has a matching
        /// Txt_ label property.
        /// </summary>
        public string PopupMessage { get; set; }
        /// <summary>
        ///     Device Display No
        /// </summary>
        public uint DisplayNumber { get; set; }


        /// <summary>
        ///     Display Nr.:
        /// </summary>
        public string Txt_DisplayNo { get; set; }

        /// <summary>
        ///     Device
        /// </summary>
        public string Txt_Device { get; set; }

        /// <summary>
        ///     Device SN:
        /// </summary>
        public string Txt_DeviceSN { get; set; }


        /// <summary>
        ///     Error ID
        /// </summary>
        public string Txt_ErrorID { get; set; }

        /// <summary>
        ///     Line No
        /// </summary>
        public string Txt_LineNumber { get; set; }


        /// <summary>
        ///     Popup Message
        /// </summary>
        public string Txt_PopupMessage { get; set; }

        /// <summary>
        ///     Additional Info, RTC Time
        /// </summary>
        public string Txt_AdditionalInfo { get; set; }

        /// <summary>
        ///     Help:
        /// </summary>
        public string Txt_Help { get; set; }

        #endregion
    }
}
