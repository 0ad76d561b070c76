namespace AGAFlowCalculation
{
    /// <summary>
    /// Flow in thousands of cubic metres per day at base conditions, with the compressibilities
    /// and real-gas specific gravity it was calculated from.
    /// </summary>
    public class AGA3Result
    {
        public double Flow { get; set; }
        public double SpecificGravity { get; set; }
        public double BaseCompressibility_Zb { get; set; }
        public double FlowingCompressibility_Zf { get; set; }
    }
}
