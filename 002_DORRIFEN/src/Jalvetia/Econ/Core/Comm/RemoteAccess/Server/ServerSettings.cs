/*
 * Adds server-side settings to CommunicationSettings: a fixed queue size of 10 and an update
 * download address, plus an abstract file chunk size and an abstract list of non-blocking
 * commands.
 */
using System.Collections.Generic;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Server
{
    public abstract class ServerSettings : CommunicationSettings
    {
        public static readonly ushort ServerQueueSize = 10;

        public static readonly string UpdateServerUrl = "https://econ.example/Download/";

        public abstract int FileChunkSize { get; }

        public abstract List<string> NonBlockingCommands {get;}
    }
}
