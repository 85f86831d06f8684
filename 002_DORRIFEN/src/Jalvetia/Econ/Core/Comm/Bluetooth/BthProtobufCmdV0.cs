using Jalvetia.Econ.Core.Comm.Bluetooth.x1bthcommands;

namespace Jalvetia.Econ.Core.Comm.Bluetooth
{
    /// <summary>
    /// Bluetooth command whose content is a protobuf payload object.
    /// </summary>
    public class BthProtobufCmdV0: BthV0CmdBase
    {
        /// <summary>
        /// Generated protobuf in C# class
        /// </summary>
        public X1Payload PbCmd { get; set; }
    }
}
