/*
 * Topology device that carries an SDO session. Copying from another such device takes over its
 * Session, while copying from a plain X1TopoDevice leaves Session unset.
 */
using GalviTix.CanOpen;


namespace Jalvetia.Econ.Core.DataModel
{
    public class X1NetTopoDevice : X1TopoDevice
    {

        public X1NetTopoDevice(X1TopoDevice devCopy)
            : base(devCopy) { }

        public X1NetTopoDevice(X1NetTopoDevice devCopy)
           : base(devCopy)
        {
            Session = devCopy.Session;
        }

        public X1NetTopoDevice()
        { }

        public GalviTix.CanOpen.SdoSession Session { get; set; }
    }
}
