/*
 * Computes the compressibility factor Z and the molar mass of a gas mixture from its 21 mole
 * fractions. Compressibility first builds a Mixture, which folds the composition into the size,
 * the second virial coefficients and the C* coefficients once. It then runs Newton iterations on
 * the density, calling Mixture.Compressibility at each trial density until the equation's pressure
 * matches the one given. The pair tables are expanded once, when Mixture is first used, into
 * symmetric 21 by 21 matrices shared by every mixture.
 */
namespace AGAFlowCalculation
{
    using System;

    /// <summary>
    /// Compressibility and molar mass by the AGA Report No. 8 Detail characterization method.
    /// Component indexes are the values of AgaConstants.GasCompositions; temperatures are in K,
    /// pressures in kPa and densities in mol/l.
    /// </summary>
    internal static class Aga8Detail
    {
        /// <summary>
        /// Universal gas constant in J/(mol K). With pressures in kPa, P/(R T) comes out in mol/l,
        /// the density unit used throughout.
        /// </summary>
        public const double GasConstant = 8.31451;

        /// <summary>
        /// Per component: molar mass, energy E, size K, orientation G, quadrupole Q, high
        /// temperature F, dipole S and association W.
        /// </summary>
        private static readonly double[,] Components =
        {
            { 16.043, 151.3183, 0.4619255, 0, 0, 0, 0, 0 },                   // methane
            { 28.0135, 99.73778, 0.4479153, 0.027815, 0, 0, 0, 0 },           // nitrogen
            { 44.01, 241.9606, 0.4557489, 0.189065, 0.69, 0, 0, 0 },          // carbon dioxide
            { 30.07, 244.1667, 0.5279209, 0.0793, 0, 0, 0, 0 },               // ethane
            { 44.097, 298.1183, 0.583749, 0.141239, 0, 0, 0, 0 },             // propane
            { 58.123, 324.0689, 0.6406937, 0.256692, 0, 0, 0, 0 },            // isobutane
            { 58.123, 337.6389, 0.6341423, 0.281835, 0, 0, 0, 0 },            // n-butane
            { 72.15, 365.5999, 0.6738577, 0.332267, 0, 0, 0, 0 },             // isopentane
            { 72.15, 370.6823, 0.6798307, 0.366911, 0, 0, 0, 0 },             // n-pentane
            { 86.177, 402.636293, 0.7175118, 0.289731, 0, 0, 0, 0 },          // n-hexane
            { 100.204, 427.72263, 0.7525189, 0.337542, 0, 0, 0, 0 },          // n-heptane
            { 114.231, 450.325022, 0.784955, 0.383381, 0, 0, 0, 0 },          // n-octane
            { 128.258, 470.840891, 0.8152731, 0.427354, 0, 0, 0, 0 },         // n-nonane
            { 142.285, 489.558373, 0.8437826, 0.469659, 0, 0, 0, 0 },         // n-decane
            { 2.0159, 26.95794, 0.3514916, 0.034369, 0, 1, 0, 0 },            // hydrogen
            { 31.9988, 122.7667, 0.4186954, 0.021, 0, 0, 0, 0 },              // oxygen
            { 28.01, 105.5348, 0.4533894, 0.038953, 0, 0, 0, 0 },             // carbon monoxide
            { 18.0153, 514.0156, 0.3825868, 0.3325, 1.06775, 0, 1.5822, 1 },  // water
            { 34.082, 296.355, 0.4618263, 0.0885, 0.633276, 0, 0.39, 0 },     // hydrogen sulfide
            { 4.0026, 2.610111, 0.3589888, 0, 0, 0, 0, 0 },                   // helium
            { 39.948, 119.6299, 0.4216551, 0, 0, 0, 0, 0 }                    // argon
        };

        /// <summary>
        /// Per equation term n = 1 to 58: a, b, k, u and the flags g, q, f, s and w. The c of the
        /// report is 1 wherever k is not zero.
        /// </summary>
        private static readonly double[,] Terms =
        {
            { 0.1538326, 1, 0, 0, 0, 0, 0, 0, 0 },
            { 1.341953, 1, 0, 0.5, 0, 0, 0, 0, 0 },
            { -2.998583, 1, 0, 1, 0, 0, 0, 0, 0 },
            { -0.04831228, 1, 0, 3.5, 0, 0, 0, 0, 0 },
            { 0.3757965, 1, 0, -0.5, 1, 0, 0, 0, 0 },
            { -1.589575, 1, 0, 4.5, 1, 0, 0, 0, 0 },
            { -0.05358847, 1, 0, 0.5, 0, 1, 0, 0, 0 },
            { 0.88659463, 1, 0, 7.5, 0, 0, 0, 1, 0 },
            { -0.71023704, 1, 0, 9.5, 0, 0, 0, 1, 0 },
            { -1.471722, 1, 0, 6, 0, 0, 0, 0, 1 },
            { 1.32185035, 1, 0, 12, 0, 0, 0, 0, 1 },
            { -0.78665925, 1, 0, 12.5, 0, 0, 0, 0, 1 },
            { 0.00000000229129, 1, 3, -6, 0, 0, 1, 0, 0 },
            { 0.1576724, 1, 2, 2, 0, 0, 0, 0, 0 },
            { -0.4363864, 1, 2, 3, 0, 0, 0, 0, 0 },
            { -0.04408159, 1, 2, 2, 0, 1, 0, 0, 0 },
            { -0.003433888, 1, 4, 2, 0, 0, 0, 0, 0 },
            { 0.03205905, 1, 4, 11, 0, 0, 0, 0, 0 },
            { 0.02487355, 2, 0, -0.5, 0, 0, 0, 0, 0 },
            { 0.07332279, 2, 0, 0.5, 0, 0, 0, 0, 0 },
            { -0.001600573, 2, 2, 0, 0, 0, 0, 0, 0 },
            { 0.6424706, 2, 2, 4, 0, 0, 0, 0, 0 },
            { -0.4162601, 2, 2, 6, 0, 0, 0, 0, 0 },
            { -0.06689957, 2, 4, 21, 0, 0, 0, 0, 0 },
            { 0.2791795, 2, 4, 23, 1, 0, 0, 0, 0 },
            { -0.6966051, 2, 4, 22, 0, 1, 0, 0, 0 },
            { -0.002860589, 2, 4, -1, 0, 0, 1, 0, 0 },
            { -0.008098836, 3, 0, -0.5, 0, 1, 0, 0, 0 },
            { 3.150547, 3, 1, 7, 1, 0, 0, 0, 0 },
            { 0.007224479, 3, 1, -1, 0, 0, 1, 0, 0 },
            { -0.7057529, 3, 2, 6, 0, 0, 0, 0, 0 },
            { 0.5349792, 3, 2, 4, 1, 0, 0, 0, 0 },
            { -0.07931491, 3, 3, 1, 1, 0, 0, 0, 0 },
            { -1.418465, 3, 3, 9, 1, 0, 0, 0, 0 },
            { -5.99905E-17, 3, 4, -13, 0, 0, 1, 0, 0 },
            { 0.1058402, 3, 4, 21, 0, 0, 0, 0, 0 },
            { 0.03431729, 3, 4, 8, 0, 1, 0, 0, 0 },
            { -0.007022847, 4, 0, -0.5, 0, 0, 0, 0, 0 },
            { 0.02495587, 4, 0, 0, 0, 0, 0, 0, 0 },
            { 0.04296818, 4, 2, 2, 0, 0, 0, 0, 0 },
            { 0.7465453, 4, 2, 7, 0, 0, 0, 0, 0 },
            { -0.2919613, 4, 2, 9, 0, 1, 0, 0, 0 },
            { 7.294616, 4, 4, 22, 0, 0, 0, 0, 0 },
            { -9.936757, 4, 4, 23, 0, 0, 0, 0, 0 },
            { -0.005399808, 5, 0, 1, 0, 0, 0, 0, 0 },
            { -0.2432567, 5, 2, 9, 0, 0, 0, 0, 0 },
            { 0.04987016, 5, 2, 3, 0, 1, 0, 0, 0 },
            { 0.003733797, 5, 4, 8, 0, 0, 0, 0, 0 },
            { 1.874951, 5, 4, 23, 0, 1, 0, 0, 0 },
            { 0.002168144, 6, 0, 1.5, 0, 0, 0, 0, 0 },
            { -0.6587164, 6, 2, 5, 1, 0, 0, 0, 0 },
            { 0.000205518, 7, 0, -0.5, 0, 1, 0, 0, 0 },
            { 0.009776195, 7, 2, 4, 0, 0, 0, 0, 0 },
            { -0.02048708, 8, 1, 7, 1, 0, 0, 0, 0 },
            { 0.01557322, 8, 2, 3, 0, 0, 0, 0, 0 },
            { 0.006862415, 8, 2, 0, 1, 0, 0, 0, 0 },
            { -0.001226752, 9, 2, 1, 0, 0, 0, 0, 0 },
            { 0.002850908, 9, 2, 0, 0, 1, 0, 0, 0 }

        };

        /// <summary>
        /// Binary interaction parameters that differ from 1, as (i, j, value) with i below j.
        /// </summary>
        private static readonly double[,] EnergyPairs =
        {
            { 0, 1, 0.97164 }, { 0, 2, 0.960644 }, { 0, 4, 0.994635 }, { 0, 5, 1.01953 }, { 0, 6, 0.989844 },
            { 0, 7, 1.00235 }, { 0, 8, 0.999268 }, { 0, 9, 1.107274 }, { 0, 10, 0.88088 }, { 0, 11, 0.880973 },
            { 0, 12, 0.881067 }, { 0, 13, 0.881161 }, { 0, 14, 1.17052 }, { 0, 16, 0.990126 },
            { 0, 17, 0.708218 }, { 0, 18, 0.931484 }, { 1, 2, 1.02274 }, { 1, 3, 0.97012 }, { 1, 4, 0.945939 },
            { 1, 5, 0.946914 }, { 1, 6, 0.973384 }, { 1, 7, 0.95934 }, { 1, 8, 0.94552 }, { 1, 14, 1.08632 },
            { 1, 15, 1.021 }, { 1, 16, 1.00571 }, { 1, 17, 0.746954 }, { 1, 18, 0.902271 }, { 2, 3, 0.925053 },
            { 2, 4, 0.960237 }, { 2, 5, 0.906849 }, { 2, 6, 0.897362 }, { 2, 7, 0.726255 }, { 2, 8, 0.859764 },
            { 2, 9, 0.855134 }, { 2, 10, 0.831229 }, { 2, 11, 0.80831 }, { 2, 12, 0.786323 },
            { 2, 13, 0.765171 }, { 2, 14, 1.28179 }, { 2, 16, 1.5 }, { 2, 17, 0.849408 }, { 2, 18, 0.955052 },
            { 3, 4, 1.02256 }, { 3, 6, 1.01306 }, { 3, 8, 1.00532 }, { 3, 14, 1.16446 }, { 3, 17, 0.693168 },
            { 3, 18, 0.946871 }, { 4, 6, 1.0049 }, { 4, 14, 1.034787 }, { 5, 14, 1.3 }, { 6, 14, 1.3 },
            { 9, 18, 1.008692 }, { 10, 18, 1.010126 }, { 11, 18, 1.011501 }, { 12, 18, 1.012821 },
            { 13, 18, 1.014089 }, { 14, 16, 1.1 }
        };

        /// <summary>
        /// Binary conformal parameters U*, listed like EnergyPairs; they enter the mixture U^5 sum
        /// in the Mixture constructor.
        /// </summary>
        private static readonly double[,] ConformalPairs =
        {
            { 0, 1, 0.886106 }, { 0, 2, 0.963827 }, { 0, 4, 0.990877 }, { 0, 6, 0.992291 }, { 0, 8, 1.00367 },
            { 0, 9, 1.302576 }, { 0, 10, 1.191904 }, { 0, 11, 1.205769 }, { 0, 12, 1.219634 },
            { 0, 13, 1.233498 }, { 0, 14, 1.15639 }, { 0, 18, 0.736833 }, { 1, 2, 0.835058 },
            { 1, 3, 0.816431 }, { 1, 4, 0.915502 }, { 1, 6, 0.993556 }, { 1, 14, 0.408838 },
            { 1, 18, 0.993476 }, { 2, 3, 0.96987 }, { 2, 9, 1.066638 }, { 2, 10, 1.077634 },
            { 2, 11, 1.088178 }, { 2, 12, 1.098291 }, { 2, 13, 1.108021 }, { 2, 16, 0.9 }, { 2, 18, 1.04529 },
            { 3, 4, 1.065173 }, { 3, 5, 1.25 }, { 3, 6, 1.25 }, { 3, 7, 1.25 }, { 3, 8, 1.25 },
            { 3, 14, 1.61666 }, { 3, 18, 0.971926 }, { 9, 18, 1.028973 }, { 10, 18, 1.033754 },
            { 11, 18, 1.038338 }, { 12, 18, 1.042735 }, { 13, 18, 1.046966 }
        };

        /// <summary>
        /// Binary size parameters K*, listed like EnergyPairs; they enter the mixture K^5 sum.
        /// </summary>
        private static readonly double[,] SizePairs =
        {
            { 0, 1, 1.00363 }, { 0, 2, 0.995933 }, { 0, 4, 1.007619 }, { 0, 6, 0.997596 }, { 0, 8, 1.002529 },
            { 0, 9, 0.982962 }, { 0, 10, 0.983565 }, { 0, 11, 0.982707 }, { 0, 12, 0.981849 },
            { 0, 13, 0.980991 }, { 0, 14, 1.02326 }, { 0, 18, 1.00008 }, { 1, 2, 0.982361 }, { 1, 3, 1.00796 },
            { 1, 14, 1.03227 }, { 1, 18, 0.942596 }, { 2, 3, 1.00851 }, { 2, 9, 0.910183 },
            { 2, 10, 0.895362 }, { 2, 11, 0.881152 }, { 2, 12, 0.86752 }, { 2, 13, 0.854406 },
            { 2, 18, 1.00779 }, { 3, 4, 0.986893 }, { 3, 14, 1.02034 }, { 3, 18, 0.999969 },
            { 9, 18, 0.96813 }, { 10, 18, 0.96287 }, { 11, 18, 0.957828 }, { 12, 18, 0.952441 },
            { 13, 18, 0.948338 }
        };

        /// <summary>
        /// Binary orientation parameters G*, listed like EnergyPairs; they adjust both the mixture
        /// G and each pair's G in the virial sum.
        /// </summary>
        private static readonly double[,] OrientationPairs =
        {
            { 0, 2, 0.807653 }, { 0, 14, 1.95731 }, { 1, 2, 0.982746 }, { 2, 3, 0.370296 }, { 2, 17, 1.67309 }
        };

        /// <summary>
        /// Mole-fraction weighted sum of the component molar masses, in g/mol. For example, 0.9
        /// methane and 0.1 ethane give 0.9 * 16.043 + 0.1 * 30.07 = 17.4457.
        /// </summary>
        public static double MolarMass(double[] x)
        {
            double molarMass = 0;
            // Loops over x.Length, not 21, so a longer array would run past the Components table,
            // while a shorter one just stops early.
            for (int i = 0; i < x.Length; i++)
            {
                molarMass += x[i] * Components[i, 0];
            }
            return molarMass;
        }

        /// <summary>
        /// Solves the molar density for the pressure by Newton's method on ln(D), starting from
        /// the ideal gas, and returns the compressibility there.
        /// </summary>
        public static double Compressibility(double[] x, double temperature, double pressure)
        {
            // The constructor reads x[0] to x[20], so x must have at least 21 entries.
            var mixture = new Mixture(x);
            // Ideal-gas start, Z = 1. At 288.15 K and 101.325 kPa this is 101.325 / (8.31451 *
            // 288.15), or about 0.04229 mol/l.
            double density = pressure / (GasConstant * temperature);
            // Holds the last Z computed, which is returned even if 100 iterations pass without the
            // step falling below 1e-12.
            double z = 1;
            for (int iteration = 0; iteration < 100; iteration++)
            {
                double densityDerivative;
                // Z and D dZ/dD at the current trial density; the derivative is taken with respect
                // to ln D, not D.
                z = mixture.Compressibility(temperature, density, out densityDerivative);

                // P = D R T Z, so d(ln P)/d(ln D) = 1 + (D dZ/dD) / Z.
                double step = Math.Log(density * GasConstant * temperature * z / pressure) / (1 + densityDerivative / z);
                // Stepping in ln D keeps the density positive however large the step.
                density = density * Math.Exp(-step);
                // The test runs after the update, so the returned Z belongs to the density before
                // the final, negligible step.
                if (Math.Abs(step) < 1e-12)
                {
                    break;
                }
            }
            return z;
        }

        /// <summary>
        /// Expands a list of (i, j, value) rows into a full symmetric 21 by 21 matrix. A pair that
        /// is not listed, and every diagonal entry, stays 1.
        /// </summary>
        private static double[,] PairTable(double[,] pairs)
        {
            var table = new double[21, 21];
            for (int i = 0; i < 21; i++)
            {
                for (int j = 0; j < 21; j++)
                {
                    table[i, j] = 1;
                }
            }
            for (int p = 0; p < pairs.GetLength(0); p++)
            {
                // Indexes are stored as doubles in the list and cast back to int here. A pair
                // listed twice keeps its later value.
                table[(int)pairs[p, 0], (int)pairs[p, 1]] = pairs[p, 2];
                // Mirrored so that lookups work with i and j in either order; the Mixture loops
                // read both [i, j] and [j, i].
                table[(int)pairs[p, 1], (int)pairs[p, 0]] = pairs[p, 2];
            }
            return table;
        }

        /// <summary>
        /// The composition-dependent parts of the equation: the size K cubed, the second virial
        /// coefficients of terms 1 to 18 and the C* coefficients of terms 13 to 58, both still
        /// to be multiplied by T^-u.
        /// </summary>
        private class Mixture
        {
            /// <summary>
            /// Static, so each of the four matrices is built once and shared by every Mixture.
            /// </summary>
            private static readonly double[,] Energy = PairTable(EnergyPairs);
            private static readonly double[,] Conformal = PairTable(ConformalPairs);
            private static readonly double[,] Size = PairTable(SizePairs);
            private static readonly double[,] Orientation = PairTable(OrientationPairs);

            /// <summary>
            /// K^3, which turns the molar density into the reduced density D_r = K^3 D.
            /// </summary>
            private readonly double sizeCubed;
            /// <summary>
            /// B_n coefficients for terms 1 to 18 (indexes 0 to 17), each summed over every ordered
            /// pair of components.
            /// </summary>
            private readonly double[] virial = new double[58];
            /// <summary>
            /// C*_n for terms 13 to 58 (indexes 12 to 57); entries 0 to 11 stay zero and are never
            /// read.
            /// </summary>
            private readonly double[] coefficients = new double[58];

            public Mixture(double[] x)
            {
                // Running sums of x_i K_i^2.5, x_i E_i^2.5, x_i G_i, x_i Q_i and x_i^2 F_i.
                // Orientation also gets the pair corrections added later.
                double size = 0, energy = 0, orientation = 0, quadrupole = 0, highTemperature = 0;
                // Pair corrections to K^5 and U^5, counted once per unordered pair and doubled, so
                // only j > i is visited.
                double sizePairs = 0, energyPairs = 0;
                for (int i = 0; i < 21; i++)
                {
                    size += x[i] * Math.Pow(Components[i, 2], 2.5);
                    energy += x[i] * Math.Pow(Components[i, 1], 2.5);
                    orientation += x[i] * Components[i, 3];
                    quadrupole += x[i] * Components[i, 4];
                    // F uses x_i squared, so a mixture with 0.5 hydrogen has F = 0.25. No other
                    // component in the table has a nonzero F.
                    highTemperature += x[i] * x[i] * Components[i, 5];
                    for (int j = 0; j < 21; j++)
                    {
                        double xij = x[i] * x[j];
                        // Only pairs with j above i add to the pair sums. The virial loop below
                        // still takes both orders and i equal to j, so each cross pair appears
                        // twice there.
                        if (j > i)
                        {
                            // Adds 2 x_i x_j (K*_ij^5 - 1)(K_i K_j)^2.5, which is zero for any
                            // pair whose table entry is 1.
                            sizePairs += 2 * xij * (Math.Pow(Size[i, j], 5) - 1) * Math.Pow(Components[i, 2] * Components[j, 2], 2.5);
                            energyPairs += 2 * xij * (Math.Pow(Conformal[i, j], 5) - 1) * Math.Pow(Components[i, 1] * Components[j, 1], 2.5);
                            // The G correction is (G*_ij - 1)(G_i + G_j), added once per unordered
                            // pair with no factor of 2.
                            orientation += xij * (Orientation[i, j] - 1) * (Components[i, 3] + Components[j, 3]);
                        }
                        // Pairs with a zero mole fraction are skipped, because they contribute
                        // nothing to B_n.
                        for (int n = 0; n < 18 && xij > 0; n++)
                        {
                            // B_n term: a_n x_i x_j E_ij^u_n K_ij^3 times the flagged G_ij, Q, F,
                            // S and W factors. E_ij is E*_ij times sqrt(E_i E_j), and K_ij^3 is
                            // (K_i K_j)^1.5. The temperature factor T^-u_n is left for
                            // Compressibility.
                            this.virial[n] += xij * Terms[n, 0]
                                * Math.Pow(Energy[i, j] * Math.Sqrt(Components[i, 1] * Components[j, 1]), Terms[n, 3])
                                * Math.Pow(Components[i, 2] * Components[j, 2], 1.5)
                                * Flagged(Terms[n, 4], Orientation[i, j] * (Components[i, 3] + Components[j, 3]) / 2)
                                * Flagged(Terms[n, 5], Components[i, 4] * Components[j, 4])
                                * Flagged(Terms[n, 6], Math.Sqrt(Components[i, 5] * Components[j, 5]))
                                * Flagged(Terms[n, 7], Components[i, 6] * Components[j, 6])
                                * Flagged(Terms[n, 8], Components[i, 7] * Components[j, 7]);
                        }
                    }
                }
                // size squared plus sizePairs is K^5, so raising it to 0.6 gives K^3.
                this.sizeCubed = Math.Pow(size * size + sizePairs, 0.6);
                // The same sum for energy gives U^5, and the fifth root gives the mixture
                // conformal parameter U.
                double conformal = Math.Pow(energy * energy + energyPairs, 0.2);
                for (int n = 12; n < 58; n++)
                {
                    // C*_n = a_n U^u_n times G, Q^2 and F where the term's flags are set. The S
                    // and W flags are not used for these terms.
                    this.coefficients[n] = Terms[n, 0] * Math.Pow(conformal, Terms[n, 3])
                        * Flagged(Terms[n, 4], orientation)
                        * Flagged(Terms[n, 5], quadrupole * quadrupole)
                        * Flagged(Terms[n, 6], highTemperature);
                }
            }

            /// <summary>
            /// Z at temperature T and molar density D, with D dZ/dD for the density solution.
            /// </summary>
            public double Compressibility(double temperature, double density, out double densityDerivative)
            {
                // D_r = K^3 D, which is dimensionless since K^3 is in l/mol.
                double reducedDensity = this.sizeCubed * density;
                double z = 1;
                densityDerivative = 0;
                for (int n = 0; n < 58; n++)
                {
                    // T^-u_n, which is applied to both B_n and C*_n.
                    double temperatureFactor = Math.Pow(temperature, -Terms[n, 3]);
                    if (n < 18)
                    {
                        // B D, the second-virial part, for terms 1 to 18.
                        z += this.virial[n] * temperatureFactor * density;
                        // D d(B D)/dD is B D again.
                        densityDerivative += this.virial[n] * temperatureFactor * density;
                    }
                    // Terms 13 to 58 carry the C* part. Terms 13 to 18 have both a B and a C*
                    // contribution.
                    if (n >= 12)
                    {
                        double c = this.coefficients[n] * temperatureFactor;
                        if (n < 18)
                        {
                            // Terms 13 to 18 also subtract C*_n D_r, and D d/dD of that term is
                            // the same amount.
                            z -= c * reducedDensity;
                            densityDerivative -= c * reducedDensity;
                        }
                        double b = Terms[n, 1], k = Terms[n, 2];
                        // Where k is 0, c is 0 in the report, so the exponent must be 0.
                        // Math.Pow(D_r, 0) would give 1 and multiply by exp(-1) by mistake.
                        double exponential = k == 0 ? 0 : Math.Pow(reducedDensity, k);
                        double term = c * Math.Pow(reducedDensity, b) * Math.Exp(-exponential);
                        // Adds C*_n D_r^b (b - c k D_r^k) exp(-c D_r^k) with c = 1 where k is
                        // nonzero. With k = 0 this reduces to b C*_n D_r^b.
                        z += term * (b - k * exponential);
                        // The ln D derivative of the same term: the term times ((b - k D_r^k)^2 -
                        // k^2 D_r^k).
                        densityDerivative += term * (Math.Pow(b - k * exponential, 2) - k * k * exponential);
                    }
                }
                return z;
            }

            /// <summary>
            /// The report's (value + 1 - flag)^flag: the value where the flag is 1, else 1.
            /// </summary>
            private static double Flagged(double flag, double value)
            {
                // Flags are exactly 0 or 1 in Terms, so any other value counts as 0 here and
                // returns 1.
                return flag == 1 ? value : 1;
            }
        }
    }
}
