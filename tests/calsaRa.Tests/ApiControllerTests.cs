/*
 * Drives ApiController against the local API server that the constructor starts: it reads the
 * import profile, uploads a two-row CSV in that profile's codepage, polls the job until it
 * succeeds, and uses the returned order id to ask for labels and shipment data. Shipment data
 * stays empty until the order's labels have been requested, and then holds a single file. The
 * second test changes one setting at a time and checks that each refusal arrives with its own
 * status and error text.
 */
using calsaRa.Controller;
using calsaRa.Model.alneTro.Api.Fileimport;
using calsaRa.Model.File;
using calsaRa.Properties;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace calsaRa.Tests
{
    public class ApiControllerTests : TestEnvironment
    {
        public ApiControllerTests()
        {
            // StartApi gives each test a server on a free loopback port together with valid
            // credentials and profile names, so any refusal below comes only from the setting the
            // test spoils.
            StartApi();
        }

        [Fact]
        public void OrderFileOfTwoRowsGoesThroughImportStatusLabelsAndShipmentData()
        {
            var api = ApiController.instance;
            var profile = api.GetProfile(ProfileType.IMPORT).result.profile;
            // The upload below is encoded with this codepage, so the umlauts in the content each
            // become a single byte.
            Assert.Equal(1252, profile.settings.encoding);

            var content = "reference;recipient\r\nR-1;Jörg Müller\r\nR-2;Anna Öz\r\n";
            var imported = api.ImportOrder(new EnrichedFileData
            {
                Filename = "orders.csv",
                Type = ".csv",
                ContentBase64 = Convert.ToBase64String(Encoding.GetEncoding(1252).GetBytes(content))
            });
            Assert.Equal(DefaultResponseStatus.SUCCESS, imported.StatusEnum);
            var job_id = imported.result.job_id.ToString();

            // The first poll of a new job answers NEW and the next one SUCCESS, which is why the
            // status is fetched twice instead of reusing this result.
            Assert.Equal(StatusResultProcessingStatus.NEW, api.GetStatus(job_id).result.processing_status_enum);
            var status = api.GetStatus(job_id).result;
            Assert.Equal(StatusResultProcessingStatus.SUCCESS, status.processing_status_enum);
            // A result that carries no processing status maps to UNDEFINED.
            Assert.Equal(StatusResultProcessingStatus.UNDEFINED, new StatusResponseResult().processing_status_enum);
            Assert.Contains("2 rows", status.messages[0].text);
            // The result file gives back the uploaded rows, decoded again from codepage 1252, so
            // the umlauts must survive the round trip.
            Assert.Contains("R-2;Anna Öz", status.resultfile.content);
            var order_id = status.order_id.ToString();

            // No shipment data exists before the order's labels have been requested.
            Assert.Empty(api.GetShipmentData(order_id).result.files);

            var label_url = Assert.Single(api.GetLabels(order_id).result.label_urls);
            var label = Path.Combine(Root, "label.png");
            // DownloadLabel writes the label to the given path and answers true, and
            // Image.FromFile then proves the bytes form a readable image.
            Assert.True(api.DownloadLabel(label_url, label));
            using (var image = Image.FromFile(label))
            {
                Assert.True(image.Width > 0);
            }

            var file = Assert.Single(api.GetShipmentData(order_id).result.files);
            // The shipment row joins the fields with '|', and the tracking part pads the order id
            // to nine digits: for order id 1001 the expected text is "1001|ALN000001001|R-1|Jörg
            // Müller".
            Assert.Contains(order_id + "|ALN" + order_id.PadLeft(9, '0') + "|R-1|Jörg Müller", file.Value);
        }

        [Fact]
        public void RefusalsComeWithTheirStatusAndError()
        {
            // The spoiled settings are not reset between steps, so the last call runs with both
            // the password and the API key wrong and is still answered with FORBIDDEN.
            Settings.Default.ImportProfile = "unknown";
            IDefaultResponse response = ApiController.instance.GetProfile(ProfileType.IMPORT);
            Assert.Equal(DefaultResponseStatus.INVALID, response.StatusEnum);
            Assert.True(response.HasErrorMessage);

            Settings.Default.API_PASSWORD = "wrong";
            response = ApiController.instance.GetStatus("1");
            // Status holds the API's lower-case status text, and StatusEnum holds its parsed
            // value.
            Assert.Equal(DefaultResponseStatus.UNAUTHORIZED, response.StatusEnum);
            Assert.Equal("unauthorized", response.Status);

            Settings.Default.API_KEY = "wrong";
            response = ApiController.instance.GetLabels("1001");
            Assert.Equal(DefaultResponseStatus.FORBIDDEN, response.StatusEnum);
            Assert.Contains("API key", response.Error);
        }
    }
}
