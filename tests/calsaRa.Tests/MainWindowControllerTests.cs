/*
 * Checks MainWindowController's file handling against the fresh input and output folders that
 * TestEnvironment sets for each test: the folder each FileTypeRequest maps to, how full names and
 * empty names are treated, writing a retrieved file in its codepage, exporting the log, and
 * whether the configuration is complete. The controller is the shared singleton, so it works with
 * whatever Settings.Default holds when each test runs.
 */
using calsaRa.Controller;
using calsaRa.Model.alneTro.Api.Fileimport;
using calsaRa.Properties;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace calsaRa.Tests
{
    public class MainWindowControllerTests : TestEnvironment
    {
        /// <summary>
        /// The singleton keeps no per-test state of its own; each test's folders come from the
        /// settings that TestEnvironment set.
        /// </summary>
        private readonly MainWindowController _Controller = MainWindowController.instance;

        [Theory]
        [InlineData(FileTypeRequest.INPUT, "input")]
        [InlineData(FileTypeRequest.INPUT_FINISHED_ERROR, "input/finished_error")]
        [InlineData(FileTypeRequest.INPUT_FINISHED_SUCCESS, "input/finished_success")]
        [InlineData(FileTypeRequest.OUTPUT, "output")]
        [InlineData(FileTypeRequest.OUTPUT_PRINTED, "output/printed")]
        [InlineData(FileTypeRequest.OUTPUT_SHIPMENT_DATA, "output/shipment_data")]
        [InlineData(FileTypeRequest.OUTPUT_RETRIEVED_FILES, "output/retrieved_files")]
        public void EachFileTypeHasItsFolder(FileTypeRequest type, string folder)
        {
            // GetFullFilename also creates the type's folder, so the returned path can be written
            // at once.
            var filename = _Controller.GetFullFilename(type, "a.csv");

            // INPUT types resolve under the input folder and OUTPUT types under the output folder,
            // and Root holds both.
            Assert.Equal(Path.Combine(Root, folder, "a.csv"), filename);
            Assert.True(Directory.Exists(Path.GetDirectoryName(filename)));
            Assert.False(_Controller.FileExists(type, "a.csv"));
            File.WriteAllText(filename, "");
            Assert.True(_Controller.FileExists(type, "a.csv"));
        }

        [Fact]
        public void FileExistsTakesAFullNameAsItStandsAndAnswersFalseForNoName()
        {
            var filename = Path.Combine(Root, "b.txt");
            File.WriteAllText(filename, "");

            // NONE returns the given name unchanged, so a full path passes through as it is.
            Assert.Equal(filename, _Controller.GetFullFilename(FileTypeRequest.NONE, filename));
            Assert.True(_Controller.FileExists(FileTypeRequest.NONE, filename));
            // A null or empty name answers false instead of throwing.
            Assert.False(_Controller.FileExists(FileTypeRequest.OUTPUT_RETRIEVED_FILES, null));
            Assert.False(_Controller.FileExists(FileTypeRequest.NONE, ""));
        }

        [Fact]
        public void RetrievedFileIsWrittenInItsCodepage()
        {
            var resultfile = new StatusResponseResultResultfile { filename = "result.txt", encoding = 1252, content = "Größe: 2 Zeilen" };

            Assert.True(_Controller.StoreRetrievedFile(resultfile));
            var filename = _Controller.GetFullFilename(FileTypeRequest.OUTPUT_RETRIEVED_FILES, "result.txt");
            // In codepage 1252 "Größe" is 0x47 0x72 0xF6 0xDF 0x65: ö and ß are one byte each,
            // where UTF-8 would use two.
            Assert.Equal(new byte[] { 0x47, 0x72, 0xF6, 0xDF, 0x65 }, File.ReadAllBytes(filename).Take(5));
            Assert.Equal("Größe: 2 Zeilen", File.ReadAllText(filename, Encoding.GetEncoding(1252)));
        }

        [Fact]
        public void RetrievedFileThatCantBeWrittenAnswersFalse()
        {
            // A directory at the target path makes the write fail, and StoreRetrievedFile answers
            // false rather than throwing.
            Directory.CreateDirectory(_Controller.GetFullFilename(FileTypeRequest.OUTPUT_RETRIEVED_FILES, "result.txt"));

            Assert.False(_Controller.StoreRetrievedFile(new StatusResponseResultResultfile { filename = "result.txt", content = "x" }));
        }

        [Fact]
        public void LogsAreExportedIntoTheOutputFolder()
        {
            LogController.Log("before export");

            _Controller.ExportLogs();

            // The export is the only file in the output folder, and each logged line ends with its
            // message.
            var export = Assert.Single(Directory.GetFiles(Settings.Default.OutputFolder));
            Assert.Contains(File.ReadAllLines(export), line => line.EndsWith(" before export"));
            // The export itself is logged together with the path it was written to.
            Assert.EndsWith("Logs exported to " + export, Settings.Default.Log_AllEntries.Cast<string>().Last());
        }

        [Fact]
        public void ConfigurationIsCompletedOnlyWithEverySetting()
        {
            // StartApi fills in every connection and profile setting, so the configuration counts
            // as complete.
            StartApi();
            Assert.True(_Controller.IsConfigurationCompleted);

            // Blanking a single profile name is enough to make the configuration incomplete.
            Settings.Default.ExportProfile = "";
            Assert.False(_Controller.IsConfigurationCompleted);
        }
    }
}
