/*
 * Processing states of a status result; UNDEFINED stands for missing or unrecognised values.
 */
namespace calsaRa.Model.alneTro.Api.Fileimport
{
    /* NEW|SUCCESS|PROCESSING|ERROR|PARTIAL|RUNNING */
    public enum StatusResultProcessingStatus
    {
        UNDEFINED,
        NEW,
        SUCCESS,
        PROCESSING,
        ERROR,
        PARTIAL,
        RUNNING
    }

}
