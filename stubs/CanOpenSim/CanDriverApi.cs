// Stands in for the CANopen stack and CAN adapter: the driver choice and trace settings of the native stack.
namespace GalviTix.CanOpen
{
    /// <summary>
    /// CAN adapter driver. Only CONN_SIM is served here: it selects the simulated bus (<see cref="CanOpenSim.SimBus"/>);
    /// every other driver is reported as not found, as on a machine without that adapter.
    /// </summary>
    public enum CanDriverApi
    {
        CAN_API,
        PCANAPI,
        CsVCI2_1,
        CONN_NOT_SET,
        CONN_CANFOX_SONTHEIM,
        CONN_PCAN_PCI,
        CONN_PCAN_USB,
        CONN_SIM
    }

    public enum StackTraceTarget
    {
        LOG_COMMUNICATION_LIB
    }

    public enum StackTraceFlag
    {
        OFF
    }
}
