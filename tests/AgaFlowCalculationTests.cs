/*
 * Checks the AGA flow library in three ways. It checks the AGA8 Detail compressibility of a
 * 21-component gas against a fixed value to nine decimals. It checks that a flow computed from a
 * gas composition equals the flow computed from the Zf, Zb and specific gravity that this
 * composition produced. It checks that a downstream static tap uses static plus differential as
 * its upstream pressure. The two helpers send identical measurement inputs to CalculateFlow
 * through different overloads, so any difference in flow comes only from how the gas properties
 * are obtained.
 */
using AGAFlowCalculation;
using Xunit;

namespace Tests
{
    public class AgaFlowCalculationTests
    {
        private static AGA3Result EnteredFlow(bool isUpstream, double staticPressure, AGA3Result gas)
        {
            return new Aga3().CalculateFlow(57, 20, 20, 15, staticPressure, 101.325, 10.2, 9.525, 52.37,
                AgaConstants.MaterialType.StainlessSteel, AgaConstants.MaterialType.CarbonSteel, isUpstream,
                gas.FlowingCompressibility_Zf, gas.BaseCompressibility_Zb, gas.SpecificGravity);
        }

        private static AGA3Result CompositionFlow()
        {
            var gas = new GasComps();
            // The four mole fractions sum to exactly 1.0.
            gas.Add(0.9, AgaConstants.GasCompositions.Methane_C1);
            gas.Add(0.05, AgaConstants.GasCompositions.Ethane_C2);
            gas.Add(0.03, AgaConstants.GasCompositions.CarbonDioxide_CO2);
            gas.Add(0.02, AgaConstants.GasCompositions.Nitrogen_N2);
            return new Aga3().CalculateFlow(57, 20, 20, 15, 2911.17, 101.325, 10.2, 9.525, 52.37,
                AgaConstants.MaterialType.StainlessSteel, AgaConstants.MaterialType.CarbonSteel, true, gas);
        }

        [Fact]
        public void DetailCompressibilityMatchesThePublishedCheckValue()
        {
            // The AGA Report No. 8 21-component test gas at 400 K and 50 000 kPa.
            double[] x = { 0.77824, 0.02, 0.06, 0.08, 0.03, 0.0015, 0.003, 0.0005, 0.00165, 0.00215, 0.00088,
                0.00024, 0.00015, 0.00009, 0.004, 0.005, 0.002, 0.0001, 0.0025, 0.007, 0.001 };

            Assert.Equal(1.173801364147326, Aga8Detail.Compressibility(x, 400, 50000), 9);
        }

        [Fact]
        public void EnteredCompressibilitiesFromTheCompositionGiveTheSameFlow()
        {
            var composition = CompositionFlow();

            Assert.InRange(composition.Flow, 2, 4);
            // Matching to nine decimals shows that the composition overload only derives Zf, Zb
            // and gravity before the same flow calculation.
            Assert.Equal(composition.Flow, EnteredFlow(true, 2911.17, composition).Flow, 9);
        }

        [Fact]
        public void ADownstreamTapTakesStaticPlusDifferentialAsTheUpstreamPressure()
        {
            var gas = CompositionFlow();

            // The downstream call at 2911.17 must equal the upstream call at 2911.17 + 10.2 to
            // twelve decimals, where 10.2 is the differential that every call passes.
            Assert.Equal(EnteredFlow(true, 2911.17 + 10.2, gas).Flow, EnteredFlow(false, 2911.17, gas).Flow, 12);
            Assert.True(EnteredFlow(false, 2911.17, gas).Flow > EnteredFlow(true, 2911.17, gas).Flow);
        }
    }
}
