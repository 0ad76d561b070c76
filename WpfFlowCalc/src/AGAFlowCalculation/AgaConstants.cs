namespace AGAFlowCalculation
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Choice lists and enumerations shared by the calculator and its view. Diameters are keyed
    /// in mm; the values are the display text.
    /// </summary>
    public static class AgaConstants
    {
        public static readonly Dictionary<double, string> OrificeDiameter = new Dictionary<double, string>()
        {
            { 3.175, "3.175 mm (1/8 in)" },
            { 6.35, "6.350 mm (1/4 in)" },
            { 9.525, "9.525 mm (3/8 in)" },
            { 12.7, "12.700 mm (1/2 in)" },
            { 15.875, "15.875 mm (5/8 in)" },
            { 19.05, "19.050 mm (3/4 in)" },
            { 25.4, "25.400 mm (1 in)" },
            { 31.75, "31.750 mm (1 1/4 in)" },
            { 38.1, "38.100 mm (1 1/2 in)" },
            { 50.8, "50.800 mm (2 in)" },
            { 76.2, "76.200 mm (3 in)" },
            { 101.6, "101.600 mm (4 in)" }
        };

        public static readonly Dictionary<double, string> PipeDiameter = new Dictionary<double, string>()
        {
            { 52.37, "52.37 mm (2 in meter tube)" },
            { 77.93, "77.93 mm (3 in schedule 40)" },
            { 102.26, "102.26 mm (4 in schedule 40)" },
            { 154.05, "154.05 mm (6 in schedule 40)" },
            { 202.72, "202.72 mm (8 in schedule 40)" },
            { 254.51, "254.51 mm (10 in schedule 40)" },
            { 303.23, "303.23 mm (12 in standard)" }
        };

        /// <summary>
        /// Where the static pressure is taken.
        /// </summary>
        public enum FlowDirection
        {
            [Description("Upstream Static Tap")]
            Upstream = 0,
            [Description("Downstream Static Tap")]
            Downstream = 1
        }

        public enum MaterialType
        {
            [Description("Stainless Steel (304/316)")]
            StainlessSteel = 0,
            [Description("Carbon Steel")]
            CarbonSteel = 1,
            [Description("Monel 400")]
            Monel = 2
        }

        /// <summary>
        /// The 21 AGA Report No. 8 components, numbered in the report's order so that a member's
        /// value indexes the Detail method's parameter tables.
        /// </summary>
        public enum GasCompositions
        {
            Methane_C1, Nitrogen_N2, CarbonDioxide_CO2, Ethane_C2, Propane_C3, iButane_iC4, nButane_nC4,
            iPentane_iC5, nPentane_nC5, nHexane_C6, nHeptane_C7, nOctane_C8, nNonane_C9, nDecane_C10,
            Hydrogen_H2, Oxygen_O2, CarbonMonoxide_CO, Water_H2O, HydrogenSulfide_H2S, Helium_He, Argon_Ar
        }

        /// <summary>
        /// AGA Report No. 3 linear expansion coefficients, per degree C.
        /// </summary>
        internal static readonly Dictionary<MaterialType, double> ExpansionCoefficient = new Dictionary<MaterialType, double>()
        {
            { MaterialType.StainlessSteel, 0.0000167 },
            { MaterialType.CarbonSteel, 0.0000112 },
            { MaterialType.Monel, 0.0000143 }
        };
    }
}
