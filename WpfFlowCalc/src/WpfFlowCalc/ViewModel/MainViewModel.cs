/*
 * Declares an empty view model on the MvvmLight base, with no state or behavior of its own.
 */
using GalaSoft.MvvmLight;

namespace WpfFlowCalc.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        public MainViewModel()
        {
        }
    }
}
