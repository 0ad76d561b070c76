/*
 * Exercises the calculator through a FlowCalculationViewModel and its FlowCalculation model. The
 * constructor already computes the default case. A test then edits model properties, runs the
 * command that recalculates (AGA3VariableChange for meter inputs, CompVariableChange for
 * compositions, CompressibilityVariableChange for entered compressibilities) and checks the
 * formatted results. Other tests cover unit conversion, saving and reopening a file under a
 * comma-decimal culture, change notifications, registration and the choice lists. CompanyName
 * outlives a view model instance, so a value set in one test is seen by later instances.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AGAFlowCalculation;
using WpfFlowCalc;
using WpfFlowCalc.ViewModels;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The calculator's jobs through FlowCalculationViewModel, created as MainWindow creates it.
    /// </summary>
    public class FlowCalculationViewModelTests
    {
        [Fact]
        public void TheDefaultsAreCalculatedAtStartAndAnEditRecalculates()
        {
            // A fresh model, before any calculation, has no flow to show yet.
            Assert.Null(new WpfFlowCalc.Models.FlowCalculation().FlowMCF);

            // No command is executed here, so every value checked below comes from the calculation
            // the constructor runs.
            var viewModel = new FlowCalculationViewModel();
            var flow = viewModel.FlowCalculation;

            Assert.Equal("Calculated Using Gas Compositions", flow.CompressibilityMessage);
            // Flows are rounded to three decimals and carry their unit as a suffix, while the
            // compressibilities and gravity are plain rounded numbers.
            Assert.Equal("2.796 E3M3", flow.FlowE3M3);
            Assert.Equal("98.755 MCF", flow.FlowMCF);
            Assert.Equal(0.926, flow.FlowCompressibility);
            Assert.Equal(0.996, flow.BaseCompressibility);
            Assert.Equal(0.782, flow.SpecificGravity);

            double before = flow.Flow;
            // 40.8 is four times the default 10.2, and flow rises roughly with the square root of
            // the differential, so the ratio should be just under 2.
            flow.DifferentialPressure = 40.8;
            viewModel.AGA3VariableChange.Execute(null);

            // Four times the differential nearly doubles the flow; the expansion factor falls a little.
            Assert.InRange(flow.Flow / before, 1.98, 2.0);
        }

        [Fact]
        public void ACompositionTotalOutsideTheRangeGivesNotAvailable()
        {
            var viewModel = new FlowCalculationViewModel();
            var flow = viewModel.FlowCalculation;

            flow.CompC1Methane = 60;
            viewModel.CompVariableChange.Execute(null);
            // Methane at 60 gives 89.32%, so the other components sum to 29.32% and the default
            // methane of 70.68 makes exactly 100%. Likewise, 80 gives 109.32%.
            Assert.Equal("89.32%", flow.CompTotal);
            Assert.Equal("N/A", flow.FlowE3M3);
            Assert.Equal("N/A", flow.FlowMCF);
            // The messages are compared character for character, spelling included.
            Assert.Equal("Total Gas Compositions Are To Low", flow.CompError);

            flow.CompC1Methane = 80;
            viewModel.CompVariableChange.Execute(null);
            Assert.Equal("Total Gas Compositions Are To High", flow.CompError);

            flow.CompC1Methane = 70.68;
            viewModel.CompVariableChange.Execute(null);
            Assert.Equal("", flow.CompError);
            // Returning to 100% clears the error and restores the default flow.
            Assert.Equal("2.796 E3M3", flow.FlowE3M3);
        }

        [Fact]
        public void ArgonInTheGasIsCounted()
        {
            var viewModel = new FlowCalculationViewModel();
            var flow = viewModel.FlowCalculation;
            double nitrogenGravity = flow.SpecificGravity;

            // Moving nitrogen's whole fraction to argon keeps the total unchanged, so only the
            // molar mass of the gas changes.
            flow.CompARArgon = flow.CompN2Nitrogen;
            flow.CompN2Nitrogen = 0;
            viewModel.CompVariableChange.Execute(null);

            // 1.84 % argon (39.948 g/mol) in place of nitrogen (28.0135 g/mol) adds about 0.0076.
            Assert.InRange(flow.SpecificGravity - nitrogenGravity, 0.006, 0.009);
        }

        [Fact]
        public void EnteredCompressibilitiesAreUsedWhenCompositionIsOff()
        {
            var viewModel = new FlowCalculationViewModel();
            var flow = viewModel.FlowCalculation;

            flow.UseAGA8GasComp = false;
            flow.FlowCompressibility = 0.85;
            // With composition off, this command recalculates from the entered Zf and keeps the
            // last Zb and gravity.
            viewModel.CompressibilityVariableChange.Execute(null);

            // The expected call takes static pressure as the default gauge 2818.09 plus
            // atmospheric 93.08, and uses the start-up Zb 0.996 and gravity 0.782.
            var expected = new Aga3().CalculateFlow(57, 20, 20, 15, 2818.09 + 93.08, 101.325, 10.2, 9.525, 52.37,
                AgaConstants.MaterialType.StainlessSteel, AgaConstants.MaterialType.CarbonSteel, true, 0.85, 0.996, 0.782);
            // The composition message is cleared once entered compressibilities are used.
            Assert.Equal("", flow.CompressibilityMessage);
            Assert.Equal(expected.Flow, flow.Flow, 9);
        }

        [Fact]
        public void ImperialUnitsAreConvertedToMetric()
        {
            var viewModel = new FlowCalculationViewModel();
            var flow = viewModel.FlowCalculation;
            double metricFlow = flow.Flow;

            // Each value is the metric default expressed in imperial units: 0.375 in is 9.525 mm,
            // 134.6 F is 57 C, 59 F is 15 C and 68 F is 20 C. Pressures are divided by 6.894757
            // kPa per psi or 0.248843 kPa per inH2O.
            flow.OrificeDiameter = 0.375;
            flow.OrificeDiameterUnits = "in";
            flow.PipeDiameter = 52.37 / 25.4;
            flow.PipeDiameterUnits = "in";
            flow.StaticPressure = 2818.09 / 6.894757;
            flow.StaticPressureUnits = "PSI";
            flow.AtmosphericPressure = 93.08 / 6.894757;
            flow.AtmosphericPressureUnits = "PSI";
            flow.BasePressure = 101.325 / 6.894757;
            flow.BasePressureUnits = "PSI";
            flow.DifferentialPressure = 10.2 / 0.248843;
            flow.DifferentialPressureUnits = "INH2O";
            flow.Temperature = 134.6;
            flow.TemperatureUnits = "F";
            flow.BaseTemperature = 59;
            flow.BaseTemperatureUnits = "F";
            flow.OrificeReferenceTemperature = 68;
            flow.OrificeReferenceTemperatureUnits = "F";
            flow.PipeReferenceTemperature = 68;
            flow.PipeReferenceTemperatureUnits = "F";
            viewModel.AGA3VariableChange.Execute(null);

            // If any unit string were not converted, the flow would differ from the metric result
            // at nine decimals.
            Assert.Equal(metricFlow, flow.Flow, 9);
        }

        [Fact]
        public void ASavedFileOpensWithItsValuesFlowAndTotal()
        {
            // On a machine whose decimal separator is a comma.
            var culture = Thread.CurrentThread.CurrentCulture;
            // With de-DE, 70.675 formats as "70,675", so this round trip only passes if saving and
            // opening do not depend on the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string filename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
                var saved = new FlowCalculationViewModel();
                saved.FlowCalculation.DifferentialPressure = 20;
                // 70.675 makes the total 99.995%, which still calculates a flow.
                saved.FlowCalculation.CompC1Methane = 70.675;
                saved.CompVariableChange.Execute(null);
                saved.SaveConfigurationAs(filename);

                var opened = new FlowCalculationViewModel();
                var changed = new List<string>();
                // The handler is attached before opening so that it records notifications raised
                // while the file loads.
                opened.FlowCalculation.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
                Assert.True(opened.OpenConfiguration(filename));

                Assert.Equal(filename, opened.FlowCalculation.Filename);
                Assert.Equal(20, opened.FlowCalculation.DifferentialPressure);
                Assert.Equal(70.675, opened.FlowCalculation.CompC1Methane);
                Assert.Contains("CompC1Methane", changed);
                // CompTotal and FlowE3M3 are not just read back: opening recalculates them and
                // they must match the saved instance.
                Assert.Equal(saved.FlowCalculation.CompTotal, opened.FlowCalculation.CompTotal);
                Assert.Equal(saved.FlowCalculation.FlowE3M3, opened.FlowCalculation.FlowE3M3);

                // A file whose total is out of range opens as N/A, as the same edit would show.
                saved.FlowCalculation.CompC1Methane = 60;
                // The same instance is reopened, so this also shows that a later open replaces the
                // values loaded earlier.
                saved.SaveConfigurationAs(filename);
                Assert.True(opened.OpenConfiguration(filename));
                // The file is deleted before the asserts because its values are already loaded.
                File.Delete(filename);
                Assert.Equal("N/A", opened.FlowCalculation.FlowE3M3);
                Assert.Equal("Total Gas Compositions Are To Low", opened.FlowCalculation.CompError);
            }
            finally
            {
                // The culture is restored in finally so that later tests on this thread keep their
                // own culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EachCompositionNotifiesUnderItsPropertyName()
        {
            var flow = new FlowCalculationViewModel().FlowCalculation;
            var changed = new List<string>();
            flow.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Reflection picks every public double property whose name starts with "Comp", which
            // gives the 21 components but not CompTotal or CompError.
            var compositions = flow.GetType().GetProperties().Where(p => p.Name.StartsWith("Comp") && p.PropertyType == typeof(double)).ToList();
            foreach (var composition in compositions)
            {
                composition.SetValue(flow, (double)composition.GetValue(flow) + 1);
            }

            Assert.Equal(21, compositions.Count);
            // An exact sequence match means each setter raises one notification under its own name
            // and nothing else, such as the total.
            Assert.Equal(compositions.Select(p => p.Name), changed);
        }

        [Fact]
        public void RegisteringNeedsANameAndKeepsIt()
        {
            var viewModel = new FlowCalculationViewModel();

            // The command takes the name as its parameter: a non-empty name enables OK and an
            // empty one disables it.
            viewModel.RegisterCompanyNameChange.Execute("Prairie Gas");
            Assert.True(viewModel.FlowCalculation.EnableRegisterOK);
            viewModel.RegisterCompanyNameChange.Execute("");
            Assert.False(viewModel.FlowCalculation.EnableRegisterOK);

            viewModel.FlowCalculation.CompanyName = "Prairie Gas";
            Assert.Equal("Prairie Gas", viewModel.FlowCalculation.CompanyName);
            // A brand-new view model reads the same name, so the name is stored outside the
            // instance and remains after this test.
            Assert.Equal("Prairie Gas", new FlowCalculationViewModel().FlowCalculation.CompanyName);
        }

        [Fact]
        public void TheChoiceListsCarryTheirDescriptions()
        {
            var flow = new FlowCalculationViewModel().FlowCalculation;

            // The values are the enum descriptions in declaration order.
            Assert.Equal(new[] { "Upstream Static Tap", "Downstream Static Tap" }, flow.FlowDirectionList.Values);
            // MaterialList is keyed by the material value, so the default pipe material looks up
            // its own description.
            Assert.Equal("Carbon Steel", flow.MaterialList[flow.PipeMaterial]);
            Assert.Equal(3, flow.MaterialList.Count);
            // The default diameters must appear among the list keys, or the window's selectors
            // would have no matching entry.
            Assert.Contains(flow.OrificeDiameter, flow.OrificeDiameterList.Keys);
            Assert.Contains(flow.PipeDiameter, flow.PipeDiameterList.Keys);

            // Without a description the name is shown, and an undefined value as its number.
            Assert.Equal("Methane_C1", AgaConstants.GasCompositions.Methane_C1.GetDescription());
            // An undefined value, here 5, comes back as its number in text.
            Assert.Equal("5", typeof(AgaConstants.FlowDirection).GetDescriptionForEnum((AgaConstants.FlowDirection)5));
        }
    }
}
