/*
 * Holds one device entry for a list: its index, a numeric identifier and a display name, each
 * stored through the base model's SetProperty.
 */
namespace DORRIFEN.Models.Device
{

    public class DeviceDataContext : BaseModel
    {
        #region Fields

        private string _deviceText;
        private uint _deviceGuid;
        private int _itemIndex;

        #endregion

        #region Properties

        public int ItemIndex
        {
            get => _itemIndex;
            set => SetProperty(ref _itemIndex, value);
        }

        public uint DeviceGuid
        {
            get => _deviceGuid;
            set => SetProperty(ref _deviceGuid, value);
        }

        /// <summary>
        /// This property is backed by _deviceText, so search for that field rather than for one
        /// matching the property name.
        /// </summary>
        public string DeviceName
        {
            get => _deviceText;
            set => SetProperty(ref _deviceText, value);
        }

        #endregion
    }
}
