// Stand-in of the Unity engine: small enums (KeyCode, Space, ForceMode2D, TextAnchor, NetworkReachability).
namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }
    public enum Space { World = 0, Self = 1 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
