using System;
using Costura;
using WpfFlowCalc.ViewModel;
using Xunit;

namespace Tests
{
    public class WpfFlowCalcTests
    {
        [Fact]
        public void TheLoaderSuppliesMappedLibrariesFromTheExecutable()
        {
            AssemblyLoader.Attach();

            // Nothing in this test run uses System.Windows.Interactivity, so it is not loaded yet.
            var interactivity = AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs(
                "System.Windows.Interactivity, Version=4.5.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));

            Assert.Equal("System.Windows.Interactivity", interactivity.GetName().Name);
            Assert.Equal("", interactivity.Location);
            Assert.Null(AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs("NotInTheMap, Version=1.0.0.0")));
            // A name without a culture is matched against the loaded libraries as neutral.
            Assert.Same(typeof(Assert).Assembly, AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs("xunit.assert")));
        }

        [Fact]
        public void TheLocatorReturnsTheOneMainViewModel()
        {
            var locator = new ViewModelLocator();

            Assert.NotNull(locator.Main);
            Assert.Same(locator.Main, locator.Main);
        }
    }
}
