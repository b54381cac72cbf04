/*
 * Empty view model on ViewModelBase, with no fields, logic or commands.
 */
using GalaSoft.MvvmLight;

namespace VelraNor.ViewModel
{
    public class MainViewModel : ViewModelBase
    {

        public MainViewModel()
        {
        }
    }
}
