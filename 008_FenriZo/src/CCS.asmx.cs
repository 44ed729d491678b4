/*
 * Hosts an ASMX web service that implements ICCS; its HelloWorld operation returns a constant
 * greeting.
 */
namespace FenriZo
{
    using System.Web.Services;

    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public partial class CCS : System.Web.Services.WebService, ICCS
    {
        /// <summary>
        /// The WebMethod attribute exposes this as a callable service operation that takes no
        /// input.
        /// </summary>
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }
    }
}
