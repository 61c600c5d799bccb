using System.Drawing.Printing;

namespace calsaRa.Model.SettingMapping
{
    public class PageFormats
    {
        /// <summary>
        ///     The paper of the setting DefaultPageFormat (A4, A5, A6), in hundredths of an inch.
        /// </summary>
        public static PaperSize GetPaperSize(string page_format)
        {
            switch (page_format)
            {
                case "A4":
                    return new PaperSize("A4", 827, 1169);
                case "A5":
                    return new PaperSize("A5", 583, 827);
                default:
                    return new PaperSize("A6", 413, 583);
            }
        }
    }
}
