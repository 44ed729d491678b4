namespace FenriZo
{
    using System;

    /// <summary>
    /// Attributes on interface members do not carry over to the implementing class. Each
    /// implementing method must carry its own WebMethod attribute to be published by ASMX. The
    /// interface also defines no fault or error type, so callers learn of failure only through the
    /// bool results or a SOAP fault. Operation names must stay unique, because ASMX cannot publish
    /// two overloads under the same message name unless a MessageName is given.
    /// </summary>
    public interface ICCS
    {
        /// <summary>
        /// Call this method when you want to register an individual
        /// Typically this is used in an older, web enabled CCS.
        /// The ESD Registration is used instead.
        /// </summary>
        [System.Web.Services.WebMethod]
        bool RegisterUser(
            string lastname, 
            string firstname, 
            string address, 
            string city, 
            string state, 
            string zip, 
            string phone, 
            string email, 
            string devToken, 
            string productName, 
            string uniqueMachineID, 
            string licenseLevel);

        /// <summary>
        /// Call this method at any time to get an updated licens
        /// This can be called if someone upgrades/downgrades their
        /// license.
        /// </summary>
        /// <returns>A string representing the new license</returns>
        [System.Web.Services.WebMethod]
        string GetLicense(string product, 
            string clientIdentity,
            string licenseLevel,
            string invoice,
            string devToken,
            string clientSerialId);

        /// <summary>
        /// Submit any bugs, comments or issues
        /// </summary>
        /// <param name="productName">The name of the product</param>
        /// <param name="licenseLevel">The license level of the user mail, full, site, hobby</param>
        /// <param name="emailContact">The email address of the contact</param>
        /// <param name="firstName">The first name of the contact</param>
        /// <param name="lastName">The last name of the contact </param>
        /// <param name="description">A description of the issue or comment</param>
        /// <param name="devID">The developer token</param>
        /// <param name="uniqueMachineID">The unique id - mac address or serial number of the computer the developer is submitting from</param>
        /// <returns>True if successfully submitted the issue.</returns>
        [System.Web.Services.WebMethod]
        bool SubmitIssue(
            string productName, 
            string licenseLevel, 
            string emailContact,
            string firstName,
            string lastName,
            string description,
            string devID, 
            string uniqueMachineID);

        /// <summary>
        /// Submit an exception to the CCS service.
        /// This can lead a developer to an even better resource as to
        /// what is actually happening in the code.
        /// </summary>
        /// <param name="message"> message from the exception</param>
        /// <param name="source">The source of the exception (.NET's data)</param>
        /// <param name="stackTrace">The stackTrace of the error</param>
        /// <param name="methodName">The method name when having the trouble</param>
        /// <param name="productName">The name of the product that called this exception</param>
        /// <param name="devToken">The developer token </param>
        /// <param name="uniqueMachineID">The developer's mac address or serial number of the machine submitting from. </param>
        /// <param name="licenseLevel">Pro/Full etc</param>
        /// <returns>True if the exception upload was successful</returns>
        [System.Web.Services.WebMethod]
        bool SubmitException(
            string message,
            string source,
            string stackTrace,
            string methodName,
            string productName,
            string devToken,
            string uniqueMachineID,
            string licenseLevel);

        /// <summary>
        /// The declared result is object, so XmlSerializer must know the concrete runtime type.
        /// Without an XmlInclude or similar declaration for that type, serializing the reply fails
        /// at run time. startDateTime is a value type, so callers must always send a date. Its Kind
        /// is not fixed here, so both sides must agree on local or UTC time.
        /// </summary>
        [System.Web.Services.WebMethod]
        object GetClientAppConfig(string productName, string devToken, string uniqueMachineID, DateTime startDateTime);
    }
}
