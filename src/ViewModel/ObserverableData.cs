/*
 * Pairs a user message with a status response; either may stay null.
 */
using calsaRa.Model.alneTro.Api.Fileimport;

namespace calsaRa.ViewModel
{
    public class ObserverableData
    {
        public calsaRa.ViewModel.UserMessageData MessageData { get; set; }

        public StatusResponse StatusResult { get; set; }

        public ObserverableData() { }

    }
}
