namespace AGAFlowCalculation
{
    /// <summary>
    /// Converts the calculator's imperial inputs and results to and from mm, kPa and degrees C.
    /// </summary>
    public static class UnitConverter
    {
        public static double INCHtoMM(double inches)
        {
            return inches * 25.4;
        }

        public static double PSItoKPA(double psi)
        {
            return psi * 6.894757;
        }

        /// <summary>
        /// Inches of water at 60 degrees F.
        /// </summary>
        public static double InH2OtoKPA(double inH2O)
        {
            return inH2O * 0.248843;
        }

        public static double FARHENHEITtoCELCIUS(double fahrenheit)
        {
            return (fahrenheit - 32) * 5 / 9;
        }

        /// <summary>
        /// Thousands of cubic metres to thousands of cubic feet.
        /// </summary>
        public static double E3M3toMCF(double e3m3)
        {
            return e3m3 * 35.314667;
        }
    }
}
