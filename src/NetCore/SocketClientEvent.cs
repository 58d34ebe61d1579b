using System.Net.Sockets;

namespace NetCore
{
    /// <summary>
    /// What SocketClient reports to its owner; called from the client's connect and I/O threads.
    /// </summary>
    public interface SocketClientEvent
    {
        void OnConnected();

        void OnConnectedError(string message, SocketError error);

        void OnOffline(SocketError error);

        /// <summary>
        /// The client is closing: notifications after this are dropped.
        /// </summary>
        void SetCannel();
    }
}
