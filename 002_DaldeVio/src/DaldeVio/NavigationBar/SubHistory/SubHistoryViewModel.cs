/*
 * Empty view model: a parameterless constructor and no state.
 */
namespace DaldeVio.NavigationBar.SubHistory
{
    class SubHistoryViewModel
    {
        public SubHistoryViewModel()
        {
        }
    }
}
