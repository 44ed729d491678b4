// Stand-in for a retired sign-in service (the Live Framework client), which can't be had here.
// It issues a token made from the credential it is given and remembers it, so that
// LiveOperatingEnvironment.Connect can refuse any token it did not issue. It touches no network.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Microsoft.LiveFX.Client
{
    public static class WindowsLiveIdentityExtension
    {
        private static readonly HashSet<string> issuedTokens = new HashSet<string>();

        public static string GetWindowsLiveAuthenticationToken(this NetworkCredential credential)
        {
            string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(
                credential.UserName + "@" + credential.Domain + "#" + Guid.NewGuid().ToString("N")));
            lock (issuedTokens)
            {
                issuedTokens.Add(token);
            }
            return token;
        }

        internal static bool WasIssued(string token)
        {
            lock (issuedTokens)
            {
                return token != null && issuedTokens.Contains(token);
            }
        }
    }
}
