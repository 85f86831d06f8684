/*
 * Builds the list of devices shown in the device list view from the devices in the current data
 * container. Initialize wraps each topology device in an X1NetTopoDevice, then CreateItemList
 * turns each one into a DeviceInfoModel through GetDataContext. GetDataContext gathers
 * tab-separated label lines for hardware, software and firmware versions. Service state text and
 * its colour are filled in only for the developer access level. Nothing is loaded until Initialize
 * is called, since the constructor only stores the access level service.
 */
using DORRIFEN.Logic.Branded;
using DORRIFEN.Models.Device;
using System.Windows.Media;
using System.Collections.Generic;
using Jalvetia.Drarodex.Output;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Core.DataModel;
using System.Linq;

namespace DORRIFEN.ViewModels.DeviceList
{
    public class DeviceListViewModel : DisposableBaseViewModel
    {

        private List<X1NetTopoDevice> _netTopoDevices;
        private readonly IBrandAccessLevelService _brandAccessLevelService;
        
        
        public DeviceListViewModel(IBrandAccessLevelService brandAccessLevelService)
        {
            
            _brandAccessLevelService = brandAccessLevelService;
        }

        public void Initialize()
        {
            // If there is no current container, or it has no device list, _netTopoDevices stays
            // null and so does DeviceInfoList.
            _netTopoDevices = XpaDataContainerBase.Current()?.DeviceList?.Select((X1TopoDevice device) => new X1NetTopoDevice(device)).ToList();
            // Assigning through the property raises the change notification, so a bound view picks
            // up the new list.
            DeviceInfoList = CreateItemList();
        }

        private List<DeviceInfoModel> _deviceInfoList;
        public List<DeviceInfoModel> DeviceInfoList
        {
            get { return _deviceInfoList; }
            set { SetProperty(ref _deviceInfoList, value); }
        }

        /// <summary>
        /// Yields one model per device in source order, or null when Initialize found no devices.
        /// </summary>
        private List<DeviceInfoModel> CreateItemList()
        {
            return _netTopoDevices?.Select(device => GetDataContext(device)).ToList();
        }

        /// <summary>
        /// Each optional field adds a line only when present. Without HwVersion the device name
        /// stays unset, and no serial or hardware version line is added.
        /// </summary>
        private DeviceInfoModel GetDataContext(X1NetTopoDevice netTopoDevice)
        {
            DeviceInfoModel infoModel = new DeviceInfoModel();
            List<string> infoList = new List<string>();
            if (netTopoDevice.HwVersion != null)
            {
                infoModel.DeviceName = GetDeviceName(netTopoDevice.HwVersion.DeviceNameTextGuid);
                if (!string.IsNullOrWhiteSpace(netTopoDevice.HwVersion.OemInformation))
                {
                    infoList.Add("OEM Info: \t" + Filter(netTopoDevice.HwVersion.OemInformation));
                }

                if (!string.IsNullOrWhiteSpace(netTopoDevice.HwVersion.ModelNumber))
                {
                    infoList.Add("Model No.: \t" + Filter(netTopoDevice.HwVersion.ModelNumber));
                }

                if (!string.IsNullOrWhiteSpace(netTopoDevice.HwVersion.ManufacturingDate))
                {
                    infoList.Add("Manuf. Date: \t" + Filter(netTopoDevice.HwVersion.ManufacturingDate));
                }

                // D8 pads to eight digits, so serial 1234 shows as 00001234.
                infoList.Add("Serial No.: \t" + Filter(netTopoDevice.HwVersion.SerialNumber.ToString("D8")));
                // D2 and D3 pad the two parts separately, so major 1 and minor 5 show as 01.005.
                infoList.Add("HW Vers.: \t" + Filter(netTopoDevice.HwVersion.MajorVer.ToString("D2")) + "." + Filter(netTopoDevice.HwVersion.MinorVer.ToString("D3")));
            }

            if (netTopoDevice.MainApplicationSwVersion != null)
            {
                infoList.Add("Appl. Vers.: \t" + netTopoDevice.MainApplicationSwVersion.GetShortVersionString());
            }

            if (netTopoDevice.MainStMgrSwVersion != null)
            {
                infoList.Add("StMgr Vers.: \t" + netTopoDevice.MainStMgrSwVersion.GetShortVersionString());
            }

            if (netTopoDevice.XfpVersion != null)
            {
                string text = netTopoDevice.XfpVersion.Major + "." + netTopoDevice.XfpVersion.Minor + "." + netTopoDevice.XfpVersion.Release;
                // A 0.0.0 package version is shown as text rather than as a number.
                if (netTopoDevice.XfpVersion.Major == 0 && netTopoDevice.XfpVersion.Minor == 0 && netTopoDevice.XfpVersion.Release == 0)
                {
                    text = "no pack on device";
                }

                infoList.Add("FW Package: \t" + text);
            }

            // Any other level gets an empty State, and StateColor is left untouched.
            if (_brandAccessLevelService.CurrentAccessLevel == EAccessLevel.EE_AL_DEVELOPER)
            {
                //ServiceState
                infoModel.State = Filter(GetState(netTopoDevice));
                infoModel.StateColor = GetStateColor(netTopoDevice);
            }
            else
            {
                //in case of End user hide ServiceState and its value
                infoModel.State = string.Empty;
            }
            infoModel.DeviceData = infoList;

            return infoModel;
        }

        private static string GetState(X1NetTopoDevice aDevice)
        {
            // Operational and PreOperational get readable names. Any other state reads "INVALID, "
            // followed by its enum name.
            string text = ((aDevice.NodeState != NodeState.Operational) ? ((aDevice.NodeState != NodeState.PreOperational) ? ("INVALID, " + System.Enum.GetName(typeof(NodeState), aDevice.NodeState)) : "Pre-Operational") : "Operational");
            return text;
        }

        /// <summary>
        /// Only PreOperational is highlighted, while Operational and every other state are gray.
        /// </summary>
        private static SolidColorBrush GetStateColor(X1NetTopoDevice device)
        {
            if (device.NodeState == NodeState.PreOperational)
            {
                return new SolidColorBrush(Colors.Red);
            }
            return new SolidColorBrush(Colors.Gray);
        }

        /// <summary>
        /// A null or empty lookup result becomes an empty string, so the name is never null.
        /// </summary>
        private static string GetDeviceName(uint deviceGuid)
        {
            string textFromDictionary = XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(deviceGuid);
            if (!string.IsNullOrEmpty(textFromDictionary))
            {
                return textFromDictionary;
            }

            return string.Empty;
        }

        private static string Filter(string text)
        {
            // A one-element char array holds the default character, so this strips NUL characters
            // from both ends and leaves spaces in place.
            return text.Trim(new char[1]);
        }
    }
}
