/*
 * Wires MvvmLight's SimpleIoc in as the service locator and registers MainViewModel, so Main
 * returns the container's own instance rather than MainViewModel.Instance().
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
namespace DaldeVio.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            SimpleIoc.Default.Register<MainViewModel>();
        }
        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }
        public static void Cleanup()
        {
        }
    }
}
