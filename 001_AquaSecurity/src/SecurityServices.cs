using System;
using System.Net;
using Microsoft.LiveFX.Client;
using Microsoft.LiveFX.ResourceModel;
using System.Configuration;
using Infragistics.Guidance.Aqua.Model;
using Infragistics.Guidance.Aqua.Model.Framework;

namespace Aqua.Security
{
    public class SecurityServices
    {
        private LiveOperatingEnvironment liveOperatingEnvironment;

        private string token;
        private LiveStatus liveStatus;
        private Exception exception;
        private bool hasLoginError;

        /// <summary>
        /// This method handles the creation of the <code>LiveOperatingEnvironment</code>
        /// and user authentication.
        /// </summary>
        /// <param name="criteria">The user name and password to sign in with.</param>
        /// <returns></returns>
        public LiveStatus AuthenticateUser(CommandCriteria criteria)
        {
            try
            {
                // Created first inside the try so that the catch block records failures on this
                // call's own status object, not on one left over from an earlier call.
                liveStatus = new LiveStatus();

                liveOperatingEnvironment = new LiveOperatingEnvironment();

                LiveItemAccessOptions liveItemAccessOptions = new LiveItemAccessOptions(true);

                // A missing LiveUri setting makes this line throw, and the catch reports that as a
                // login error.
                string liveUri = ConfigurationManager.AppSettings["LiveUri"].ToString();

                // The Live URI is passed as the credential's domain, and the token returned here
                // is what Connect signs in with, so this step must come first.
                token = WindowsLiveIdentityExtension.GetWindowsLiveAuthenticationToken(new NetworkCredential(criteria.UserName, criteria.Password, liveUri));


                Uri url = new Uri(liveUri);

                liveOperatingEnvironment.Connect(token, AuthenticationTokenType.UserToken, url, liveItemAccessOptions);

                // Token and environment are stored only after Connect succeeds, so a failed login
                // returns a status with both left unset.
                liveStatus.Token = token;
                liveStatus.LiveOperatingEnvironment = liveOperatingEnvironment;
            }
            catch (Exception ex)
            {
                // Every exception is swallowed here, so callers must check HasLoginErrors rather
                // than catch anything.
                liveStatus.HasLoginErrors = true;
                liveStatus.LoginErrorMessage = ex.Message;
            }

            return liveStatus;
        }


    }
}
