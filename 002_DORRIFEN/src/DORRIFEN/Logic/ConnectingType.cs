namespace DORRIFEN.Logic
{
    /// <summary>
    /// Way the program connects to the X1 system.
    /// </summary>
    public enum ConnectingType
    {
        Can,
        Bluetooth,
        Remote
    }
}
