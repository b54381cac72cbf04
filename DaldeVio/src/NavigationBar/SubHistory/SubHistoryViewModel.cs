/*
 * Empty view model class with only a parameterless constructor.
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
