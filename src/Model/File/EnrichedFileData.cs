/*
 * Holds one file's name, path, full name, extension-style type and content, both as text and as
 * Base64.
 */
namespace calsaRa.Model.File
{

    public class EnrichedFileData
    {
        public string Filename { get; set; }
        public string FilePath { get; set; }
        public string FullName { get; set; }
        public string Type { get; set; } //".xml", ".txt", ".csv",...
        public string Content { get; set; }
        public string ContentBase64 { get; set; }

        public EnrichedFileData()
        {
        }
    }
}
