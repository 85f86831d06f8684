namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// A device of the X1 network topology with its version blocks
    /// </summary>
    public class X1TopoDevice
    {
        public X1TopoDevice()
        {
        }

        /// <summary>
        /// Copy constructor; the version blocks are shared with the source
        /// </summary>
        public X1TopoDevice(X1TopoDevice devCopy)
        {
            if (devCopy != null)
            {
                NodeId = devCopy.NodeId;
                NodeState = devCopy.NodeState;
                HwVersion = devCopy.HwVersion;
                MainApplicationSwVersion = devCopy.MainApplicationSwVersion;
                MainApplicationToolSupportMinVersion = devCopy.MainApplicationToolSupportMinVersion;
                MainStMgrSwVersion = devCopy.MainStMgrSwVersion;
                XfpVersion = devCopy.XfpVersion;
            }
        }

        public byte NodeId { get; set; }

        public NodeState NodeState { get; set; }

        public X1HwVersionInfo HwVersion { get; set; }

        public X1SwVersionInfo MainApplicationSwVersion { get; set; }

        public X1MinVersionInfo MainApplicationToolSupportMinVersion { get; set; }

        public X1SwVersionInfo MainStMgrSwVersion { get; set; }

        public X1SwVersionInfo XfpVersion { get; set; }
    }
}
