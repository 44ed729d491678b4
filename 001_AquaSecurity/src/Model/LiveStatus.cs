using Microsoft.LiveFX.Client;

namespace Infragistics.Guidance.Aqua.Model
{
    /// <summary>
    /// The outcome of signing in: the token and the connected environment, or the login error.
    /// </summary>
    public class LiveStatus
    {
        public string Token { get; set; }

        public LiveOperatingEnvironment LiveOperatingEnvironment { get; set; }

        public bool HasLoginErrors { get; set; }

        public string LoginErrorMessage { get; set; }
    }
}
