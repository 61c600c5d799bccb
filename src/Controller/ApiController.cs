/*
 * Wraps the API's fileimport, sales and fileexport endpoints behind one shared instance. Each call
 * builds a request and passes it through Execute, which sends it to the configured base URL with
 * basic authentication and returns the parsed body or null. GET requests carry the API key as a
 * header, while the order import carries it in its XML body. Callers read a null result as no
 * answer and turn any response into user text with GetErrorText.
 */
using calsaRa.Model.alneTro.Api.Fileimport;
using calsaRa.Model.alneTro.Api.Sales;
using calsaRa.Model.EncodingFormat;
using calsaRa.Model.File;
using calsaRa.Properties;
using RestSharp;
using RestSharp.Authenticators;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace calsaRa.Controller
{
    public class ApiController
    {
        public static readonly ApiController instance = new ApiController();

        private ApiController() { }

        public ProfileResponse GetProfile(ProfileType type)
        {
            // Only IMPORT selects the import profile; any other type falls back to the export
            // profile name.
            var profile_name = type == ProfileType.IMPORT ? Settings.Default.ImportProfile : Settings.Default.ExportProfile;
            return Execute<ProfileResponse>(CreateGetRequest("fileimport/profile/" + profile_name));
        }

        /// <summary>
        ///     The encoding of the profile's codepage, null when the profile names none that is known here.
        /// </summary>
        public Encoding GetProfileEncoding(ProfileType type)
        {
            return GetProfileEncoding(GetProfile(type));
        }

        /// <summary>
        /// Static, so a caller that already holds a profile can get its encoding without a second
        /// request, as the automation does.
        /// </summary>
        public static Encoding GetProfileEncoding(ProfileResponse response)
        {
            // A missing level anywhere in the nested response gives null instead of an exception,
            // so a failed profile call and a profile without settings look the same to callers.
            if (response == null || response.result == null || response.result.profile == null ||
                response.result.profile.settings == null) return null;

            return Encodings.GetEncodingByCodepage(response.result.profile.settings.encoding);
        }

        public OrderImportResponse ImportOrder(EnrichedFileData file)
        {
            // The assembly name and version, joined by a space, go along with the order as the
            // client's identification.
            var assembly = Assembly.GetExecutingAssembly().GetName();
            var data = new OrderImportRequestXmlData(Settings.Default.API_KEY, file.Filename, file.Type,
                file.ContentBase64, Settings.Default.API_USERNAME, Settings.Default.API_PASSWORD,
                Settings.Default.ImportProfile, assembly.Name + " " + assembly.Version);

            // Built here instead of through CreateGetRequest, so no X-API-KEY header is added.
            var request = new RestRequest("fileimport/order", Method.POST);
            request.AddXmlBody(data.root);
            return Execute<OrderImportResponse>(request);
        }

        public StatusResponse GetStatus(string job_id)
        {
            return Execute<StatusResponse>(CreateGetRequest("fileimport/status/" + job_id));
        }

        public LabelsResponse GetLabels(string order_id)
        {
            return Execute<LabelsResponse>(CreateGetRequest("sales/labels/" + order_id));
        }

        public OrderExportResponse GetShipmentData(string order_id)
        {
            var request = CreateGetRequest("fileexport/order/" + order_id);
            request.AddQueryParameter("profile_name", Settings.Default.ExportProfile);
            return Execute<OrderExportResponse>(request);
        }

        public bool DownloadLabel(string url, string filename)
        {
            // The label URL is absolute, so it becomes the client's base and the resource stays
            // empty; the API's basic-auth credentials are sent to that host too.
            var response = CreateClient(url).Execute(CreateGetRequest(""));
            // Any status but 200, including 204 or a redirect, counts as failure, and no file is
            // written.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                LogController.Log("Failed to download label " + url + ": " + (int)response.StatusCode + " " + response.ErrorMessage);
                return false;
            }
            File.WriteAllBytes(filename, response.RawBytes);
            return true;
        }

        /// <summary>
        ///     The API's answer as a text for the user: no answer, its status, or its status with its error.
        /// </summary>
        public static string GetErrorText(IDefaultResponse response)
        {
            if (response == null)
                return Resources.UserMessage_DefaultApiError_Text;
            if (response.HasErrorMessage)
                return string.Format(Resources.UserMessage_DefaultApiError_DefaultErrorStatus_WithError_Text, response.Status, response.Error);
            return string.Format(Resources.UserMessage_DefaultApiError_DefaultErrorStatus_Text, response.Status);
        }

        private RestRequest CreateGetRequest(string resource)
        {
            var request = new RestRequest(resource, Method.GET);
            request.AddHeader("X-API-KEY", Settings.Default.API_KEY);
            return request;
        }

        private RestClient CreateClient(string url)
        {
            return new RestClient(url)
            {
                Authenticator = new HttpBasicAuthenticator(Settings.Default.API_USERNAME, Settings.Default.API_PASSWORD)
            };
        }

        /// <summary>
        /// RestSharp creates the object it deserializes into, hence the new() constraint.
        /// </summary>
        private T Execute<T>(RestRequest request) where T : new()
        {
            var client = CreateClient(Settings.Default.API_URL);
            var response = client.Execute<T>(request);
            // A transport failure and a body that could not be mapped are handled alike: both are
            // logged with the full URI and yield null. An HTTP error status still counts as
            // Completed, so an error body that maps is returned as data.
            if (response.ResponseStatus != ResponseStatus.Completed || response.Data == null)
            {
                LogController.Log("No answer from " + client.BuildUri(request) + ": " + response.ErrorMessage);
                return default(T);
            }
            return response.Data;
        }
    }
}
