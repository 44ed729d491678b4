// Stand-in for a retired sign-in service (the Live Framework client), which can't be had here.
// Connect accepts only a token that this stand-in issued; it opens no connection.
using System;
using System.Net;

namespace Microsoft.LiveFX.Client
{
    public class LiveOperatingEnvironment
    {
        private Uri serviceUri;

        public void Connect(string token, AuthenticationTokenType tokenType, Uri uri, LiveItemAccessOptions accessOptions)
        {
            if (!WindowsLiveIdentityExtension.WasIssued(token))
            {
                throw new WebException("The connection was refused: the token was not issued by the sign-in service.");
            }
            serviceUri = uri;
        }
    }
}
