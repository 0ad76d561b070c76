/*
 * Registers MainViewModel with the default SimpleIoc container on construction and serves it
 * through the common service locator; Main resolves it from the container on every read.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace WpfFlowCalc.ViewModel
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
        {}
    }
}
