/*
 * Typed form of a response's status string; UNDEFINED is the fallback.
 */
namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public enum DefaultResponseStatus
    {
        UNDEFINED,
        UNPROCESSABLE,
        SUCCESS,
        FORBIDDEN,
        UNAUTHORIZED,
        ERROR,
        INVALID,
        INTERNAL_SERVER_ERROR
    }

}
