/*
 * Marks a list box entry as an order id; adds no members.
 */
namespace calsaRa.ViewModel.ListBoxItemData
{
    public class OrderId : Default
    {
        public OrderId() { }
    }
}
