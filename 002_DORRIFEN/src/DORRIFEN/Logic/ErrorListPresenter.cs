/*
 * Turns logged and active device errors into rows for an ErrorListControl. The constructor builds
 * a device-type-to-name lookup from the topology devices. ShowErrorList converts each exception
 * into an ErrorHistoryDataContext row using that lookup, the matching ExceptionHandlerParams and
 * text-dictionary lookups, then binds one shared ErrorMessageData to a new control. The control's
 * row-select event toggles the details flag. Its refresh event asynchronously fetches active
 * errors from GobexHandler, decodes them and rebuilds the active list in the same data object.
 * Rows whose access level is above the current setting are left out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Jalvetia.Econ.Core;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.ExceptionHandler;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Drarodex.Output;

using DORRIFEN.Controls;
using DORRIFEN.Data;
using DORRIFEN.Models.Device;
using DORRIFEN.Models.ErrorLog;

using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.x1meta;

using System.Drawing;

using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Econ.Resource.Images.ErrorHistory;

using Exception = jalvetia.ex1.logicalMaster.errorHandling.Exception;
using System.Drawing.Imaging;
using System.IO;

namespace DORRIFEN.Logic
{
    public class ErrorListPresenter
    {
        /// <summary>
        /// May be null. In that case GetExceptionHandlerParam returns null, and every row is shown
        /// without icon, error id or texts.
        /// </summary>
        private List<ExceptionHandlerParams> _exceptionHandlerParams;

        /// <summary>
        /// Searched linearly, and the first entry with a matching type wins.
        /// </summary>
        private List<DeviceDataContext> _deviceDictionary = new List<DeviceDataContext>();
        /// <summary>
        /// One data object is shared by every control ShowErrorList returns. Each call replaces its
        /// history collection but keeps the active collection.
        /// </summary>
        private ErrorMessageData _ErrorMessageDataContext = new ErrorMessageData();

        /// <summary>
        /// The device lookup is built before the parameters are stored. aDeviceData must not be
        /// null, because CreateDeviceDictionary enumerates it.
        /// </summary>
        public ErrorListPresenter(List<ExceptionHandlerParams> aExceptionHandlerParams, List<X1NetTopoDevice> aDeviceData)
        {
            this.CreateDeviceDictionary(aDeviceData);
            this._exceptionHandlerParams = aExceptionHandlerParams;
        }

        /// <summary>
        /// Show the ErrorHistory
        /// </summary>
        /// <param name="aExceptionData">x1 Error Historie Data</param>
        /// <param name="aIsOnlineSystem">true = Online, false = offline</param>
        /// <returns>Resulting Page</returns>
        public ErrorListControl ShowErrorList(List<Exception> aExceptionData, bool aIsOnlineSystem)
        {
            // Passing false makes CreateErrorDataContext start a fresh history collection, so
            // repeated calls do not pile up rows.
            this.CreateErrorDataContext(aExceptionData, false);

            _ErrorMessageDataContext.IsConnected = aIsOnlineSystem;
            ErrorListControl ErrorControl = new ErrorListControl();
            ErrorControl.DataContext = _ErrorMessageDataContext;
            ErrorControl.OnRowSelect += DisplyErrorDetails;
            this.GetUiText();
            ErrorControl.OnRefreshActivError += RefreshError;

            return ErrorControl;
        }

        private void DisplyErrorDetails(object sender, EventArgs e)
        {
            // Each row-select event flips the flag, so two selections in a row hide the details
            // again.
            _ErrorMessageDataContext.DisplayDetails = !_ErrorMessageDataContext.DisplayDetails;
        }

        /// <summary>
        /// Refresh Errors in ACtive Error List
        /// </summary>
        /// <param name="aSender">Obj</param>
        /// <param name="e">EventArg</param>
        private void RefreshError(object aSender, EventArgs e)
        {
            this.GetActivError();
        }

        /// <summary>
        /// Convert 32Bit Guids to a State Device Type 
        /// </summary>
        /// <param name="aGuid">32Bit Guid</param>
        /// <returns>Textstring</returns>
        private static string GetTextFromGuid(uint aGuid)
        {
            string textFromDictionary = jalvetia.x1menutree.v00.XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(aGuid);
            // A missing text becomes string.Empty, so the row fields built from it are never null.
            if (string.IsNullOrEmpty(textFromDictionary))
            {
                textFromDictionary = string.Empty;
            }

            return textFromDictionary;
        }

        /// <summary>
        /// Convert 32Bit Guids to a State Device Type 
        /// </summary>
        /// <param name="aGuid">32Bit Guid</param>
        /// <returns>Textstring</returns>
        private static string GetHelpFromGuid(uint aGuid)
        {
            string textFromDictionary = jalvetia.x1menutree.v00.XpaDataContainerBase.Current().TextContainer.GetHelpTextFromDictionary(aGuid);
            if (string.IsNullOrEmpty(textFromDictionary))
            {
                textFromDictionary = string.Empty;
            }

            return textFromDictionary;
        }

        /// <summary>
        /// Create Dictionary for DeviceSerialnumbers
        /// </summary>
        /// <param name="aDeviceData">Device data from x1 Net</param>
        private void CreateDeviceDictionary(List<X1NetTopoDevice> aDeviceData)
        {
            // Devices without HwVersion are skipped. The key is DeviceTypeGuid, while the name
            // comes from DeviceNameTextGuid, since exceptions report the device type.
            _deviceDictionary = new List<DeviceDataContext>();
            foreach (X1NetTopoDevice device in aDeviceData)
            {
                if (device.HwVersion != null)
                {
                    string name = GetTextFromGuid(device.HwVersion.DeviceNameTextGuid);

                    this._deviceDictionary.Add(
           new DeviceDataContext()
           {
               DeviceGuid = device.HwVersion.DeviceTypeGuid,
               DeviceName = name
           });
                }
            }
        }

        /// <summary>
        /// Find ther Device Name in a Dictionary via his GUid
        /// </summary>
        /// <param name="aDeviceGuid">DeviceGuid</param>
        /// <returns>DeviceName</returns>
        private string GetDeviceName(uint aDeviceGuid)
        {
            // A name found from the connected devices takes precedence over the fixed table below.
            foreach (var device in this._deviceDictionary)
            {
                if (device.DeviceGuid == aDeviceGuid)
                {
                    return device.DeviceName;
                }
            }

            uint deviceGuid = 0;

            // The unsigned subtraction maps the base value to case 0 and each following value to
            // its offset, so base + 3 selects case 3. Values below the base wrap to large numbers
            // and, like offsets 17–21, 23–25 and above 26, return an empty name.
            switch (aDeviceGuid - 0x80010009u)
            {
                case 0:
                    deviceGuid = 2213085324;// "HID Pendant";
                    break;
                case 1:
                    deviceGuid = 2213085325;// "Power Processor Card";
                    break;
                case 2:
                    deviceGuid = 2213085326;// "Process IO Card";
                    break;
                case 3:
                    deviceGuid = 2213085343; //"SnapFire";
                    break;
                case 4:
                    deviceGuid = 2213085344; //"Trainlink Morphix";
                    break;
                case 5:
                    deviceGuid = 2213085345; //"Trainlink Morphix Rev";
                    break;
                case 6:
                    deviceGuid = 2213085346; //"Trainlink Lynx";
                    break;
                case 7:
                    deviceGuid = 2213085347; //"Trainlink Prodigy";
                    break;
                case 8:
                    deviceGuid = 2213085348; //"Motor Actuator Card";
                    break;
                case 9:
                    deviceGuid = 2213085349; //"ACR Traction Inverter";
                    break;
                case 10:
                    deviceGuid = 2213085350; //"SW Traction Inverter";
                    break;
                case 11:
                    deviceGuid = 2213085351; //"Pump Inverter";
                    break;
                case 12:
                    deviceGuid = 2213085352; //"PM Steering Inverter";
                    break;
                case 13:
                    deviceGuid = 2213085353; //"PM Pump Inverter";
                    break;
                case 14:
                    deviceGuid = 2213085354; //"Battery Management";
                    break;
                case 15:
                    deviceGuid = 2213085355; //"Simple IO Management";
                    break;
                case 16:
                    deviceGuid = 2213085356; //"Electric Draw";
                    break;
                case 22:
                    deviceGuid = 2213087815; //"SigmaX";
                    break;
                case 26:
                    deviceGuid = 2213088410; //"PM Steering Inverter";
                    break;
                default:
                    return string.Empty;
            }

            return GetTextFromGuid(deviceGuid);
        }

        /// <summary>
        /// Create the DataContext
        /// </summary>
        /// <param name="aExceptionData">List of Exceptions</param>
        /// <param name="aActiveErrorList">List of Active Errors</param>
        private void CreateErrorDataContext(List<Exception> aExceptionData, bool aActiveErrorList)
        {
            // Only the history list is recreated. Active rows are appended to the existing
            // collection, so the caller must clear it first, as CheckErrorsStrings does.
            if (!aActiveErrorList)
                _ErrorMessageDataContext.ErrorHistoryDataContext = new ObservableCollection<ErrorHistoryDataContext>();

            if (aExceptionData != null)
            {
                foreach (Exception expItem in aExceptionData)
                {
                    string deviceName = this.GetDeviceName(expItem.DeviceType);

                    Timestamp t = expItem.timestamp;

                    DateTime time;
                    try
                    {
                        // A stored year of 0 keeps only the time of day, on day one of year one.
                        // Any other stored year is added to 2000.
                        if (t.date.year == 0)
                        {
                            time = new DateTime(1, 1, 1, (int)t.time.hours, (int)t.time.minutes, (int)t.time.seconds);
                        }
                        else
                        {
                            time = new DateTime((int)t.date.year + 2000, (int)t.date.month,
                                                            (int)t.date.day, (int)t.time.hours,
                                                            (int)t.time.minutes, (int)t.time.seconds);
                        }
                    }
                    catch (ArgumentOutOfRangeException ex)
                    {
                        EconLogger.Log.Error(ex);
                        time = new DateTime(1, 1, 1, 0, 0, 0);
                    }

                    ErrorHistoryDataContext ErrorHistoryDataContext = new ErrorHistoryDataContext()
                    {
                        LineNumber = expItem.LineNumber,
                        DeviceName = deviceName,
                        TimeStamp = time,
                        DeviceSerialNumber = expItem.DeviceSerialNumber,
                        AdditionalInfo = expItem.AdditionalInfo ?? string.Empty
                    };

                    // Returns null only when no parameter list was given. An unknown ID gets a new
                    // object with only ErrorId set and other fields at their defaults.
                    ExceptionHandlerParams exceptionHandlerParams = GetExceptionHandlerParam(expItem.ID);

                    bool showErrorItem = true;
                    if (exceptionHandlerParams != null)
                    {
                        // Popup type 1 gets the error icon. The default 0 of an unknown ID gets
                        // the warning icon.
                        ErrorHistoryDataContext.ErrorIcon = GetImageSource(exceptionHandlerParams.PopupType);
                        showErrorItem = this.DoShowErrorItem(exceptionHandlerParams.AccessLevel);
                        // The ID is shown as uppercase hex with no prefix, so 255 becomes "FF".
                        ErrorHistoryDataContext.ErrorGuid = string.Format("{0}", exceptionHandlerParams.ErrorId.ToString("X"));
                        ErrorHistoryDataContext.ErrorGuidLiteral = exceptionHandlerParams.ErrorIdLiteral;
                        ErrorHistoryDataContext.DisplayNumber = exceptionHandlerParams.DisplayNo;
                        ErrorHistoryDataContext.ErrorMessage = GetTextFromGuid(exceptionHandlerParams.ErrorTextGuid);
                        ErrorHistoryDataContext.HelpText = GetHelpFromGuid(exceptionHandlerParams.HelpTextGuid);
                        ErrorHistoryDataContext.PopupMessage = GetTextFromGuid(exceptionHandlerParams.PopupTextGuid);

                        ErrorHistoryDataContext.Txt_ErrorID = AppResources.Txt_ErrorID;
                        ErrorHistoryDataContext.Txt_LineNumber = AppResources.Txt_LineNumber;
                        ErrorHistoryDataContext.Txt_PopupMessage = AppResources.Txt_PopupMessage;
                        ErrorHistoryDataContext.Txt_AdditionalInfo = AppResources.Txt_AdditionalInfo;
                        ErrorHistoryDataContext.Txt_Help = AppResources.Txt_Help;
                    }

                    // A row is shown whenever the parameter list is null. Otherwise
                    // DoShowErrorItem decides.
                    if (showErrorItem)
                    {
                        if (aActiveErrorList == true)
                        {
                            _ErrorMessageDataContext.ActiveErrorHistoryDataContext.Add(ErrorHistoryDataContext);
                        }
                        else
                        {
                            _ErrorMessageDataContext.ErrorHistoryDataContext.Add(ErrorHistoryDataContext);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// aValue is compared with each EAccessLevel member cast to byte. On a match, the row is
        /// shown when that level is at or below the current level. A value that matches no member
        /// hides the row.
        /// </summary>
        private bool DoShowErrorItem(uint aValue)
        {
            Array valueList = Enum.GetValues(typeof(EAccessLevel));
            foreach (EAccessLevel value in valueList)
            {
                if ((byte)value == aValue)
                {
                    return (uint)value <= (uint)ApplicationStettingsProvider.ApplicationSettings.AccessLevel;
                }
            }
            return false;
        }

        /// <summary>
        /// The first pass only records whether the ID exists. FirstOrDefault then returns the first
        /// entry with that ID.
        /// </summary>
        private ExceptionHandlerParams GetExceptionHandlerParam(uint aErrorId)
        {
            if (_exceptionHandlerParams == null)
            {
                return null;
            }

            bool isInList = false;
            foreach (ExceptionHandlerParams item in _exceptionHandlerParams)
            {
                if (aErrorId == item.ErrorId)
                {
                    isInList = true;
                }
            }

            if (false == isInList)
            {
                return new ExceptionHandlerParams { ErrorId = aErrorId };
            }


            return _exceptionHandlerParams.FirstOrDefault(item => item.ErrorId == aErrorId);
        }

        /// <summary>
        /// Get the image sopurce for the errortype icon
        /// </summary>
        /// <param name="aPopupType">Type of Error</param>
        /// <returns>ImageSource for icon</returns>
        private ImageSource GetImageSource(uint aPopupType)
        {
            Bitmap Icon = null;
            // Only popup type 1 counts as an error. Every other value, 0 included, shows the
            // warning icon.
            if (aPopupType == 1)
            {
                Icon = ErrorHistoryResources.TypeError;
            }
            else
            {
                Icon = ErrorHistoryResources.TypeWarning;
            }

            // The bitmap is encoded as PNG into memory. The stream is rewound so BitmapImage reads
            // it from the start.
            MemoryStream imageMemoryStream = new MemoryStream();
            Icon.Save(imageMemoryStream, ImageFormat.Png);
            imageMemoryStream.Position = 0;

            BitmapImage IconStream = new BitmapImage();
            IconStream.BeginInit();
            IconStream.StreamSource = imageMemoryStream;
            IconStream.EndInit();

            return IconStream;
        }

        /// <summary>
        /// Refreshes the Active Error List
        /// </summary>
        private async void GetActivError()
        {
            // When no handler instance exists, nothing is fetched and the active list keeps its
            // current rows.
            if (GobexHandler.GetInstance() != null)
            {
                // GetActivError is started from the control's refresh event handler. The
                // continuation after await, which changes the bound collection, resumes on the
                // caller's synchronization context.
                byte[] observedErrors = await GobexHandler.GetInstance().GetActivError();
                this.CheckErrorsStrings(observedErrors);
            }
        }

        /// <summary>
        /// Converts the ErrorData to a ErrorHistory
        /// </summary>
        /// <param name="errors">Error Data from x1</param>
        private void CheckErrorsStrings(byte[] errors)
        {
            List<Exception> exceptionDataList = new List<Exception>();

            // When no error bytes arrive, the list stays empty, so the active list is simply
            // cleared.
            X1ErrorMessageHandler errorHandler = new X1ErrorMessageHandler();
            if (null != errors)
            {
                exceptionDataList = errorHandler.GetExceptionData(errors, string.Empty);
            }

            // The active list is cleared first so a refresh replaces entries rather than appending
            // to them. The history list is left as it is.
            _ErrorMessageDataContext.ActiveErrorHistoryDataContext.Clear();
            this.CreateErrorDataContext(exceptionDataList, true);
        }

        /// <summary>
        /// Bind Uitext to DataContext
        /// </summary>
        private void GetUiText()
        {
            // Every header text is taken from the localized resources except Txt_Type, which is
            // set empty.
            _ErrorMessageDataContext.Txt_ErrorHistory = AppResources.Txt_ErrorHistory;
            _ErrorMessageDataContext.Txt_ActiveError = AppResources.Txt_ActiveError;
            _ErrorMessageDataContext.Txt_Refresh = AppResources.Txt_Refresh;
            _ErrorMessageDataContext.Txt_DisplayNo = AppResources.Txt_DisplayNo;
            _ErrorMessageDataContext.Txt_Message = AppResources.Txt_Message;
            _ErrorMessageDataContext.Txt_DeviceSN = AppResources.Txt_DeviceSN;
            _ErrorMessageDataContext.Txt_Type = string.Empty;
            _ErrorMessageDataContext.Txt_Time = AppResources.Txt_Time;
            _ErrorMessageDataContext.Txt_Device = AppResources.Txt_Device;
        }
    }
}
