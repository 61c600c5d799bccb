using AlneTroApi;
using calsaRa.Controller;
using calsaRa.Properties;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace calsaRa.Tests
{
    /// <summary>
    ///     Fresh input and output folders for each test, and the API's stand-in with the account of its alnetro-api.json.
    /// </summary>
    public class TestEnvironment : IDisposable
    {
        /// <summary>
        /// All tests share Settings.Default and the controller instances, which is why the assembly
        /// turns off parallel test runs.
        /// </summary>
        protected readonly string Root;
        private AlneTroApiServer _Server;

        static TestEnvironment()
        {
            // The static constructor registers the provider once per process, whatever number of
            // tests run.
            Encoding.RegisterProvider(new MissingCodepagesProvider());
        }

        public TestEnvironment()
        {
            // Each test instance gets its own folder, so no file is left over from another test.
            Root = Path.Combine(Path.GetTempPath(), "calsaRa.Tests", Guid.NewGuid().ToString("N"));
            Settings.Default.InputFolder = Directory.CreateDirectory(Path.Combine(Root, "input")).FullName;
            Settings.Default.OutputFolder = Directory.CreateDirectory(Path.Combine(Root, "output")).FullName;
            // Settings.Default outlives a test, so the four id lists are emptied here.
            Settings.Default.Data_Job_Ids_Processing.Clear();
            Settings.Default.Data_Order_Ids_Processing.Clear();
            Settings.Default.Data_Label_Url_Open.Clear();
            Settings.Default.Data_Order_Ids_ShipmentData.Clear();
        }

        protected void StartApi()
        {
            // Port 0 lets the system pick a free port. The listener is stopped again so that the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();

            // The server listens at the root, and the API URL adds index.php/ below it.
            _Server = new AlneTroApiServer("http://127.0.0.1:" + port + "/");
            _Server.Start();
            Settings.Default.API_URL = "http://127.0.0.1:" + port + "/index.php/";
            // These values match the account in alnetro-api.json. Tests set them to "wrong" to
            // provoke refusals.
            Settings.Default.API_KEY = "stub-api-key";
            Settings.Default.API_USERNAME = "customer";
            Settings.Default.API_PASSWORD = "secret";
            Settings.Default.ImportProfile = "orders-csv";
            Settings.Default.ExportProfile = "shipments-csv";
        }

        /// <summary>
        ///     An order file of two rows in the input folder, written in UTF-8.
        /// </summary>
        protected void WriteOrderFile()
        {
            File.WriteAllText(Path.Combine(Settings.Default.InputFolder, "orders.csv"),
                "reference;recipient;city\r\nR-1;Jörg Müller;Graz\r\nR-2;Jörg Müller;Graz\r\n", new UTF8Encoding(false));
        }

        /// <summary>
        ///     Uploads the order file and polls its job until the order id came.
        /// </summary>
        protected string CreateOrder()
        {
            WriteOrderFile();
            var file = MainWindowController.instance.GetInputFiles()[0];
            MainWindowController.instance.UploadInputFile(file, ApiController.instance.GetProfileEncoding(ProfileType.IMPORT));
            var job_id = Settings.Default.Data_Job_Ids_Processing[0];
            DataController.instance.PollJob(job_id);
            return DataController.instance.PollJob(job_id).result.order_id.ToString();
        }

        /// <summary>
        ///     The codepages that Encodings maps and .NET Framework has, but Mono lacks. The whole CodePagesEncodingProvider
        ///     would also take over Mono's own encodings, and its HttpListener then stops answering.
        /// </summary>
        private class MissingCodepagesProvider : EncodingProvider
        {
            public override Encoding GetEncoding(int codepage)
            {
                // Only these three codepages come from CodePagesEncodingProvider. Every other
                // codepage answers null, so Mono's own encoding is used.
                return codepage == 52936 || codepage == 50225 || codepage == 10007 ? CodePagesEncodingProvider.Instance.GetEncoding(codepage) : null;
            }

            public override Encoding GetEncoding(string name)
            {
                // Lookups by name always answer null, so they stay with Mono's own encodings.
                return null;
            }
        }

        public void Dispose()
        {
            // _Server is null in tests that never called StartApi.
            _Server?.Stop();
            // The recursive delete removes every file and folder the test wrote below Root.
            Directory.Delete(Root, true);
        }
    }
}
