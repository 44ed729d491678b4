namespace FenriZo
{
    using System;

    /// <summary>A registered individual, as kept by RegisterUser and updated by GetLicense.</summary>
    public class Registration
    {
        public string LastName, FirstName, Address, City, State, Zip, Phone, Email;
        public string DevToken, ProductName, UniqueMachineID, LicenseLevel;
        public DateTime Registered;
    }

    /// <summary>A bug, comment or issue, as kept by SubmitIssue.</summary>
    public class Issue
    {
        public string ProductName, LicenseLevel, EmailContact, FirstName, LastName, Description, DevID, UniqueMachineID;
        public DateTime Submitted;
    }

    /// <summary>An exception report, as kept by SubmitException.</summary>
    public class ExceptionReport
    {
        public string Message, Source, StackTrace, MethodName, ProductName, DevToken, UniqueMachineID, LicenseLevel;
        public DateTime Submitted;
    }

    /// <summary>The reply of GetClientAppConfig: the call's values and the registration on record.</summary>
    public class ClientAppConfig
    {
        public string ProductName, DevToken, UniqueMachineID, LicenseLevel, FirstName, LastName, Email;
        public DateTime StartDateTime;
    }
}
