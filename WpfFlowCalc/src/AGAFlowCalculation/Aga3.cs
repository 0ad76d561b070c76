namespace AGAFlowCalculation
{
    using System;

    /// <summary>
    /// Orifice meter flow by AGA Report No. 3 (Part 1, 2012) for flange-tapped orifices.
    /// Temperatures are in degrees C, pressures in kPa absolute and diameters in mm; the flow is
    /// in thousands of cubic metres per day at base conditions.
    /// </summary>
    public class Aga3
    {
        private const double AirMolarMass = 28.9625;
        private const double AirBaseCompressibility = 0.99959;
        private const double Viscosity = 0.000010268;   // 0.010268 cP in Pa s
        private const double IsentropicExponent = 1.3;

        /// <summary>
        /// Zf and Zb come from the AGA 8 Detail method, Zf at the flowing temperature and static
        /// pressure and Zb at base conditions. The real-gas specific gravity is the gas's molar
        /// mass over Zb against that of air at base conditions.
        /// </summary>
        public AGA3Result CalculateFlow(double flowingTemperature, double pipeReferenceTemperature, double orificeReferenceTemperature,
            double baseTemperature, double staticPressure, double basePressure, double differentialPressure,
            double orificeDiameter, double pipeDiameter, AgaConstants.MaterialType orificeMaterial,
            AgaConstants.MaterialType pipeMaterial, bool isUpstream, GasComps gasComps)
        {
            double[] x = gasComps.MoleFractions;
            double flowingCompressibility = Aga8Detail.Compressibility(x, flowingTemperature + 273.15, staticPressure);
            double baseCompressibility = Aga8Detail.Compressibility(x, baseTemperature + 273.15, basePressure);
            double specificGravity = Aga8Detail.MolarMass(x) / baseCompressibility / (AirMolarMass / AirBaseCompressibility);

            return CalculateFlow(flowingTemperature, pipeReferenceTemperature, orificeReferenceTemperature, baseTemperature,
                staticPressure, basePressure, differentialPressure, orificeDiameter, pipeDiameter, orificeMaterial,
                pipeMaterial, isUpstream, flowingCompressibility, baseCompressibility, specificGravity);
        }

        /// <summary>
        /// Flow from entered compressibilities and real-gas specific gravity.
        /// </summary>
        public AGA3Result CalculateFlow(double flowingTemperature, double pipeReferenceTemperature, double orificeReferenceTemperature,
            double baseTemperature, double staticPressure, double basePressure, double differentialPressure,
            double orificeDiameter, double pipeDiameter, AgaConstants.MaterialType orificeMaterial,
            AgaConstants.MaterialType pipeMaterial, bool isUpstream, double flowingCompressibility,
            double baseCompressibility, double specificGravity)
        {
            // Bores at flowing temperature, in m.
            double bore = orificeDiameter / 1000 * (1 + AgaConstants.ExpansionCoefficient[orificeMaterial] * (flowingTemperature - orificeReferenceTemperature));
            double pipe = pipeDiameter / 1000 * (1 + AgaConstants.ExpansionCoefficient[pipeMaterial] * (flowingTemperature - pipeReferenceTemperature));
            double beta = bore / pipe;
            double beta4 = Math.Pow(beta, 4);
            double velocityOfApproach = 1 / Math.Sqrt(1 - beta4);

            // With a downstream tap the upstream pressure is static plus differential. Y2 sqrt(rho2)
            // equals Y1 sqrt(rho1) when Zf is the same at both taps, so the upstream expansion
            // factor and density serve both.
            double upstreamPressure = isUpstream ? staticPressure : staticPressure + differentialPressure;
            double expansion = 1 - (0.41 + 0.35 * beta4) * (differentialPressure / upstreamPressure) / IsentropicExponent;

            // Densities in kg/m3 from the molar mass in g/mol and pressures in kPa.
            double molarMass = specificGravity * AirMolarMass * baseCompressibility / AirBaseCompressibility;
            double flowingDensity = upstreamPressure * molarMass / (flowingCompressibility * Aga8Detail.GasConstant * (flowingTemperature + 273.15));
            double baseDensity = basePressure * molarMass / (baseCompressibility * Aga8Detail.GasConstant * (baseTemperature + 273.15));

            // Mass flow in kg/s for a discharge coefficient of 1; the coefficient depends on the
            // pipe Reynolds number, so the two are solved together.
            double massFlowPerCoefficient = Math.PI / 4 * velocityOfApproach * expansion * bore * bore * Math.Sqrt(2 * flowingDensity * differentialPressure * 1000);
            double coefficient = DischargeCoefficient(beta, pipe, double.PositiveInfinity);
            for (int iteration = 0; iteration < 100; iteration++)
            {
                double reynolds = 4 * coefficient * massFlowPerCoefficient / (Math.PI * Viscosity * pipe);
                double previous = coefficient;
                coefficient = DischargeCoefficient(beta, pipe, reynolds);
                if (Math.Abs(coefficient - previous) < 1e-12)
                {
                    break;
                }
            }

            return new AGA3Result()
            {
                Flow = coefficient * massFlowPerCoefficient / baseDensity * 86400 / 1000,
                SpecificGravity = specificGravity,
                BaseCompressibility_Zb = baseCompressibility,
                FlowingCompressibility_Zf = flowingCompressibility
            };
        }

        /// <summary>
        /// The Reader-Harris/Gallagher equation for flange taps, the pipe diameter in m.
        /// </summary>
        private static double DischargeCoefficient(double beta, double pipe, double reynolds)
        {
            double tapSpacing = 0.0254 / pipe;
            double m1 = Math.Max(2.8 - pipe / 0.0254, 0);
            double m2 = 2 * tapSpacing / (1 - beta);
            double a = Math.Pow(19000 * beta / reynolds, 0.8);
            double beta4 = Math.Pow(beta, 4);

            double cornerTaps = 0.5961 + 0.0291 * beta * beta - 0.2290 * Math.Pow(beta, 8) + 0.003 * (1 - beta) * m1;
            double upstream = (0.0433 + 0.0712 * Math.Exp(-8.5 * tapSpacing) - 0.1145 * Math.Exp(-6.0 * tapSpacing)) * (1 - 0.23 * a) * beta4 / (1 - beta4);
            double downstream = -0.0116 * (m2 - 0.52 * Math.Pow(m2, 1.3)) * Math.Pow(beta, 1.1) * (1 - 0.14 * a);
            return cornerTaps + upstream + downstream
                + 0.000511 * Math.Pow(1000000 * beta / reynolds, 0.7)
                + (0.0210 + 0.0049 * a) * beta4 * Math.Pow(1000000 / reynolds, 0.35);
        }
    }
}
