/*
 * Builds the order import request body from flat arguments. It fills a File from name, type and
 * content, and a Customer from username, password and profile name. It then hangs both under a new
 * Root with the API key and source. The private setter means only the constructor assigns root,
 * and arguments pass through unchanged, nulls included.
 */
using calsaRa.Model.alneTro.Api.Fileimport.OrderImportRequestXmlDataElements;
using RestSharp.Serializers;

namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public class OrderImportRequestXmlData
    {
        public Root root { get; private set; }
        public OrderImportRequestXmlData(string x_api_key, string file_name, string file_type, string file_content, 
            string customer_username, string customer_password, string customer_profile_name, string source)
        {
            OrderImportRequestXmlDataElements.File file = new OrderImportRequestXmlDataElements.File();
            file.filename = file_name;
            file.type = file_type;
            file.content = file_content;

            Customer customer = new Customer();
            customer.username = customer_username;
            customer.password = customer_password;
            customer.profile_name = customer_profile_name;

            this.root = new Root();
            this.root.X_API_KEY = x_api_key;
            this.root.file = file;
            this.root.customer = customer;
            this.root.source = source;
        }

    }
}
