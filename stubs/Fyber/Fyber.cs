// Stand-in of the Fyber SDK's `Fyber` namespace: only a `using` needs it, so it holds a placeholder.
namespace Fyber
{
    class Placeholder { }
}
