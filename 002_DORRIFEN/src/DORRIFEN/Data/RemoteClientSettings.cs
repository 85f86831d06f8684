/*
 * Supplies fixed client settings for the remote access connection by overriding the base
 * ClientSettings values, each timeout being a constant. Authentication allows by far the longest
 * wait and file responses the next longest. Plain responses, pings and program-state queries share
 * one shorter value, and ProtocolVersion reports 3.
 */
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;

namespace DORRIFEN.Data
{
    public class RemoteClientSettings : ClientSettings
    {
        public override int ResponseTimeout
        {
            get { return 10000; }
        }

        public override int FileResponseTimeout
        {
            get { return 100000; }
        }

        public override int StringBulkResponseTimeout
        {
            get { return 15000; }
        }

        public override int ParamBulkResponseTimeout
        {
            get { return 15000; }
        }

        public override int PingResponseTimeout
        {
            get { return 10000; }
        }

        public override int AuthenticationResponseTimeout
        {
            get { return 315000; }
        }

        public override int ByteArrayResponseTimeout
        {
            get { return 12000; }
        }

        public override int ByteArrayBulkResponseTimeout
        {
            get { return 30000; }
        }

        public override int GetProgStateResponseTimeout
        {
            get { return 10000; }
        }

        public override int GetConnectionSpeedResponseTimeout
        {
            get { return 20000; }
        }

        public override int ProtocolVersion
        {
            get { return 3; }
        }
    }
}
