/*
 * Base list box entry: title, value text and a delete-icon flag.
 */
namespace calsaRa.ViewModel.ListBoxItemData
{
    public class Default
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public bool IsShowDeleteIcon { get; set; }
    }
}
