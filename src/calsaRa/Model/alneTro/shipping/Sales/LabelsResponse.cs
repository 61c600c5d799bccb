/*
 * Response whose result lists label URLs beside messages, built on the file import envelope types.
 */
using calsaRa.Model.alneTro.Api.Fileimport;
using System.Collections.Generic;

namespace calsaRa.Model.alneTro.Api.Sales
{
    public class LabelsResponse : DefaultResponse<LabelsResponseResult>
    {
        public LabelsResponse() : base() { }
    }

    public class LabelsResponseResult : DefaultResponseResult<DefaultResponseResultMessage>
    {
        public List<string> label_urls { get; set; }

        public LabelsResponseResult() : base() { }
    }
}
