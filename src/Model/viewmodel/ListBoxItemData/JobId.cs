/*
 * Marks a list box entry as a job id; adds no members.
 */
namespace calsaRa.ViewModel.ListBoxItemData
{
    public class JobId : Default
    {
        public JobId()
        {}
    }
}
