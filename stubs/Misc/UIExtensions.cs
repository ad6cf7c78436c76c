// Stand-in of the Unity UI Extensions package: only a `using` needs the namespace, so it holds a placeholder.
namespace UnityEngine.UI.Extensions
{
    class Placeholder { }
}
