/*
 * Top element of an order import request: API key, source, file and customer.
 */
using RestSharp.Serializers;

namespace calsaRa.Model.alneTro.Api.Fileimport.OrderImportRequestXmlDataElements
{
    public class Root
    {
        /// <summary>
        /// The attribute sets the serialized name to X-API-KEY, since a C# identifier cannot
        /// contain a hyphen.
        /// </summary>
        [SerializeAs(Name = "X-API-KEY")]
        public string X_API_KEY { get; set; }

        public string source { get; set; }

        public File file { get; set; }

        public Customer customer { get; set; }
    }
}
