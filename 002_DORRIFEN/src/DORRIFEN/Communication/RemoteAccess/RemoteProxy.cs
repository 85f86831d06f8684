using System;
using DORRIFEN.Logic;
using DORRIFEN.Logic.CloudService;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;

namespace DORRIFEN.Communication.RemoteAccess
{
    /// <summary>
    /// The remote-access session a connector hands to the main window: the session's client and
    /// the Gobex handler that reads and writes the remote chair through it.
    /// </summary>
    public class RemoteProxy : ICommunicationProxy, IDisposable
    {
        public RemoteClient Interface { get; private set; }

        public ICloudServiceProvider CloudService { get; set; }

        public GobexHandler Gobex { get; private set; }

        public void CreateInterface(ClientSettings clientSettings)
        {
            Interface = new RemoteClient(clientSettings);
            Gobex = GobexHandler.GetInstance(Interface);
        }

        public void Dispose()
        {
            Interface?.Dispose();
        }
    }
}
