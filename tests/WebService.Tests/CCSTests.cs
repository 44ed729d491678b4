/*
 * Tests the web service end to end through HostFixture, over HTTP POST and SOAP, and checks both
 * the replies and the XML files the service keeps in App_Data. Each test registers its own random
 * developer token, so the tests share one running host and its data files without reading each
 * other's records. Register is the first step of every test that needs a known token, and Kept
 * reads back what the service stored for it.
 */
namespace FenriZo.Tests
{
    using System;
    using System.IO;
    using System.Xml.Linq;
    using Xunit;

    /// <summary>
    /// One HostFixture, and so one running host, serves every test in the class.
    /// </summary>
    public class CCSTests : IClassFixture<HostFixture>
    {
        private readonly HostFixture host;

        public CCSTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void HelloWorld_AnswersOverSoap()
        {
            // CallSoap returns the HelloWorldResult element, whose text is the reply.
            Assert.Equal("Hello World", host.CallSoap("HelloWorld").Value);
        }

        [Fact]
        public void RegisterUser_KeepsTheRegistration()
        {
            string token = Register("hobby");

            // Reads the Registrations file directly, so the check covers what was stored and not
            // just the reply.
            XElement kept = Kept("Registrations", "Registration", "DevToken", token);
            Assert.Equal("Doe", kept.Element("LastName").Value);
            Assert.Equal("hobby", kept.Element("LicenseLevel").Value);
        }

        [Fact]
        public void GetLicense_DescribesTheRegistrationAtItsNewLevel()
        {
            string token = Register("hobby");

            // Registered at hobby and asked for full: the licence text names the new level, and
            // the stored registration's level changes to full as well.
            string licence = HostFixture.Value(host.Post("GetLicense", "product", "Prod", "clientIdentity", "client", "licenseLevel", "full",
                "invoice", "inv-7", "devToken", token, "clientSerialId", "serial-9"));

            Assert.Contains("level full", licence);
            Assert.Contains("Jane Doe", licence);
            Assert.Contains("invoice inv-7", licence);
            Assert.Equal("full", Kept("Registrations", "Registration", "DevToken", token).Element("LicenseLevel").Value);
        }

        [Fact]
        public void SubmitIssue_KeepsTheIssue()
        {
            string token = Register("full");

            // SubmitIssue takes the token under the name devID instead of devToken; on success the
            // reply's root element holds the text true.
            Assert.Equal("true", host.Post("SubmitIssue", "productName", "Prod", "licenseLevel", "full", "emailContact", "jane@example.org",
                "firstName", "Jane", "lastName", "Doe", "description", "Crash on save", "devID", token, "uniqueMachineID", "m1").Value);

            Assert.Equal("Crash on save", Kept("Issues", "Issue", "DevID", token).Element("Description").Value);
        }

        [Fact]
        public void SubmitException_KeepsTheReport()
        {
            string token = Register("full");

            Assert.Equal("true", host.Post("SubmitException", "message", "Boom", "source", "App", "stackTrace", "at App.Save()",
                "methodName", "Save", "productName", "Prod", "devToken", token, "uniqueMachineID", "m1", "licenseLevel", "full").Value);

            // Exception reports are stored as ExceptionReport records keyed by DevToken.
            Assert.Equal("at App.Save()", Kept("Exceptions", "ExceptionReport", "DevToken", token).Element("StackTrace").Value);
        }

        [Fact]
        public void GetClientAppConfig_OverSoap_ReturnsTheCallAndTheRecord()
        {
            string token = Register("site");

            // Over SOAP the result carries an xsi:type, and its fields are elements in the tempuri
            // namespace; StartDateTime comes back exactly as sent.
            XElement config = host.CallSoap("GetClientAppConfig", "productName", "Prod", "devToken", token,
                "uniqueMachineID", "m2", "startDateTime", "2024-05-01T10:00:00");

            Assert.Equal("ClientAppConfig", (string)config.Attribute(HostFixture.Xsi + "type"));
            Assert.Equal("site", config.Element(HostFixture.Tempuri + "LicenseLevel").Value);
            Assert.Equal("m2", config.Element(HostFixture.Tempuri + "UniqueMachineID").Value);
            Assert.Equal("2024-05-01T10:00:00", config.Element(HostFixture.Tempuri + "StartDateTime").Value);
        }

        [Fact]
        public void UnregisteredDevToken_IsRefused()
        {
            // A fresh GUID that was never registered: operations that return text answer nil,
            // which Value turns into null, and the others answer false.
            string token = Guid.NewGuid().ToString("N");

            Assert.Null(HostFixture.Value(host.Post("GetLicense", "product", "Prod", "clientIdentity", "c", "licenseLevel", "full",
                "invoice", "i", "devToken", token, "clientSerialId", "s")));
            Assert.Equal("false", host.Post("SubmitIssue", "productName", "Prod", "licenseLevel", "full", "emailContact", "e",
                "firstName", "f", "lastName", "l", "description", "d", "devID", token, "uniqueMachineID", "m").Value);
            Assert.Equal("false", host.Post("SubmitException", "message", "m", "source", "s", "stackTrace", "t", "methodName", "n",
                "productName", "Prod", "devToken", token, "uniqueMachineID", "m", "licenseLevel", "full").Value);
            Assert.Null(HostFixture.Value(host.Post("GetClientAppConfig", "productName", "Prod", "devToken", token,
                "uniqueMachineID", "m", "startDateTime", "2024-05-01T10:00:00")));
        }

        [Fact]
        public void EmptyRequiredField_IsRefused()
        {
            string token = Register("full");

            // Each call leaves one required value empty (devToken, licenseLevel, description or
            // message) while the rest are valid, and each is refused.
            Assert.Equal("false", host.Post("RegisterUser", "lastname", "Doe", "firstname", "Jane", "address", "a", "city", "c",
                "state", "s", "zip", "z", "phone", "p", "email", "e", "devToken", "", "productName", "Prod",
                "uniqueMachineID", "m", "licenseLevel", "full").Value);
            Assert.Null(HostFixture.Value(host.Post("GetLicense", "product", "Prod", "clientIdentity", "c", "licenseLevel", "",
                "invoice", "i", "devToken", token, "clientSerialId", "s")));
            Assert.Equal("false", host.Post("SubmitIssue", "productName", "Prod", "licenseLevel", "full", "emailContact", "e",
                "firstName", "f", "lastName", "l", "description", "", "devID", token, "uniqueMachineID", "m").Value);
            Assert.Equal("false", host.Post("SubmitException", "message", "", "source", "s", "stackTrace", "t", "methodName", "n",
                "productName", "Prod", "devToken", token, "uniqueMachineID", "m", "licenseLevel", "full").Value);
        }

        /// <summary>Registers a new developer token for "Prod" over HTTP POST and returns it.</summary>
        private string Register(string licenseLevel)
        {
            // A new GUID on each call keeps the registrations of different tests apart in the
            // shared Registrations file.
            string token = Guid.NewGuid().ToString("N");
            Assert.Equal("true", host.Post("RegisterUser", "lastname", "Doe", "firstname", "Jane", "address", "1 Road", "city", "Town",
                "state", "ST", "zip", "12345", "phone", "555", "email", "jane@example.org", "devToken", token, "productName", "Prod",
                "uniqueMachineID", "m1", "licenseLevel", licenseLevel).Value);
            return token;
        }

        /// <summary>The record of the given kind in App_Data whose key field holds the value.</summary>
        private XElement Kept(string file, string record, string key, string value)
        {
            XElement kept = null;
            // When the key repeats, the last match wins; no match at all fails the test.
            foreach (XElement element in XDocument.Load(Path.Combine(host.DataFolder, file + ".xml")).Root.Elements(record))
                if (element.Element(key).Value == value)
                    kept = element;
            Assert.NotNull(kept);
            return kept;
        }
    }
}
