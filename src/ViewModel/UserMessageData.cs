/*
 * Describes a message to show the user: title, text, WPF Color, message type, delete-icon flag and
 * optional filename.
 */
using calsaRa.Model.alneTro.Api.Fileimport;
using System.Windows.Media;

namespace calsaRa.ViewModel
{
    public class UserMessageData
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public Color Color { get; set; }
        public DefaultResponseResultMessageType Type { get; set; }
        public bool ShowDeleteIcon { get; set; }

        public string Filename { get; set; }

        public UserMessageData() { }
    }

}
