/*
 * A list box entry for a message shown to the user. It estimates the pixel height the entry needs
 * from its text and shows a file button when a filename is set. Its tooltip stamps the current
 * time.
 */
using calsaRa.Model.alneTro.Api.Fileimport;
namespace calsaRa.ViewModel.ListBoxItemData
{
    public class UserMessage : Default
    {
        public int Height
        {
            get
            {
                int height = default_text_margin;
                string[] messageExploded = Value.Split('\n');
                foreach (string message in messageExploded)
                {
                    // default_text_length is a double, so the division is fractional and Ceiling
                    // rounds each line up. For example, with Value "200 chars\n50 chars",
                    // ceil(1.11)=2 gives 40 and ceil(0.28)=1 gives 20, so the height is
                    // 10+40+20=70, or 100 with a file button. An empty line adds 0.
                    height += (int)(default_text_height * System.Math.Ceiling(message.Length / default_text_length));
                }

                if (this.IsShowFileButton)
                {
                    height += default_button_height;
                }

                return height;
            }
        }
        public string Color { get; set; }
        public DefaultResponseResultMessageType Type { get; set; }
        public string Filename { get; set; }
        public bool IsShowFileButton
        {
            get
            {
                if (Filename != null && Filename.Length > 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Uses the instance's own hash code, so the value is tied to this object rather than to
        /// its contents.
        /// </summary>
        public int UniqueId
        {
            get
            {
                return this.GetHashCode();
            }
        }
        public string ToolTip
        {
            get
            {
                // The time is taken at each read, not when the message was created.
                return Title + " - " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        /* settings for height calculation for single message in box */
        private double default_text_length = 180;
        private int default_text_height = 20;
        private int default_text_margin = 10;
        private int default_button_height = 30;

        public override string ToString()
        {
            return string.Format("UserMessage: Title:[{0}], Value:[{1}], Color:[{2}], Filename:[{3}], Tooltip:[{4}], UniqueId:[{5}]",
                Title, Value, Color, Filename, ToolTip, UniqueId
                );
        }
    }
}
