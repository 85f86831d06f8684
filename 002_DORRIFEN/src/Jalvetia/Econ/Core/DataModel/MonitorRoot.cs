namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// The model of the monitor values, built like the parameter model
    /// </summary>
    public class MonitorRoot : ModelRoot
    {
        /// <summary>
        /// Sets a monitor value from the bytes the controller sent
        /// </summary>
        public static void SetMonitorValue(BaseParameter monitor, byte[] value)
        {
            SetGobexValue(monitor, value);
        }

        /// <summary>
        /// Copies the value of monitor onto the model's monitor value of the same guid and type
        /// </summary>
        public void SetSimpleValue(BaseMonitorValue monitor)
        {
            var target = GetParameterRef(monitor.Guid) as BaseMonitorValue;
            if (target != null && target.DataType == monitor.DataType)
            {
                target.GetValues(monitor);
            }
        }
    }
}
