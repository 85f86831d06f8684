namespace DORRIFEN.Logic.Connector
{
    /// <summary>
    /// Steps of establishing a connection to the wheelchair
    /// </summary>
    public enum ConnectState
    {
        /// <summary>
        /// Values rise in declaration order, so Connected precedes every Load step and Ready is
        /// last.
        /// </summary>
        Disconnected,
        OpenConnection,
        TestConnection,
        CheckForSystemUpdate,
        Authentication,
        Connected,
        LoadDeviceInfo,
        LoadFilesInfo,
        LoadFiles,
        LoadParameterValues,
        LoadSeatConfig,
        LoadMios,
        LoadBatteryStatistics,
        LoadErrorList,
        Ready
    }
}
