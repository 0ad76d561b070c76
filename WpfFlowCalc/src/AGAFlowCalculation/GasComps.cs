namespace AGAFlowCalculation
{
    /// <summary>
    /// A gas composition as mole fractions. A component never added is zero.
    /// </summary>
    public class GasComps
    {
        private readonly double[] moleFractions = new double[21];

        public void Add(double moleFraction, AgaConstants.GasCompositions component)
        {
            this.moleFractions[(int)component] += moleFraction;
        }

        internal double[] MoleFractions
        {
            get { return this.moleFractions; }
        }
    }
}
