/*
 * Runs the web service for the tests as a child bash process and talks to it over HTTP. The
 * constructor picks two free loopback ports and passes them to the start script through
 * environment variables. It collects the script's output into a log and polls HelloWorld until the
 * service answers; Dispose sends SIGTERM and waits. Post sends form fields, CallSoap wraps the
 * same name and value pairs in a SOAP 1.1 envelope, and Value reads a reply's text, allowing for
 * nil.
 */
namespace FenriZo.Tests
{
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;

    /// <summary>
    /// Starts the web service through 008_FenriZo/start.sh (nginx and fastcgi-mono-server4 on free
    /// ports of 127.0.0.1) and stops it again; calls it over HTTP POST and SOAP.
    /// </summary>
    public sealed class HostFixture : IDisposable
    {
        public static readonly XNamespace Tempuri = "http://tempuri.org/";
        public static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly Process host;
        private readonly StringBuilder log = new StringBuilder();
        private readonly string url;

        public HostFixture()
        {
            string site = Path.Combine(FindRoot(), "008_FenriZo");
            DataFolder = Path.Combine(site, "site", "App_Data");
            // This port becomes the public URL; a second free port, for the FastCGI server, is
            // taken below.
            int port = FreePort();
            url = "http://127.0.0.1:" + port + "/CCS.asmx";

            ProcessStartInfo info = new ProcessStartInfo("bash", "\"" + Path.Combine(site, "start.sh") + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            info.EnvironmentVariables["CCS_PORT"] = port.ToString();
            info.EnvironmentVariables["CCS_FASTCGI_PORT"] = FreePort().ToString();
            host = new Process { StartInfo = info };
            // Output lines arrive on other threads, so the log is appended under a lock; it is
            // shown only if startup fails.
            host.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            host.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            host.Start();
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();

            // Polls every 500 ms for up to three minutes. A WebException is retried only while
            // time remains and the script is still running. After the deadline, after the script
            // exits, or on any other exception, the filter fails or doesn't apply, so the general
            // catch stops the host and attaches the log.
            for (DateTime end = DateTime.Now.AddMinutes(3); ; Thread.Sleep(500))
            {
                try
                {
                    Post("HelloWorld");
                    return;
                }
                catch (WebException) when (DateTime.Now < end && !host.HasExited)
                {
                }
                catch (Exception e)
                {
                    Dispose();
                    throw new InvalidOperationException("The host did not answer:\n" + log, e);
                }
            }
        }

        /// <summary>The site's App_Data folder, where the service keeps what it is given.</summary>
        public string DataFolder { get; }

        /// <summary>Calls an operation over HTTP POST; returns the reply's root element.</summary>
        public XElement Post(string operation, params string[] namesAndValues)
        {
            NameValueCollection values = new NameValueCollection();
            // Names and values alternate: "a", "1", "b", "2" gives a=1 and b=2; an odd count
            // throws when the last value is read.
            for (int i = 0; i < namesAndValues.Length; i += 2)
                values.Add(namesAndValues[i], namesAndValues[i + 1]);
            using (WebClient client = new WebClient())
                return XElement.Parse(Encoding.UTF8.GetString(client.UploadValues(url + "/" + operation, values)));
        }

        /// <summary>Calls an operation over SOAP 1.1; returns the result element of the response.</summary>
        public XElement CallSoap(string operation, params string[] namesAndValues)
        {
            XElement call = new XElement(Tempuri + operation);
            for (int i = 0; i < namesAndValues.Length; i += 2)
                call.Add(new XElement(Tempuri + namesAndValues[i], namesAndValues[i + 1]));
            using (WebClient client = new WebClient())
            {
                client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                // SOAPAction is the quoted namespace plus the operation name; the result sits at
                // Body, then {operation}Response, then {operation}Result.
                client.Headers["SOAPAction"] = "\"http://tempuri.org/" + operation + "\"";
                string reply = client.UploadString(url, new XElement(Soap + "Envelope", new XElement(Soap + "Body", call)).ToString());
                return XElement.Parse(reply).Element(Soap + "Body").Element(Tempuri + operation + "Response").Element(Tempuri + operation + "Result");
            }
        }

        /// <summary>The text of a reply, or null where the reply is nil.</summary>
        public static string Value(XElement element)
        {
            // A nil reply carries xsi:nil="true"; without this check its empty text would look the
            // same as an empty string.
            return (string)element.Attribute(Xsi + "nil") == "true" ? null : element.Value;
        }

        public void Dispose()
        {
            if (!host.HasExited)
            {
                // Sends SIGTERM to the bash process instead of killing it outright, then waits at
                // most 30 seconds, so Dispose cannot hang forever.
                using (Process kill = Process.Start("kill", "-TERM " + host.Id))
                    kill.WaitForExit();
                host.WaitForExit(30000);
            }
            host.Dispose();
        }

        private static string FindRoot()
        {
            // Walks up from the test binaries' folder to the first directory that holds
            // 008_FenriZo/start.sh, so the tests run from any depth of build output.
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "008_FenriZo", "start.sh")))
                    return dir.FullName;
            }
            throw new DirectoryNotFoundException("No 008_FenriZo/start.sh above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        private static int FreePort()
        {
            // Port 0 asks the system for an unused port; the listener is stopped at once so the
            // service can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
