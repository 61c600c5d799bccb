using calsaRa.Model.alneTro.Api.Fileimport;
using calsaRa.Model.EncodingFormat;
using calsaRa.Model.File;
using calsaRa.Model.SettingMapping;
using calsaRa.Properties;
using System;
using System.Collections.Generic;
using Image = System.Drawing.Image;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace calsaRa.Controller
{
    public class MainWindowController
    {
        public static readonly MainWindowController instance = new MainWindowController();

        private MainWindowController() { }

        public bool IsPrinterSelectionCheckboxInitialized { get; set; }

        public bool IsPageFormatSelectionCheckboxInitialized { get; set; }

        public bool IsDebugEnabled
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        public int AutomatationDuration => AutomatationController.instance.AutomatationDuration;

        public AutomatationController.state AutomatationStartStop()
        {
            return AutomatationController.instance.StartStop();
        }

        public bool IsAutomatationInProgress()
        {
            return AutomatationController.instance.AutomatationState == AutomatationState.PERFORMING_TICK;
        }

        public bool IsConfigurationCompleted
        {
            get
            {
                return new[]
                {
                    Settings.Default.InputFolder, Settings.Default.OutputFolder, Settings.Default.API_URL,
                    Settings.Default.API_KEY, Settings.Default.API_USERNAME, Settings.Default.API_PASSWORD,
                    Settings.Default.ImportProfile, Settings.Default.ExportProfile
                }.All(value => !string.IsNullOrEmpty(value));
            }
        }

        public void SaveSettings(Label inputFolder, Label outputFolder, CheckBox autoprint, ComboBox printer,
            ComboBox pageFormat, TextBox apiUrl, TextBox apiKey, TextBox apiUsername, PasswordBox apiPassword,
            TextBox importProfile, TextBox exportProfile, CheckBox isShowAllUserMessages)
        {
            Settings.Default.InputFolder = (string) inputFolder.Content;
            Settings.Default.OutputFolder = (string) outputFolder.Content;
            Settings.Default.Autoprint = autoprint.IsChecked == true;
            Settings.Default.DefaultPrinter = (string) printer.SelectedItem;
            if (pageFormat.SelectedItem is ListBoxItem page_format)
            {
                Settings.Default.DefaultPageFormat = (string) page_format.Content;
            }
            Settings.Default.API_URL = apiUrl.Text;
            Settings.Default.API_KEY = apiKey.Text;
            Settings.Default.API_USERNAME = apiUsername.Text;
            // the box is empty after every start: an empty box keeps the stored password
            if (apiPassword.Password.Length > 0 && apiPassword.Password != Resources.DefaultPassword)
            {
                Settings.Default.API_PASSWORD = apiPassword.Password;
            }
            Settings.Default.ImportProfile = importProfile.Text;
            Settings.Default.ExportProfile = exportProfile.Text;
            Settings.Default.IsShowAllUserMessages = isShowAllUserMessages.IsChecked == true;
            Settings.Default.Save();
        }

        public void EnableTab(TabItem tab, bool enable = true)
        {
            tab.IsEnabled = enable;
        }

        public void SetListBoxNeedsRefresh(ListBox listbox)
        {
            if (listbox == null) return;
            listbox.Items.Refresh();
        }

        public BitmapImage getCompanyLogo(string url)
        {
            try
            {
                using (var client = new WebClient())
                {
                    var logo = new BitmapImage();
                    logo.BeginInit();
                    logo.CacheOption = BitmapCacheOption.OnLoad;
                    logo.StreamSource = new MemoryStream(client.DownloadData(url));
                    logo.EndInit();
                    return logo;
                }
            }
            catch (Exception exception)
            {
                LogController.Log("Failed to load the company logo " + url + ": " + exception.Message);
                return null;
            }
        }

        public string CreateSubfolder(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public string GetFullFilename(FileTypeRequest type, string filename)
        {
            switch (type)
            {
                case FileTypeRequest.INPUT:
                    return Path.Combine(Settings.Default.InputFolder, filename);
                case FileTypeRequest.INPUT_FINISHED_ERROR:
                    return Path.Combine(CreateSubfolder(Settings.Default.InputFolder, "finished_error"), filename);
                case FileTypeRequest.INPUT_FINISHED_SUCCESS:
                    return Path.Combine(CreateSubfolder(Settings.Default.InputFolder, "finished_success"), filename);
                case FileTypeRequest.OUTPUT:
                    return Path.Combine(Settings.Default.OutputFolder, filename);
                case FileTypeRequest.OUTPUT_PRINTED:
                    return Path.Combine(CreateSubfolder(Settings.Default.OutputFolder, "printed"), filename);
                case FileTypeRequest.OUTPUT_SHIPMENT_DATA:
                    return Path.Combine(CreateSubfolder(Settings.Default.OutputFolder, "shipment_data"), filename);
                case FileTypeRequest.OUTPUT_RETRIEVED_FILES:
                    return Path.Combine(CreateSubfolder(Settings.Default.OutputFolder, "retrieved_files"), filename);
                default:
                    return filename;
            }
        }

        public bool FileExists(FileTypeRequest type, string filename)
        {
            if (string.IsNullOrEmpty(filename)) return false;
            return File.Exists(GetFullFilename(type, filename));
        }

        public string MoveFile(string filename, FileTypeRequest type)
        {
            var destination = GetFullFilename(type, Path.GetFileName(filename));
            if (File.Exists(destination))
            {
                File.Delete(destination);
            }
            File.Move(filename, destination);
            return destination;
        }

        /// <summary>
        ///     Each file of the input folder, read in the charset that Ude detects.
        /// </summary>
        public List<EnrichedFileData> GetInputFiles()
        {
            var files = new List<EnrichedFileData>();
            foreach (var fullname in Directory.GetFiles(Settings.Default.InputFolder))
            {
                var bytes = File.ReadAllBytes(fullname);
                var detector = new Ude.CharsetDetector();
                detector.Feed(bytes, 0, bytes.Length);
                detector.DataEnd();

                files.Add(new EnrichedFileData
                {
                    Filename = Path.GetFileName(fullname),
                    FilePath = Path.GetDirectoryName(fullname),
                    FullName = fullname,
                    Type = Path.GetExtension(fullname),
                    Content = File.ReadAllText(fullname, Encodings.GetMappedEncoding(detector.Charset))
                });
            }
            return files;
        }

        /// <summary>
        ///     Uploads the file's text in the given encoding: taken, its job id is added and the file moves to
        ///     the success folder; refused, it moves to the error folder; with no answer it stays.
        /// </summary>
        public OrderImportResponse UploadInputFile(EnrichedFileData file, Encoding encoding)
        {
            file.ContentBase64 = Convert.ToBase64String(encoding.GetBytes(file.Content));
            var response = ApiController.instance.ImportOrder(file);
            if (response == null) return null;

            if (response.StatusEnum == DefaultResponseStatus.SUCCESS)
            {
                DataController.instance.AddJobId(response.result.job_id.ToString());
                file.FullName = MoveFile(file.FullName, FileTypeRequest.INPUT_FINISHED_SUCCESS);
            }
            else
            {
                file.FullName = MoveFile(file.FullName, FileTypeRequest.INPUT_FINISHED_ERROR);
            }
            return response;
        }

        public bool StoreRetrievedFile(StatusResponseResultResultfile resultfile)
        {
            try
            {
                var encoding = Encodings.GetEncodingByCodepage(resultfile.encoding ?? 0) ?? Encoding.UTF8;
                File.WriteAllText(GetFullFilename(FileTypeRequest.OUTPUT_RETRIEVED_FILES, resultfile.filename),
                    resultfile.content, encoding);
                return true;
            }
            catch (Exception exception)
            {
                LogController.Log("Failed to store the retrieved file " + resultfile.filename + ": " + exception.Message);
                return false;
            }
        }

        /// <summary>
        ///     Writes the order's shipment data files in the export profile's codepage; the order id is dropped
        ///     once files came.
        /// </summary>
        public List<string> StoreShipmentData(string order_id)
        {
            var filenames = new List<string>();
            var response = ApiController.instance.GetShipmentData(order_id);
            if (response == null || response.result == null || response.result.files == null ||
                response.result.files.Count == 0) return filenames;

            var encoding = ApiController.instance.GetProfileEncoding(ProfileType.EXPORT) ?? Encoding.UTF8;
            foreach (var file in response.result.files)
            {
                var filename = GetFullFilename(FileTypeRequest.OUTPUT_SHIPMENT_DATA, file.Key);
                File.WriteAllText(filename, file.Value, encoding);
                filenames.Add(filename);
            }
            DataController.instance.RemoveOrderIdForShipmentData(order_id);
            return filenames;
        }

        /// <summary>
        ///     Prints the label on the default printer, scaled to the paper of the default page format.
        /// </summary>
        public bool PrintLabel(string filename)
        {
            try
            {
                using (var label = Image.FromFile(filename))
                using (var document = new PrintDocument())
                {
                    if (!string.IsNullOrEmpty(Settings.Default.DefaultPrinter))
                    {
                        document.PrinterSettings.PrinterName = Settings.Default.DefaultPrinter;
                    }
                    document.DefaultPageSettings.PaperSize = PageFormats.GetPaperSize(Settings.Default.DefaultPageFormat);
                    document.PrintPage += (sender, e) =>
                    {
                        var bounds = e.MarginBounds;
                        var scale = Math.Min((float) bounds.Width / label.Width, (float) bounds.Height / label.Height);
                        e.Graphics.DrawImage(label, bounds.X, bounds.Y, label.Width * scale, label.Height * scale);
                    };
                    document.Print();
                }
                return true;
            }
            catch (Exception exception)
            {
                LogController.Log("Failed to print " + filename + ": " + exception.Message);
                return false;
            }
        }

        public void ExportLogs()
        {
            var filename = GetFullFilename(FileTypeRequest.OUTPUT,
                "calsaRa_Log_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt");
            File.WriteAllLines(filename, Settings.Default.Log_AllEntries.Cast<string>());
            LogController.Log("Logs exported to " + filename);
        }
    }
}
