namespace Jalvetia.Econ.Core.Comm
{
    using System.Net.Sockets;

    public static class SocketExtension
    {
        /// <summary>
        /// True while the peer has not closed the connection: a socket that polls readable with
        /// nothing to read has been closed by the other side.
        /// </summary>
        public static bool IsConnected(this Socket socket)
        {
            return socket.Connected && !(socket.Poll(1000, SelectMode.SelectRead) && socket.Available == 0);
        }
    }
}
