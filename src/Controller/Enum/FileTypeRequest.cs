/*
 * Numbers the kinds of file request; explicit values fix each member's integer.
 */
namespace calsaRa.Controller
{
    public enum FileTypeRequest
    {
        NONE = 0,
        INPUT = 1,
        INPUT_FINISHED_ERROR = 2,
        INPUT_FINISHED_SUCCESS = 3,
        OUTPUT = 4,
        OUTPUT_PRINTED = 5,
        OUTPUT_SHIPMENT_DATA = 6,
        OUTPUT_RETRIEVED_FILES = 7 
    }
}
