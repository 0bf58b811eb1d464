// Stand-in for Unity's UNet: whether this machine runs the server, true unless the host sets it
// false to play a client.
namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        public static bool active { get; set; } = true;
    }
}
