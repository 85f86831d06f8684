/*
 * Builds a scrollable WPF view with one entry per network topology device. The constructor stores
 * the device list. CreateUserControl makes a DeviceItemControl for each device and gives it a
 * DeviceInfoModel from GetDataContext as its DataContext. It then places the controls in a
 * WrapPanel nested in a second WrapPanel inside a ScrollViewer. GetDataContext turns whichever
 * hardware, firmware and package versions are present into "label: tab value" lines, and fills the
 * state text and colour only at developer access level.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Controls;
using DORRIFEN.Controls.DataModel;
using DORRIFEN.Models.Device;

namespace DORRIFEN.Logic
{
    public class DeviceListPresenter
    {
        /// <summary>
        /// The constructor keeps the caller's list itself rather than a copy, and CreateUserControl
        /// reads it each time it runs.
        /// </summary>
        private readonly List<X1NetTopoDevice> _netTopoDevices;

        public DeviceListPresenter(List<X1NetTopoDevice> aNetTopoDevices)
        {
            _netTopoDevices = aNetTopoDevices;
        }

        /// <summary>
        /// Returns null when no list was given. An empty list still gives a ScrollViewer, holding
        /// an empty inner panel. Controls appear in the same order as the devices in the list.
        /// </summary>
        public ScrollViewer CreateUserControl()
        {
            if (_netTopoDevices == null)
            {
                return null;
            }

            // Every item control is fully built, DataContext included, before any panel exists.
            // The loop below only moves them into the inner panel.
            List<DeviceItemControl> deviceListContentes = new List<DeviceItemControl>();

            foreach (X1NetTopoDevice device in _netTopoDevices)
            {
                DeviceItemControl deviceItemControl = new DeviceItemControl();
                DeviceInfoModel dataContext = GetDataContext(device);
                deviceItemControl.DataContext = dataContext;
                deviceListContentes.Add(deviceItemControl);
            }



            ScrollViewer scrollViewer = new ScrollViewer();

            // create WrapPanel
            WrapPanel wrapPanel_exteinal = new WrapPanel();
            scrollViewer.Content = wrapPanel_exteinal;

            // The item controls go into this inner panel. The inner panel is the only child of the
            // outer panel, which is the ScrollViewer's content.
            WrapPanel wrapPanel = new WrapPanel();
            foreach (DeviceItemControl element in deviceListContentes)
            {
                wrapPanel.Children.Add(element);
            }

            wrapPanel_exteinal.Children.Add(wrapPanel);
            return scrollViewer;
        }

        /// <summary>
        /// Get the DataContext of the DeviceListcontrol
        /// </summary>
        /// <param name="aDevice"></param>
        /// <returns></returns>
        private DeviceInfoModel GetDataContext(X1NetTopoDevice aDevice)
        {
            // Each present field adds one line, in a fixed order: OEM, model, manufacturing date,
            // serial, HW version, FW, StMgr, package. DeviceName is set only when HwVersion
            // exists.
            DeviceInfoModel dataContextOut = new DeviceInfoModel();
            List<string> deviceDataList = new List<string>();

            // Inside this block, OEM, model and date lines are skipped when null or whitespace.
            // The serial and HW version lines are always added.
            if (aDevice.HwVersion != null)
            {
                dataContextOut.DeviceName = GetDeviceName(aDevice.HwVersion.DeviceNameTextGuid);

                if (!string.IsNullOrWhiteSpace(aDevice.HwVersion.OemInformation))
                {
                    deviceDataList.Add(string.Format("OEM Info: {0}{1}", "\t", Filter(aDevice.HwVersion.OemInformation)));
                }

                if (!string.IsNullOrWhiteSpace(aDevice.HwVersion.ModelNumber))
                {
                    deviceDataList.Add(string.Format("Model No.:  {0}{1}", "\t", Filter(aDevice.HwVersion.ModelNumber)));
                }

                if (!string.IsNullOrWhiteSpace(aDevice.HwVersion.ManufacturingDate))
                {
                    deviceDataList.Add(string.Format("Manuf. Date: {0}{1}", "\t", Filter(aDevice.HwVersion.ManufacturingDate)));
                }

                // The serial number is zero-padded to eight digits, so 1234 shows as "00001234".
                deviceDataList.Add(string.Format("Serial No: {0}{1}", "\t", Filter(aDevice.HwVersion.SerialNumber.ToString("D8"))));

                // Major gets two digits and minor gets three, so major 1 and minor 5 show as
                // "01.005".
                deviceDataList.Add(string.Format("HW Version: {0}{1}.{2}", "\t", Filter(aDevice.HwVersion.MajorVer.ToString("D2")), Filter(aDevice.HwVersion.MinorVer.ToString("D3"))));
            }

            if (aDevice.MainApplicationSwVersion != null)
            {
                deviceDataList.Add(string.Format("FW Version: {0}{1}", "\t", aDevice.MainApplicationSwVersion.GetShortVersionString()));
            }

            if (aDevice.MainStMgrSwVersion != null)
            {
                deviceDataList.Add(string.Format("StMgr Version: {0}{1}", "\t", aDevice.MainStMgrSwVersion.GetShortVersionString()));
            }

            if (aDevice.XfpVersion != null)
            {
                string xfpVersion = aDevice.XfpVersion.Major.ToString() + '.' + aDevice.XfpVersion.Minor.ToString() + '.' + aDevice.XfpVersion.Release.ToString();
                // When all three parts are zero the line shows "-" instead of "0.0.0". A version
                // such as 2.1.0 is shown unchanged.
                if (aDevice.XfpVersion.Major == 0 && aDevice.XfpVersion.Minor == 0 && aDevice.XfpVersion.Release == 0)
                {
                    xfpVersion = "-";
                }
                deviceDataList.Add(string.Format("FW Package: {0}{1}", "\t", xfpVersion));
            }

            // Below developer level, State is set to empty and StateColor is left unset.
            if (ApplicationStettingsProvider.ApplicationSettings.AccessLevel == Jalvetia.Drarodex.Output.EAccessLevel.EE_AL_DEVELOPER)
            {
                dataContextOut.State = Filter(GetState(aDevice));
                dataContextOut.StateColor = GetStateColor(aDevice);
            }
            else
            {
                dataContextOut.State = string.Empty;
            }

            dataContextOut.DeviceData = deviceDataList;
            return dataContextOut;
        }

        /// <summary>
        /// Operational and pre-operational each get a fixed text. Any other value gives "INVALID, "
        /// followed by its enum name. For a value with no name, Enum.GetName returns null and the
        /// text ends after the comma.
        /// </summary>
        private static string GetState(X1NetTopoDevice aDevice)
        {
            string state;

            if (aDevice.NodeState == NodeState.Operational)
            {
                state = "Operational.";
            }
            else if (aDevice.NodeState == NodeState.PreOperational)
            {
                state = "PRE-Operational!";
            }
            else
            {
                state = "INVALID, " + Enum.GetName(typeof(NodeState), aDevice.NodeState);
            }

            return state;
        }

        /// <summary>
        /// Get the text color of the device state text
        /// </summary>
        /// <param name="aDevice"></param>
        /// <returns></returns>
        private static SolidColorBrush GetStateColor(X1NetTopoDevice aDevice)
        {
            // Only pre-operational is red. Operational and every invalid state are gray.
            if (aDevice.NodeState == NodeState.PreOperational)
            {
                return new SolidColorBrush(Colors.Red);
            }

            return new SolidColorBrush(Colors.Gray);
        }

        /// <summary>
        /// Get the device name for the given device guid
        /// </summary>
        /// <param name="aDeviceGuid"></param>
        /// <returns></returns>
        private static string GetDeviceName(uint aDeviceGuid)
        {
            string textFromDictionary = jalvetia.x1menutree.v00.XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(aDeviceGuid);
            // A missing dictionary text is returned as string.Empty, so DeviceName is never null
            // from this path.
            if (string.IsNullOrEmpty(textFromDictionary))
            {
                textFromDictionary = string.Empty;
            }

            return textFromDictionary;
        }

        /// <summary>
        /// Remove the trailing and leading null characters
        /// </summary>
        /// <param name="aText"></param>
        /// <returns></returns>
        private static string Filter(string aText)
        {
            // Removes only '\0' characters, and only at either end. Inner NULs and whitespace
            // stay. aText must not be null, because Trim is called on it.
            return aText.Trim('\0');
        }
    }
}
