namespace DORRIFEN.Communication
{
    /// <summary>
    /// The open session to a controller (Bluetooth, CAN or remote) that a connector hands to
    /// the main window.
    /// </summary>
    public interface ICommunicationProxy
    {
        /// <summary>
        /// Closes the session's link to the controller.
        /// </summary>
        void Dispose();
    }
}
