// Stand-in for a retired sign-in service (the Live Framework client), which can't be had here.
// The sign-in code imports this namespace but uses none of its types; this empty type only makes
// the namespace exist.
namespace Microsoft.LiveFX.ResourceModel
{
    internal static class ResourceModel
    {
    }
}
