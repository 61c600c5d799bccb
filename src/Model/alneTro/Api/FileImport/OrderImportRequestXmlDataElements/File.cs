/*
 * Type, name and content of the file sent with an order import.
 */
namespace calsaRa.Model.alneTro.Api.Fileimport.OrderImportRequestXmlDataElements
{
    public class File
    {
        public string type { get; set; }
        public string filename { get; set; }
        public string content { get; set; }
    }
}
