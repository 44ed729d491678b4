/*
 * Keeps registrations, issue reports and exception reports for the ICCS web methods, each as one
 * serialized XML list per file under App_Data. Every call that touches a file loads the whole
 * list, changes it in memory and writes the whole list back. A registration is identified by its
 * developer token plus product name. GetLicense, GetClientAppConfig and both report submissions
 * look up that pair, and reports are stored only when a matching registration exists. All loads
 * and saves run under one static lock, so concurrent requests in the process take turns through
 * each load-change-save cycle.
 */
namespace FenriZo
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Web.Services;
    using System.Xml.Serialization;

    /// <summary>
    /// The rest of CCS: the ICCS operations. What they are given is kept as XML files under the
    /// site's App_Data, so it lasts across requests and restarts.
    /// </summary>
    public partial class CCS
    {
        /// <summary>
        /// Base names of the store files; StorePath adds the folder and the ".xml" extension.
        /// </summary>
        private const string RegistrationsFile = "Registrations";
        private const string IssuesFile = "Issues";
        private const string ExceptionsFile = "Exceptions";

        /// <summary>
        /// Static, so every service instance in the process shares it. It is held from Load through
        /// Save, so one request cannot save a list that another request has just loaded and is
        /// about to overwrite.
        /// </summary>
        private static readonly object storeLock = new object();

        [WebMethod]
        public bool RegisterUser(string lastname, string firstname, string address, string city, string state, string zip,
            string phone, string email, string devToken, string productName, string uniqueMachineID, string licenseLevel)
        {
            // Null or empty developer token, product or level returns false before the store is
            // read.
            if (string.IsNullOrEmpty(devToken) || string.IsNullOrEmpty(productName) || string.IsNullOrEmpty(licenseLevel))
                return false;

            lock (storeLock)
            {
                List<Registration> registrations = Load<Registration>(RegistrationsFile);
                // Keeps at most one record per token and product pair. Registering the same pair
                // again replaces the old record, including its Registered time, rather than adding
                // a second one.
                registrations.RemoveAll(r => r.DevToken == devToken && r.ProductName == productName);
                registrations.Add(new Registration
                {
                    LastName = lastname, FirstName = firstname, Address = address, City = city, State = state, Zip = zip,
                    Phone = phone, Email = email, DevToken = devToken, ProductName = productName,
                    UniqueMachineID = uniqueMachineID, LicenseLevel = licenseLevel, Registered = DateTime.UtcNow
                });
                // Rewrites the whole file with the updated list.
                Save(RegistrationsFile, registrations);
            }
            return true;
        }

        [WebMethod]
        public string GetLicense(string product, string clientIdentity, string licenseLevel, string invoice, string devToken, string clientSerialId)
        {
            // An empty level returns null before any lookup.
            if (string.IsNullOrEmpty(licenseLevel))
                return null;

            lock (storeLock)
            {
                List<Registration> registrations = Load<Registration>(RegistrationsFile);
                // Because RegisterUser keeps one record per pair, Find has at most one match to
                // return.
                Registration registration = registrations.Find(r => r.DevToken == devToken && r.ProductName == product);
                if (registration == null)
                    return null;

                // An upgrade or downgrade: the registration on record takes the new level.
                registration.LicenseLevel = licenseLevel;
                // The new level is written to disk before the reply is built, so it stays in place
                // after this call returns.
                Save(RegistrationsFile, registrations);

                // A plain description of the registration; it carries no key or signature.
                return string.Format("{0} licence, level {1}, for {2} {3} <{4}>, developer {5}, machine {6}, client {7}, serial {8}, invoice {9}",
                    registration.ProductName, registration.LicenseLevel, registration.FirstName, registration.LastName,
                    registration.Email, registration.DevToken, registration.UniqueMachineID, clientIdentity, clientSerialId, invoice);
            }
        }

        [WebMethod]
        public bool SubmitIssue(string productName, string licenseLevel, string emailContact, string firstName, string lastName,
            string description, string devID, string uniqueMachineID)
        {
            // A report with no description is refused before the registration check.
            if (string.IsNullOrEmpty(description))
                return false;

            // The issue's devID is checked against the registrations' DevToken field.
            return Keep(IssuesFile, devID, productName, new Issue
            {
                ProductName = productName, LicenseLevel = licenseLevel, EmailContact = emailContact, FirstName = firstName,
                LastName = lastName, Description = description, DevID = devID, UniqueMachineID = uniqueMachineID,
                Submitted = DateTime.UtcNow
            });
        }

        [WebMethod]
        public bool SubmitException(string message, string source, string stackTrace, string methodName, string productName,
            string devToken, string uniqueMachineID, string licenseLevel)
        {
            // An exception report without a message is refused.
            if (string.IsNullOrEmpty(message))
                return false;

            return Keep(ExceptionsFile, devToken, productName, new ExceptionReport
            {
                Message = message, Source = source, StackTrace = stackTrace, MethodName = methodName, ProductName = productName,
                DevToken = devToken, UniqueMachineID = uniqueMachineID, LicenseLevel = licenseLevel, Submitted = DateTime.UtcNow
            });
        }

        [WebMethod]
        [XmlInclude(typeof(ClientAppConfig))]
        public object GetClientAppConfig(string productName, string devToken, string uniqueMachineID, DateTime startDateTime)
        {
            // Only the load is locked: Load deserializes fresh objects, so the registration found
            // here belongs to this call alone.
            Registration registration;
            lock (storeLock)
                registration = Load<Registration>(RegistrationsFile).Find(r => r.DevToken == devToken && r.ProductName == productName);
            if (registration == null)
                return null;

            return new ClientAppConfig
            {
                ProductName = productName, DevToken = devToken, UniqueMachineID = uniqueMachineID, StartDateTime = startDateTime,
                LicenseLevel = registration.LicenseLevel, FirstName = registration.FirstName, LastName = registration.LastName,
                Email = registration.Email
            };
        }

        /// <summary>Appends a report to its file, if the developer is registered for the product.</summary>
        private bool Keep<T>(string file, string devToken, string productName, T report)
        {
            lock (storeLock)
            {
                // The registration check and the append happen under the same lock, so the check
                // still holds when the report is saved.
                if (!Load<Registration>(RegistrationsFile).Exists(r => r.DevToken == devToken && r.ProductName == productName))
                    return false;

                List<T> reports = Load<T>(file);
                reports.Add(report);
                Save(file, reports);
            }
            return true;
        }

        private string StorePath(string file)
        {
            // Maps the application's App_Data path to a disk folder. CreateDirectory does nothing
            // if the folder already exists.
            string folder = Server.MapPath("~/App_Data");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, file + ".xml");
        }

        private List<T> Load<T>(string file)
        {
            string path = StorePath(file);
            // A file not yet written counts as an empty list; the first Save creates it.
            if (!File.Exists(path))
                return new List<T>();
            using (FileStream stream = File.OpenRead(path))
                return (List<T>)new XmlSerializer(typeof(List<T>)).Deserialize(stream);
        }

        private void Save<T>(string file, List<T> items)
        {
            // File.Create overwrites any existing file, so the saved list replaces the previous
            // contents completely.
            using (FileStream stream = File.Create(StorePath(file)))
                new XmlSerializer(typeof(List<T>)).Serialize(stream, items);
        }
    }
}
