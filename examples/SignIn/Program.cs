/*
 * Signs in with the UserName and Password read from the application's appSettings, prints the
 * returned status's error flag, message, token and environment, and ends with an exit code that
 * shows whether sign-in failed.
 */
using System;
using System.Configuration;
using Aqua.Security;
using Infragistics.Guidance.Aqua.Model;
using Infragistics.Guidance.Aqua.Model.Framework;

namespace SignInExample
{
    internal static class Program
    {
        private static int Main()
        {
            // A key missing from appSettings yields null, which is passed on unchanged in the
            // criteria.
            LiveStatus status = new SecurityServices().AuthenticateUser(new CommandCriteria
            {
                UserName = ConfigurationManager.AppSettings["UserName"],
                Password = ConfigurationManager.AppSettings["Password"]
            });

            Console.WriteLine("HasLoginErrors:           " + status.HasLoginErrors);
            Console.WriteLine("LoginErrorMessage:        " + status.LoginErrorMessage);
            Console.WriteLine("Token:                    " + status.Token);
            Console.WriteLine("LiveOperatingEnvironment: " + status.LiveOperatingEnvironment);
            return status.HasLoginErrors ? 1 : 0;
        }
    }
}
