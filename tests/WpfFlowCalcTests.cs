using WpfFlowCalc.ViewModel;
using Xunit;

namespace Tests
{
    public class WpfFlowCalcTests
    {
        [Fact]
        public void TheLocatorReturnsTheOneMainViewModel()
        {
            var locator = new ViewModelLocator();

            Assert.NotNull(locator.Main);
            Assert.Same(locator.Main, locator.Main);
        }
    }
}
