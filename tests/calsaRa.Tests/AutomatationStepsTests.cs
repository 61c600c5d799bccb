/*
 * Walks through each step of the automation's tick using MainWindowController, DataController and
 * ApiController against the local API server: reading and uploading input files, polling jobs and
 * labels, printing a label, and storing shipment data. The lists persisted in Settings.Default
 * carry ids from step to step. An upload adds its job id to Data_Job_Ids_Processing. A finished
 * job moves its order id into Data_Order_Ids_Processing and Data_Order_Ids_ShipmentData. Polling
 * labels takes the order id out of the processing list and adds a URL to Data_Label_Url_Open. The
 * tests check these lists and the folder each file ends up in.
 */
using calsaRa.Controller;
using calsaRa.Model.alneTro.Api.Fileimport;
using calsaRa.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace calsaRa.Tests
{
    /// <summary>
    ///     The work of each step of the automation's tick, against the API's stand-in.
    /// </summary>
    public class AutomatationStepsTests : TestEnvironment
    {
        public AutomatationStepsTests()
        {
            StartApi();
        }

        [Fact]
        public void UploadedFileMovesToTheSuccessFolder()
        {
            WriteOrderFile();
            var file = Assert.Single(MainWindowController.instance.GetInputFiles());
            // WriteOrderFile stores the text as UTF-8 without a BOM, and Content equals the
            // original text, so the umlauts are read back intact.
            Assert.Equal("reference;recipient;city\r\nR-1;Jörg Müller;Graz\r\nR-2;Jörg Müller;Graz\r\n", file.Content);

            // The content is sent in the import profile's codepage, not in the UTF-8 it was read
            // in.
            var response = MainWindowController.instance.UploadInputFile(file, ApiController.instance.GetProfileEncoding(ProfileType.IMPORT));

            Assert.Equal(DefaultResponseStatus.SUCCESS, response.StatusEnum);
            // After the upload the same file object points into the success folder and the input
            // folder is empty, so the file was moved rather than copied.
            Assert.Equal(MainWindowController.instance.GetFullFilename(FileTypeRequest.INPUT_FINISHED_SUCCESS, "orders.csv"), file.FullName);
            Assert.True(File.Exists(file.FullName));
            Assert.Empty(Directory.GetFiles(Settings.Default.InputFolder));
            // Only the job id of this upload is queued for polling.
            Assert.Equal(new[] { response.result.job_id.ToString() }, Settings.Default.Data_Job_Ids_Processing.Cast<string>());
        }

        [Fact]
        public void RefusedFileMovesToTheErrorFolder()
        {
            WriteOrderFile();
            var file = MainWindowController.instance.GetInputFiles()[0];
            // With a wrong password the upload is refused; the file still leaves the input folder,
            // but for the error folder, and no job id is stored.
            Settings.Default.API_PASSWORD = "wrong";

            var response = MainWindowController.instance.UploadInputFile(file, Encoding.GetEncoding(1252));

            Assert.Equal(DefaultResponseStatus.UNAUTHORIZED, response.StatusEnum);
            Assert.True(MainWindowController.instance.FileExists(FileTypeRequest.INPUT_FINISHED_ERROR, "orders.csv"));
            Assert.Empty(Settings.Default.Data_Job_Ids_Processing);
            // GetErrorText puts the status text in front of the API's error.
            Assert.StartsWith("The API answered with status unauthorized: ", ApiController.GetErrorText(response));
        }

        [Fact]
        public void PolledJobMovesItsOrderIdIntoTheOrderAndShipmentDataLists()
        {
            WriteOrderFile();
            var file = MainWindowController.instance.GetInputFiles()[0];
            MainWindowController.instance.UploadInputFile(file, Encoding.GetEncoding(1252));
            var job_id = Settings.Default.Data_Job_Ids_Processing[0];

            // While the job is still NEW, its id stays in the processing list so that a later tick
            // polls it again.
            Assert.Equal(StatusResultProcessingStatus.NEW, DataController.instance.PollJob(job_id).result.processing_status_enum);
            Assert.Equal(new[] { job_id }, Settings.Default.Data_Job_Ids_Processing.Cast<string>());

            // Once the job has succeeded, its job id is dropped and its order id enters both the
            // order list and the shipment data list.
            var order_id = DataController.instance.PollJob(job_id).result.order_id.ToString();
            Assert.Empty(Settings.Default.Data_Job_Ids_Processing);
            Assert.Equal(new[] { order_id }, Settings.Default.Data_Order_Ids_Processing.Cast<string>());
            Assert.Equal(new[] { order_id }, Settings.Default.Data_Order_Ids_ShipmentData.Cast<string>());
        }

        [Fact]
        public void JobWithNoReadableRowIsDropped()
        {
            // The data row has no ';', so the server finds no readable row in the file.
            File.WriteAllText(Path.Combine(Settings.Default.InputFolder, "empty.csv"), "reference;recipient\r\nno separator here\r\n");
            var file = MainWindowController.instance.GetInputFiles()[0];
            MainWindowController.instance.UploadInputFile(file, Encoding.GetEncoding(1252));
            var job_id = Settings.Default.Data_Job_Ids_Processing[0];

            // The first poll only answers NEW; the ERROR comes on the second.
            DataController.instance.PollJob(job_id);
            Assert.Equal(StatusResultProcessingStatus.ERROR, DataController.instance.PollJob(job_id).result.processing_status_enum);
            // A failed job is removed without adding any order id, so nothing polls it again.
            Assert.Empty(Settings.Default.Data_Job_Ids_Processing);
            Assert.Empty(Settings.Default.Data_Order_Ids_Processing);
        }

        [Fact]
        public void LabelIsPrintedOntoA6Paper()
        {
            var order_id = CreateOrder();
            // Polling labels takes the order id out of the processing list and leaves exactly one
            // label URL open.
            DataController.instance.PollLabels(order_id);
            Assert.Empty(Settings.Default.Data_Order_Ids_Processing);
            var url = Assert.Single(Settings.Default.Data_Label_Url_Open.Cast<string>());
            var label = MainWindowController.instance.GetFullFilename(FileTypeRequest.OUTPUT, "label.png");
            Assert.True(ApiController.instance.DownloadLabel(url, label));

            // The test expects the printer named LabelPDF to write its PDF into the PDF folder
            // under HOME; files already there are noted so that only the new one counts.
            var pdf_folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            var before = Directory.Exists(pdf_folder) ? Directory.GetFiles(pdf_folder) : new string[0];
            Settings.Default.DefaultPrinter = "LabelPDF";
            Settings.Default.DefaultPageFormat = "A6";

            // If printing fails, the last log entry is shown as the failure message.
            Assert.True(MainWindowController.instance.PrintLabel(label), Settings.Default.Log_AllEntries.Cast<string>().LastOrDefault());

            var watch = Stopwatch.StartNew();
            string pdf = null;
            // The PDF shows up after PrintLabel has returned, so the folder is checked every 500
            // ms for up to 30 seconds.
            while (pdf == null && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(500);
                pdf = Directory.Exists(pdf_folder) ? Directory.GetFiles(pdf_folder, "*.pdf").Except(before).FirstOrDefault() : null;
            }
            Assert.NotNull(pdf);
            // Gives the printer time to finish writing the file before it is read.
            Thread.Sleep(1000);
            // Codepage 28591 maps every byte to one character, so the binary PDF can be read as
            // text without loss and the MediaBox entry matched.
            var media_box = Regex.Match(File.ReadAllText(pdf, Encoding.GetEncoding(28591)), @"/MediaBox\s*\[\s*0 0 (\d+) (\d+)");
            // A6 is 105 by 148 mm; in PDF points (1/72 inch) that is 105 / 25.4 × 72 ≈ 297.6 and
            // 148 / 25.4 × 72 ≈ 419.5, written as the whole numbers 297 and 419.
            Assert.Equal("297 419", media_box.Groups[1].Value + " " + media_box.Groups[2].Value);
        }

        [Fact]
        public void ShipmentFileIsWrittenInTheExportProfilesCodepage()
        {
            var order_id = CreateOrder();
            // Before the labels are requested, no shipment file is written and the order id stays
            // queued for a later try.
            Assert.Empty(MainWindowController.instance.StoreShipmentData(order_id));
            Assert.Contains(order_id, Settings.Default.Data_Order_Ids_ShipmentData.Cast<string>());
            ApiController.instance.GetLabels(order_id);

            // After GetLabels, one file named shipment_<order id>.csv is written into the shipment
            // data folder.
            var filename = Assert.Single(MainWindowController.instance.StoreShipmentData(order_id));

            Assert.Equal(MainWindowController.instance.GetFullFilename(FileTypeRequest.OUTPUT_SHIPMENT_DATA, "shipment_" + order_id + ".csv"), filename);
            var row = File.ReadAllLines(filename, Encoding.GetEncoding(850))[1];
            Assert.EndsWith("|R-1|Jörg Müller", row);
            // In codepage 850 the letter ü is the byte 0x81, so its presence shows that the file
            // is written in the export profile's codepage rather than in UTF-8 or 1252.
            Assert.Contains((byte) 0x81, File.ReadAllBytes(filename));
            // Once its file is written, the order id leaves the shipment data list.
            Assert.Empty(Settings.Default.Data_Order_Ids_ShipmentData);
        }
    }
}
