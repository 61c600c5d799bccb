/*
 * Customer credentials and profile name, carried in the customer element of an order import
 * request.
 */
using RestSharp.Serializers;

namespace calsaRa.Model.alneTro.Api.Fileimport.OrderImportRequestXmlDataElements
{
    public class Customer
    {
        public string username { get; set; }
        public string password { get; set; }

        public string profile_name { get; set; }
    }
}
