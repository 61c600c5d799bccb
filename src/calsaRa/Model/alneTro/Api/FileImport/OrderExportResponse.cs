/*
 * Response to an order export; its result adds a string-to-string files map beside the messages.
 */
using System.Collections.Generic;

namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public class OrderExportResponse : DefaultResponse<OrderExportResponseResult>
    {
        public OrderExportResponse() : base() { }
    }

    public class OrderExportResponseResult : DefaultResponseResult<DefaultResponseResultMessage>
    {
        public Dictionary<string, string> files { get; set; }

        public OrderExportResponseResult() : base() { }
    }
}
