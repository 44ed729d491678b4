// Stand-in for a retired sign-in service (the Live Framework client), which can't be had here.
namespace Microsoft.LiveFX.Client
{
    public enum AuthenticationTokenType
    {
        UserToken
    }
}
