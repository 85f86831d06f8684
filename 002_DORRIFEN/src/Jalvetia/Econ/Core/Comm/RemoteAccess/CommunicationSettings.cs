namespace Jalvetia.Econ.Core.Comm.RemoteAccess
{
    /// <summary>
    /// Settings both ends of a remote-access session share.
    /// </summary>
    public abstract class CommunicationSettings
    {
        /// <summary>
        /// The client's reply queue is the channel name with this suffix.
        /// </summary>
        public static readonly string ReplyChannelSuffix = ".reply";

        /// <summary>
        /// Address of the message broker; a setting, so a run or test points it at its own broker.
        /// </summary>
        public static string Uri_FunnyToad = "amqps://funnytoad.econ.example:5671/";

        public static readonly string ReferenceCertificateName = "funnytoad.econ.example";

        public abstract int ProtocolVersion { get; }
    }
}
