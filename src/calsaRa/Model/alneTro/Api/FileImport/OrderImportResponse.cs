/*
 * Response to an order import; its result adds job_id, which stays 0 unless set.
 */
namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public class OrderImportResponse : DefaultResponse<OrderImportResponseResult>
    {
        public OrderImportResponse() : base() { }
    }

    public class OrderImportResponseResult : DefaultResponseResult<DefaultResponseResultMessage>
    {
        public int job_id { get; set; }

        public OrderImportResponseResult() : base() { }
    }
}
