/*
 * Lets code read status and error of any response, whatever its result type.
 */
namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public interface IDefaultResponse
    {
        DefaultResponseStatus StatusEnum { get; }
        string Status { get; }
        bool HasErrorMessage { get; }
        string Error { get; }
    }
}
