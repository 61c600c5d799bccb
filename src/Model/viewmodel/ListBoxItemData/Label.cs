/*
 * Marks a list box entry as a label; adds no members.
 */
namespace calsaRa.ViewModel.ListBoxItemData
{
    public class Label : Default
    {
        public Label()
        {}
    }
}
