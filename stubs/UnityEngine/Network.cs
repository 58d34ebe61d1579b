// Stand-in for the Unity engine: the legacy Network's facts of this player: it is on this machine.
namespace UnityEngine
{
    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    public struct NetworkPlayer
    {
        public string ipAddress { get { return "127.0.0.1"; } }
        public string externalIP { get { return "127.0.0.1"; } }
    }
}
