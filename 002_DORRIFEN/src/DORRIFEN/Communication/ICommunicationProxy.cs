using DORRIFEN.Logic;

namespace DORRIFEN.Communication
{
    /// <summary>
    /// The open session to a controller (Bluetooth, CAN or remote) that a connector hands to
    /// the main window.
    /// </summary>
    public interface ICommunicationProxy
    {
        /// <summary>
        /// The Gobex handler that reads and writes the controller through this session.
        /// </summary>
        GobexHandler Gobex { get; }

        /// <summary>
        /// Closes the session's link to the controller.
        /// </summary>
        void Dispose();
    }
}
