/*
 * Generic envelope for an API response: a status string, an optional error text and a result whose
 * type depends on the endpoint. The raw status can be written from outside but read only through
 * Status. StatusEnum gives its typed form.
 */
namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public class DefaultResponse<ResultType> : IDefaultResponse
    {
        public DefaultResponseStatus status_enum
        {
            get
            {
                // Matching is exact and case-sensitive, so "Success" or a null status yields
                // UNDEFINED.
                switch (this.status)
                {
                    case "unprocessable":
                        return DefaultResponseStatus.UNPROCESSABLE;
                    case "success":
                        return DefaultResponseStatus.SUCCESS;
                    case "forbidden":
                        return DefaultResponseStatus.FORBIDDEN;
                    case "unauthorized":
                        return DefaultResponseStatus.UNAUTHORIZED;
                    case "error":
                        return DefaultResponseStatus.ERROR;
                    case "invalid":
                        return DefaultResponseStatus.INVALID;
                    case "internal_server_error":
                        return DefaultResponseStatus.INTERNAL_SERVER_ERROR;
                    default:
                        return DefaultResponseStatus.UNDEFINED;
                }
            }
        }

        /// <summary>
        /// The getter is private, so other code reads the value through Status.
        /// </summary>
        public string status { private get; set; }

        public string error { get; set; }

        public ResultType result { get; set; }
        public string Status => status;
        /// <summary>
        /// Only null counts as absent; an empty error string still reports true.
        /// </summary>
        public bool HasErrorMessage => error != null;
        public string Error => error;
        public DefaultResponseStatus StatusEnum => status_enum;
    }
}
