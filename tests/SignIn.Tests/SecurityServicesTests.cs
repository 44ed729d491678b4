using System;
using System.IO;
using System.Text;
using Aqua.Security;
using Infragistics.Guidance.Aqua.Model;
using Infragistics.Guidance.Aqua.Model.Framework;
using Xunit;

namespace SignIn.Tests
{
    public class SecurityServicesTests
    {
        [Fact]
        public void SignsInWithTheConfiguredLiveUri()
        {
            // The test project's App.config holds an absolute LiveUri.
            LiveStatus status = new SecurityServices().AuthenticateUser(new CommandCriteria { UserName = "jane@example.org", Password = "secret" });

            Assert.False(status.HasLoginErrors);
            Assert.Null(status.LoginErrorMessage);
            Assert.False(string.IsNullOrEmpty(status.Token));
            Assert.NotNull(status.LiveOperatingEnvironment);
            // The sign-in service issues the token for the criteria's user, at the LiveUri.
            Assert.StartsWith("jane@example.org@http://127.0.0.1:8400/#", Encoding.UTF8.GetString(Convert.FromBase64String(status.Token)));
        }

        [Fact]
        public void MissingLiveUriIsALoginError()
        {
            object[] status = SignInWith("");

            Assert.Equal(new object[] { true, Record.Exception(() => ((object)null).ToString()).Message, null, false }, status);
        }

        [Fact]
        public void LiveUriThatIsNotAbsoluteIsALoginError()
        {
            // The value passes as the credential's domain and fails when it is made a Uri.
            object[] status = SignInWith("<add key=\"LiveUri\" value=\"live-service\" />");

            Assert.Equal(new object[] { true, Record.Exception(() => new Uri("live-service")).Message, null, false }, status);
        }

        /// <summary>
        /// Signs in inside a new application domain that reads another config file with the given
        /// appSettings (Mono does not reload a changed setting in a running domain). Returns
        /// HasLoginErrors, LoginErrorMessage, Token and whether the environment is set.
        /// </summary>
        private static object[] SignInWith(string appSettings)
        {
            string configFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(configFile, "<configuration><appSettings>" + appSettings + "</appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain("SignIn", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = configFile
            });
            try
            {
                domain.DoCallBack(SignIn);
                return (object[])domain.GetData("status");
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }

        private static void SignIn()
        {
            LiveStatus status = new SecurityServices().AuthenticateUser(new CommandCriteria());
            AppDomain.CurrentDomain.SetData("status", new object[] { status.HasLoginErrors, status.LoginErrorMessage, status.Token, status.LiveOperatingEnvironment != null });
        }
    }
}
