/*
 * Kinds of API result message; UNDEFINED covers unrecognised type strings.
 */
namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public enum DefaultResponseResultMessageType
    {
        UNDEFINED,
        ERROR,
        NOTICE,
        TRANSITIONAL,
        SUCCESS,
        NONE,
    }

}
