// Stand-in for Unity's Netcode package: the scene only names the network object's component type.
namespace Unity.Netcode
{
    public class NetworkObject : UnityEngine.Component
    {
    }
}
