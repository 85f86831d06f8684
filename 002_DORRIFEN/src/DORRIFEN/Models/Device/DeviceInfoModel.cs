/*
 * Describes one device for display: a name, a state text with a brush to colour it, and a list of
 * detail lines, each set through the base model's SetProperty.
 */
namespace DORRIFEN.Models.Device
{

    using System.Collections.Generic;
    using System.Windows.Media;

    public class DeviceInfoModel : BaseModel
    {
        #region Fields

        private List<string> _deviceData;
        private string _deviceName;
        private string _state;
        private SolidColorBrush _stateColor;

        #endregion

        public DeviceInfoModel()
        {
            // The list starts empty so bindings never read null at first. Adding items to this
            // List raises no notification, so a bound view sees new lines only after DeviceData is
            // assigned a different list.
            _deviceData = new List<string>();
        }

        #region Properties

        public string DeviceName
        {
            get => _deviceName;
            set => SetProperty(ref _deviceName, value);
        }

        public List<string> DeviceData
        {
            get => _deviceData;
            set => SetProperty(ref _deviceData, value);
        }

        public string State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        public SolidColorBrush StateColor
        {
            get => _stateColor;
            set => SetProperty(ref _stateColor, value);
        }

        #endregion
    }
}
