using jalvetia.x1meta;


namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Represents  the value of a monitor after it is read  from the device. </br>
    /// When this monitor value is read, the associated monitor type informs about the type of the monitor and its characteristics.
    /// Every monitor value  derived from this base object  must  furthermore specify its data type, i.e int32, enum or float.
    /// </summary>

    public abstract class BaseMonitorValue : BaseParameter
    {

        /// <summary>
        /// monitor ID, for monitor values read through the CAN bus
        /// </summary>
        public uint deviceId { get; set; }
        /// <summary>
        /// Monitor CAN type.
        /// </summary>
        public ObjectType CANtype { get; set; }
        /// <summary>
        /// Monitor data size
        /// </summary>
        public ushort dataSize { get; set; }
        /// <summary>
        /// Local service ID
        /// </summary>
        public ushort localServiceId { get; set; }
        /// <summary>
        /// Remote service ID
        /// </summary>
        public ushort remoteServiceId { get; set; }
        /// <summary>
        /// Monitor can index.
        /// </summary>
        public ushort index { get; set; }
        /// <summary>
        /// Monitor can sub index
        /// </summary>
        public byte subIndex { get; set; }

        /// <summary>
        /// Scaling factor applied to raw readings; zero means the reading is shown unscaled.
        /// </summary>
        public float conversationFactor { get; set; }
        /// <summary>
        /// Byte position
        /// </summary>
        public uint bytePosition { get; set; }

        /// <summary>
        /// CAN Data Type
        /// </summary>
        public MonitorDataType CANDataType { get; set; }


        /// <summary>
        /// Construct monitor value element  and copy construction.
        /// </summary>
        /// <param name="oldParam"></param>
        protected BaseMonitorValue(BaseMonitorValue oldParam) : base(oldParam)
        {
            if (oldParam != null)
            {
                // The state flags are copied as well, so a clone also carries over any pending or
                // modified status.
                ConnectValid = oldParam.ConnectValid;
                WriteValuePending = oldParam.WriteValuePending;
                WasModified = oldParam.WasModified;
                DataType = oldParam.DataType;

                deviceId = oldParam.deviceId;
                CANtype = oldParam.CANtype;
                dataSize = oldParam.dataSize;
                localServiceId = oldParam.localServiceId;
                remoteServiceId = oldParam.remoteServiceId;
                index = oldParam.index;
                subIndex = oldParam.subIndex;
                conversationFactor = oldParam.conversationFactor;
                bytePosition = oldParam.bytePosition;
                CANDataType = oldParam.CANDataType;
            }
        }

        /// <summary>
        /// Construct element  
        /// </summary>
        protected BaseMonitorValue()
            : base()
        {
        }
    }
}
