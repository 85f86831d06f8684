/*
 * Builds the error view's data from the shared XPA data container. At construction it maps device
 * type GUIDs to display names and loads the exception handler parameter table. It then turns the
 * stored exception list into history entries, each with a parsed timestamp, a severity icon,
 * localized texts and an access-level visibility check. The refresh command reads the device's
 * active errors as raw bytes, parses them into the same exception type and refills the active list
 * through the same conversion. The conversion reads the device names and handler parameters from
 * fields, so both must be loaded before any entry is built.
 */
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.ExceptionHandler;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Resource.Images.ErrorHistory;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;
using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.x1meta;
using jalvetia.x1menutree.v00;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Models.Device;
using DORRIFEN.Models.ErrorLog;
using DORRIFEN.ViewModels.Main;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Exception = jalvetia.ex1.logicalMaster.errorHandling.Exception;

namespace DORRIFEN.ViewModels.ErrorLog
{
    /// <summary>
    ///     A view model for the error history.
    /// </summary>
    public class ErrorHistoryViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        ///     The brand access level service.
        /// </summary>
        private readonly IBrandAccessLevelService _brandAccessLevelService;

        /// <summary>
        ///     The device dictionary.
        /// </summary>
        private List<DeviceDataContext> _deviceDictionary;

        /// <summary>
        ///     A container that holds error information used to describe how
        ///     errors are handled (logged, displayed, etc.) based on their
        ///     severity level.
        /// </summary>
        private readonly List<ExceptionHandlerParams> _exceptionHandlerParams;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ErrorHistoryViewModel" /> class.
        /// </summary>
        /// <param name="brandAccessLevelService">The brand access level service.</param>
        /// <param name="mainWindowModel">The main window view model.</param>
        public ErrorHistoryViewModel(IBrandAccessLevelService brandAccessLevelService, MainWindowViewModel mainWindowModel)
        {
            // Stored first because DoShowErrorItem reads the current access level during the
            // CreateErrorDataContext call below.
            _brandAccessLevelService = brandAccessLevelService;
            _deviceDictionary = new List<DeviceDataContext>();
            ErrorData = new ErrorData();
            // A missing container or device list gives null here; CreateDeviceDictionary treats
            // null as an empty device set.
            var topoDevice = XpaDataContainerBase.Current()?.DeviceList?.Select(device => new X1NetTopoDevice(device)).ToList();
            // Must run before CreateErrorDataContext, because GetDeviceName looks entries up in
            // the list built here.
            CreateDeviceDictionary(topoDevice);
            var monitorRootData = XpaDataContainerBase.Current()?.Monitorroot;
            // A missing monitor root gives an empty table, so every error gets a default parameter
            // entry. A present root whose table is null leaves the field null, and entries are
            // then built without icon or texts.
            _exceptionHandlerParams = monitorRootData is null ? new List<ExceptionHandlerParams>() : monitorRootData?.ExceptionHandlerParams;
            var exceptionList = XpaDataContainerBase.Current()?.ExceptionData;
            // False selects the stored history list, which is replaced rather than appended to.
            CreateErrorDataContext(exceptionList, false);
            if (mainWindowModel != null && ErrorData.ErrorListData != null)
            {
                // Copies the main window's online state so the list can reflect whether a live
                // system is attached.
                ErrorData.ErrorListData.IsConnected = mainWindowModel._isOnlineSystem;
            }

            ErrorData.DisplayErrorDetailsCommand = new DelegateCommand<object>(DisplayErrorDetails);
            ErrorData.RefreshErrorCommand = new DelegateCommand<object>(RefreshError);
            InitializeUiText();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the <see cref="ErrorData" />.
        /// </summary>
        public ErrorData ErrorData { get; }

        #endregion

        #region Methods

        /// <summary>
        ///     Displays the details of an error.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void DisplayErrorDetails(object sender) => ErrorData.ErrorListData.DisplayDetails = !ErrorData.ErrorListData.DisplayDetails;

        /// <summary>
        /// Ignores its argument and starts an asynchronous re-read of the active errors; the
        /// command returns before the list is refilled.
        /// </summary>
        private void RefreshError(object aSender) => ReadActiveError();
        
        
        /// <summary>
        ///     Gets the text from the text container using a GUID.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns>A string.</returns>
        private static string GetTextFromGuid(uint guid)
        {
            // Unlike the constructor, this does not null-check Current(), so it relies on a
            // container being present.
            var text = XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(guid);

            // Normalizes a null lookup result to an empty string, so callers can assign the value
            // to display fields without null checks.
            return !string.IsNullOrEmpty(text) ? text : string.Empty;
        }

        /// <summary>
        ///     Gets the help text from text container based on the GUID.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns>A string.</returns>
        private static string GetHelpFromGuid(uint guid)
        {
            var text = XpaDataContainerBase.Current().TextContainer.GetHelpTextFromDictionary(guid);

            return !string.IsNullOrEmpty(text) ? text : string.Empty;
        }

        /// <summary>
        ///     Creates the device dictionary that is used to determine the device type for an error.
        /// </summary>
        /// <param name="deviceData">The device data.</param>
        private void CreateDeviceDictionary(List<X1NetTopoDevice> deviceData)
        {
            // Rebuilds the list from scratch, so entries from an earlier call never survive.
            _deviceDictionary = new List<DeviceDataContext>();
            foreach (var device in deviceData ?? Enumerable.Empty<X1NetTopoDevice>())
            {
                // Devices with no hardware version carry no type GUID or name GUID and are
                // skipped.
                if (((X1TopoDevice)device).HwVersion != null)
                {
                    var name = GetTextFromGuid(((X1TopoDevice)device).HwVersion.DeviceNameTextGuid);
                    _deviceDictionary.Add(new DeviceDataContext
                    {
                        DeviceGuid = ((X1TopoDevice)device).HwVersion.DeviceTypeGuid,
                        DeviceName = name
                    });
                }
            }
        }

        /// <summary>
        ///     Gets the name of the device.
        /// </summary>
        /// <param name="deviceGuid">The device GUID.</param>
        /// <returns>A string.</returns>
        private string GetDeviceName(uint deviceGuid)
        {
            // Linear search over the list; if two devices share a type GUID, the first added one
            // supplies the name.
            foreach (var deviceDataContext in _deviceDictionary)
            {
                if (deviceDataContext.DeviceGuid == deviceGuid)
                {
                    return deviceDataContext.DeviceName;
                }
            }

            // A text id of 0 means the type has no hard-coded text, so an empty name is returned
            // instead of a lookup.
            if (HardCodedTextIds.GetTextId((Guids)deviceGuid) == 0)
            {
                return string.Empty;
            }

            return GetTextFromGuid(HardCodedTextIds.GetTextId((Guids)deviceGuid));
        }

        /// <summary>
        ///     Creates the error history data contexts.
        /// </summary>
        /// <param name="exceptionData">The exception data.</param>
        /// <param name="activeErrorList">True to fill the active error list, otherwise the error history.</param>
        private void CreateErrorDataContext(List<Exception> exceptionData, bool activeErrorList)
        {
            if (!activeErrorList)
            {
                // Only the history list is replaced here; the active list is cleared by
                // CheckErrorsStrings before it calls this.
                ErrorData.ErrorListData.ErrorHistoryDataContext = new System.Collections.ObjectModel.ObservableCollection<ErrorHistoryDataContext>();
            }
            if (exceptionData != null)
            {
                foreach (var exception in exceptionData)
                {
                    var deviceName = GetDeviceName(exception.DeviceType);
                    var timestamp = exception.timestamp;
                    DateTime timestampDateTime;
                    try
                    {
                        // The stored year is an offset from 2000, so year 24, month 3, day 7 at
                        // 14:05:30 becomes 2024-03-07 14:05:30. A year of 0 keeps only the time of
                        // day, giving 0001-01-01 14:05:30.
                        timestampDateTime = timestamp.date.year == 0
                        ? new DateTime(1, 1, 1, (int)timestamp.time.hours, (int)timestamp.time.minutes, (int)timestamp.time.seconds)
                        : new DateTime((int)timestamp.date.year + 2000, (int)timestamp.date.month, (int)timestamp.date.day, (int)timestamp.time.hours, (int)timestamp.time.minutes, (int)timestamp.time.seconds);
                    }
                    catch (ArgumentOutOfRangeException ex)
                    {
                        // Out-of-range parts, such as month 13 or hour 25, make the DateTime
                        // constructor throw. The error is logged and the entry is kept with
                        // midnight on 0001-01-01.
                        Jalvetia.Econ.Core.Utilities.Logging.EconLogger.Log.Error(ex);
                        timestampDateTime = new DateTime(1, 1, 1, 0, 0, 0);
                    }

                    var model = new ErrorHistoryDataContext
                    {
                        LineNumber = exception.LineNumber,
                        DeviceName = deviceName,
                        TimeStamp = timestampDateTime,
                        DeviceSerialNumber = exception.DeviceSerialNumber,
                        AdditionalInfo = exception.AdditionalInfo ?? string.Empty
                    };

                    var exceptionParam = GetExceptionHandlerParam(exception.ID);
                    // Stays true when no parameter entry comes back (only when the table field is
                    // null), so such errors are shown without icon or texts.
                    var showErrorItem = true;
                    if (exceptionParam != null)
                    {
                        model.ErrorIcon = GetImageSource(exceptionParam.ErrorId);
                        // The stored access level decides whether the current user may see this
                        // error at all.
                        showErrorItem = DoShowErrorItem(exceptionParam.AccessLevel);
                        model.ErrorGuid = exceptionParam.ErrorId.ToString("X") ?? "";
                        model.ErrorGuidLiteral = exceptionParam.ErrorIdLiteral;
                        model.DisplayNumber = exceptionParam.DisplayNo;
                        model.ErrorMessage = GetTextFromGuid(exceptionParam.ErrorTextGuid);
                        model.HelpText = GetHelpFromGuid(exceptionParam.HelpTextGuid);
                        model.PopupMessage = GetTextFromGuid(exceptionParam.PopupTextGuid);

                        // Each entry gets its own colon-terminated label copies for its detail
                        // view.
                        model.Txt_DisplayNo = AppResources.Txt_Err_DisplayNo + ":";
                        model.Txt_Device = AppResources.Txt_Err_Device + ":";
                        model.Txt_DeviceSN = AppResources.Txt_Err_DeviceSN + ":";
                        model.Txt_ErrorID = AppResources.Txt_Err_ErrorID + ":";
                        model.Txt_LineNumber = AppResources.Txt_Err_LineNumber + ":";
                        model.Txt_PopupMessage = AppResources.Txt_Err_PopupMessage + ":";
                        model.Txt_AdditionalInfo = AppResources.Txt_Err_AdditionalInfo + ":";
                        model.Txt_Help = AppResources.Txt_Err_Help + ":";
                    }

                    if (showErrorItem)
                    {
                        // One conversion serves both lists; the flag only picks the target
                        // collection.
                        if (activeErrorList)
                        {
                            ErrorData.ErrorListData.ActiveErrorHistoryDataContext.Add(model);
                        }
                        else
                        {
                            ErrorData.ErrorListData.ErrorHistoryDataContext.Add(model);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Indicates if an error item should be displayed.
        /// </summary>
        /// <param name="aValue">The error access level.</param>
        /// <returns>A Boolean; true if an error item should be displayed, otherwise false.</returns>
        private bool DoShowErrorItem(uint aValue)
        {
            // Walks every EAccessLevel member and compares its byte value to the stored level. A
            // stored value above 255 can never match.
            foreach (EAccessLevel accessLevel in Enum.GetValues(typeof(EAccessLevel)))
            {
                if ((byte)accessLevel == aValue)
                {
                    // Visible only when the error's level does not exceed the current level. For
                    // example, an error at the current level is shown, and one a step above it is
                    // hidden.
                    return accessLevel <= _brandAccessLevelService.CurrentAccessLevel;
                }
            }

            // An unknown level value hides the entry.
            return false;
        }

        /// <summary>
        ///     Gets the exception handler parameters based on the error ID.
        /// </summary>
        /// <param name="errorId">The error ID.</param>
        /// <returns>An <see cref="ExceptionHandlerParams" />.</returns>
        /// <remarks>
        ///     if we can't locate a library entry for the error history entry,
        ///     fall back and create a default one.
        /// </remarks>
        private ExceptionHandlerParams GetExceptionHandlerParam(uint errorId)
        {
            if (_exceptionHandlerParams is null)
            {
                // A null table means no parameters at all; the caller then shows the entry with
                // only its basic fields.
                return null;
            }
            var isExceptionHandlerParamsMatch = false;
            foreach (var exceptionHandlerParams in _exceptionHandlerParams)
            {
                if (errorId == exceptionHandlerParams.ErrorId)
                {
                    isExceptionHandlerParamsMatch = true;
                    break;
                }
            }

            // An unmatched id gets a fresh entry carrying only the ErrorId. Its other fields keep
            // the type's defaults, which also decide its access-level visibility.
            return !isExceptionHandlerParamsMatch
                ? new ExceptionHandlerParams
                {
                    ErrorId = errorId
                }
                : _exceptionHandlerParams.FirstOrDefault(item => item.ErrorId == errorId);
        }

        /// <summary>
        ///     Gets the image source based on the error history type.
        /// </summary>
        /// <param name="ErrorHistoryType">The error history type.</param>
        /// <returns>An <see cref="ImageSource" />.</returns>
        private ImageSource GetImageSource(uint ErrorHistoryType)
        {
            Bitmap pic = null;
            // Checks run in order and the first match wins, so the order matters if a UID could
            // satisfy more than one test. Unmatched UIDs fall back to the warning image.
            if (UidUtil.UidIsEhAnomaly(ErrorHistoryType))
            {
                pic = ErrorHistoryResources.TypeAnomaly;
            }
            else if (UidUtil.UidIsEhDefect(ErrorHistoryType))
            {
                pic = ErrorHistoryResources.TypeWarning;
            }
            else if (UidUtil.UidIsEhError(ErrorHistoryType))
            {
                pic = ErrorHistoryResources.TypeError;
            }
            else if (UidUtil.UidIsEhFailure(ErrorHistoryType))
            {
                pic = ErrorHistoryResources.TypeDefect;
            }
            else if (UidUtil.UidIsEhFault(ErrorHistoryType))
            {
                pic = ErrorHistoryResources.TypeDefect;
            }
            else
            {
                pic = ErrorHistoryResources.TypeWarning;
            }

            // The GDI+ bitmap is encoded to PNG in memory, because WPF image sources cannot use a
            // System.Drawing bitmap directly.
            var ms = new MemoryStream();
            pic?.Save(ms, ImageFormat.Png);
            // Rewinds the stream after writing, so the BitmapImage reads the PNG from its first
            // byte.
            ms.Position = 0;

            var bi = new BitmapImage();
            bi.BeginInit();
            bi.StreamSource = ms;
            bi.EndInit();
            return bi;
        }

        private async void ReadActiveError()
        {
            // With no handler instance the refresh does nothing, and the active list keeps its
            // previous contents.
            if (GobexHandler.GetInstance() != null)
            {
                var errors = await GobexHandler.GetInstance().GetActivError();
                // Called after the await, so the active list is rebuilt only once the read has
                // completed.
                CheckErrorsStrings(errors);
            }
        }

        private void CheckErrorsStrings(byte[] errors)
        {
            List<Exception> exceptionData = new List<Exception>();
            X1ErrorMessageHandler messageHandler = new X1ErrorMessageHandler();
            // A null byte array leaves the list empty, so the active list below ends up cleared.
            if (errors != null)
            {
                exceptionData = messageHandler.GetExceptionData(errors, "");
            }
            // Cleared here because CreateErrorDataContext only appends to the active list.
            ErrorData.ErrorListData.ActiveErrorHistoryDataContext.Clear();
            CreateErrorDataContext(exceptionData, true);
        }

        /// <summary>
        ///     Initializes the UI text.
        /// </summary>
        private void InitializeUiText()
        {
            // Sets the column and header texts once; per-entry labels are filled separately in
            // CreateErrorDataContext.
            if ((ErrorData.ErrorListData != null))
            {
                ErrorData.ErrorListData.Txt_ErrorHistory = AppResources.Txt_ErrorHistory;
                ErrorData.ErrorListData.Txt_ActiveError = AppResources.Txt_ActiveError;
                ErrorData.ErrorListData.Txt_Refresh = AppResources.Txt_Refresh;
                ErrorData.ErrorListData.Txt_DisplayNo = AppResources.Txt_Err_DisplayNo;
                ErrorData.ErrorListData.Txt_Message = AppResources.Txt_Message;
                ErrorData.ErrorListData.Txt_DeviceSN = AppResources.Txt_Err_DeviceSN;
                // The type column header is blank, as that column shows only the severity icon.
                ErrorData.ErrorListData.Txt_Type = string.Empty;
                ErrorData.ErrorListData.Txt_Time = AppResources.Txt_Time;
                ErrorData.ErrorListData.Txt_Device = AppResources.Txt_Err_Device;
            }
        }

        #endregion
    }
}
