/*
 * Keeps one FlowCalculation model, seeded with sample inputs, and computes orifice gas flow by
 * converting its inputs to mm, kPa and °C for Aga3.CalculateFlow. View commands route into
 * ReCalculate, some after CalculateGasCompositions refreshes TotalCompositions, which ReCalculate
 * reads but never computes. In composition mode flow is calculated only for a total strictly
 * between 99.99 and 100.01, and the computed gravity and compressibilities are written back.
 * Settings round-trip through XML built by TransformClassToXML and read by TransformXMLToClass,
 * with the last path kept in application settings.
 */
using AGAFlowCalculation;
using GalaSoft.MvvmLight.Command;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using WpfFlowCalc.Models;
using WpfFlowCalc.Properties;

namespace WpfFlowCalc.ViewModels
{
    class FlowCalculationViewModel
    {
        /// <summary>
        /// The single model instance that the view binds to through the FlowCalculation property.
        /// Every method reads and writes it in place, and it is assigned only in the constructor.
        /// </summary>
        FlowCalculation flowCalculation = null;

        public FlowCalculationViewModel()
        {
            // The sample components add up to exactly 100 (70.68 + 14.14 + 6.74 + 0.26 + 0.22 +
            // 2.6 + 0.81 + 0.38 + 1.84 + 1.9 + 0.43), so the first ReCalculate lands inside the
            // 99.99 to 100.01 window and produces a flow.
            flowCalculation = new FlowCalculation() {
                FlowDirection = 0,
                DifferentialPressure = 10.2, DifferentialPressureUnits = "KPA",  
                BasePressure = 101.325, BasePressureUnits = "KPA", 
                BaseTemperature = 15, BaseTemperatureUnits = "C", 
                PipeReferenceTemperature = 20, PipeReferenceTemperatureUnits = "C", 
                OrificeReferenceTemperature = 20, OrificeReferenceTemperatureUnits = "C", 
                Temperature = 57, TemperatureUnits = "C", 
                StaticPressure = 2818.09, StaticPressureUnits = "KPA",
                CompARArgon = 0, CompC10NDecane = 0, CompC1Methane = 70.68, CompC2Ethane = 14.14, CompC3Propane = 6.74, CompC6NHexane = 0.26, CompC7NHeptane = 0.22, CompC8NOctane = 0, CompC9NNonane = 0,
                CompCO2CarbonDioxide = 0, CompCOCarbonMonoxide = 0, CompH2Hydrogen = 0, CompH2OWater = 0, CompH2SHydrogenSulfide = 2.6, CompHEHelium = 0, CompIC4IButane = 0.81, CompIC5IPentane = 0.38,
                CompN2Nitrogen = 1.84, CompNC4NButane = 1.9, CompNC5NPentane = 0.43, CompO2Oxygen = 0,
                AtmosphericPressure = 93.08, AtmosphericPressureUnits = "KPA",
                OrificeDiameter = 9.525, OrificeMaterial = 0, OrificeDiameterUnits = "mm",
                PipeDiameter = 52.37, PipeMaterial = 1, PipeDiameterUnits = "mm"
            };

            // Must run before ReCalculate, because ReCalculate tests TotalCompositions and this is
            // the only code that sets it from the component values.
            CalculateGasCompositions();
            flowCalculation.UseAGA8GasComp = true;

            // The handler is empty, so edits to the model do not recalculate anything by
            // themselves; results change only through the commands below and the explicit calls in
            // this class.
            this.FlowCalculation.PropertyChanged += FlowCalculation_PropertyChanged;
            // With the sample inputs in composition mode, this computes the flow text and
            // overwrites SpecificGravity and both compressibilities with rounded computed values.
            ReCalculate();
            // Each handler receives the command's string parameter as object, and only
            // CompanyNameChange uses it. Their null return values are discarded by the lambdas.
            this.AGA3VariableChange = new RelayCommand<string>((id) => ForceCalculation(id));

            this.CompVariableChange = new RelayCommand<string>((id) => ForceGasCompCalculation(id));

            this.CompressibilityVariableChange = new RelayCommand<string>((id) => CompressibilityChange(id));
            this.RegisterCompanyNameChange = new RelayCommand<string>((id) => CompanyNameChange(id));

        }

        /// <summary>
        /// Used for inputs other than component percentages, so it recalculates without re-summing
        /// the composition total.
        /// </summary>
        private object ForceCalculation(object data)
        {
            ReCalculate();
            return null;
        }

        /// <summary>
        /// Re-sums first so that ReCalculate checks the edited percentages against the 100% window
        /// rather than the previous total.
        /// </summary>
        private object ForceGasCompCalculation(object data)
        {
            CalculateGasCompositions();
            ReCalculate();
            return null;
        }

        /// <summary>
        /// Entered compressibilities and gravity are inputs only when composition mode is off. In
        /// composition mode CalculateFlow overwrites them, so an edit to them needs no
        /// recalculation.
        /// </summary>
        private object CompressibilityChange(object data)
        {
            if (flowCalculation.UseAGA8GasComp == false)
            {
                ReCalculate();
            }
            return null;
        }

        /// <summary>
        /// Convert.ToString turns a null parameter into an empty string, so EnableRegisterOK is
        /// true only for a non-empty name; a name of only spaces still counts as non-empty.
        /// </summary>
        private object CompanyNameChange(object data)
        {
            if(System.Convert.ToString(data) != "")
            {
                flowCalculation.EnableRegisterOK = true;
            }
            else
            {
                flowCalculation.EnableRegisterOK = false;
            }

            return null;
        }

        /// <summary>
        /// Created once in the constructor; the private setters keep bindings from replacing them.
        /// </summary>
        public RelayCommand<string> CompressibilityVariableChange { get; private set; }
        public RelayCommand<string> CompVariableChange { get; private set; }
        public RelayCommand<string> AGA3VariableChange { get; private set; }
        public RelayCommand<string> RegisterCompanyNameChange { get; private set; }

        /// <summary>
        /// Composition mode calculates only inside the 100% window and turns any exception into N/A
        /// text. Manual mode calls CalculateFlow with no try/catch, so an exception there reaches
        /// the caller and the flow text keeps its previous value.
        /// </summary>
        public void ReCalculate()
        {
            if (flowCalculation.UseAGA8GasComp == true)
            {
                flowCalculation.CompressibilityMessage = "Calculated Using Gas Compositions";

                // Both bounds are exclusive: a total of 100.005 is calculated, while exactly 99.99
                // reports too low and exactly 100.01 reports too high.
                if (flowCalculation.TotalCompositions > 99.99 && flowCalculation.TotalCompositions < 100.01)
                {
                    // An exception from CalculateFlow is caught here, and the flow shows N/A
                    // rather than the result of an earlier run.
                    try
                    {
                        // Cleared before calculating, so an error from an earlier out-of-window
                        // total disappears once the total is back in range, even if the
                        // calculation then throws.
                        flowCalculation.CompError = "";
                        CalculateFlow();
                    }
                    catch (Exception )
                    {
                        flowCalculation.FlowE3M3 = "N/A";
                        flowCalculation.FlowMCF = "N/A";
                    }

                    
                }
                else
                {
                    // Any earlier flow text is replaced, so an out-of-range mix never shows a
                    // stale result. A NaN total fails both tests below and leaves CompError as it
                    // was.
                    flowCalculation.FlowE3M3 = "N/A";
                    flowCalculation.FlowMCF = "N/A";
                    if (flowCalculation.TotalCompositions <= 99.99)
                    {
                        flowCalculation.CompError = "Total Gas Compositions Are To Low";
                    }
                    if (flowCalculation.TotalCompositions >= 100.01)
                    {
                        flowCalculation.CompError = "Total Gas Compositions Are To High";
                    }
                }
            }
            else
            {
                // The message is cleared so the view no longer shows that the compressibilities
                // came from compositions.
                flowCalculation.CompressibilityMessage = "";
                CalculateFlow();
            }
        }

        /// <summary>
        /// Subscribed in the constructor but has no body, so property changes are ignored here.
        /// </summary>
        void FlowCalculation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }


        /// <summary>
        /// Adds all 21 component percentages. The same total is stored twice: as a number for
        /// ReCalculate's window test and as display text.
        /// </summary>
        public void CalculateGasCompositions()
        {
            double totalcomp = flowCalculation.CompARArgon +
                flowCalculation.CompC10NDecane +
                flowCalculation.CompC1Methane +
                flowCalculation.CompC2Ethane +
                flowCalculation.CompC3Propane +
                flowCalculation.CompC6NHexane +
                flowCalculation.CompC7NHeptane +
                flowCalculation.CompC8NOctane +
                flowCalculation.CompC9NNonane +
                flowCalculation.CompCO2CarbonDioxide +
                flowCalculation.CompCOCarbonMonoxide +
                flowCalculation.CompH2Hydrogen +
                flowCalculation.CompH2OWater +
                flowCalculation.CompH2SHydrogenSulfide +
                flowCalculation.CompHEHelium +
                flowCalculation.CompIC4IButane +
                flowCalculation.CompIC5IPentane +
                flowCalculation.CompN2Nitrogen +
                flowCalculation.CompNC4NButane +
                flowCalculation.CompNC5NPentane +
                flowCalculation.CompO2Oxygen;

            flowCalculation.TotalCompositions = totalcomp;
            // The double is appended without rounding and formatted with the current culture, e.g.
            // 100 becomes "100%"; a binary rounding remainder of the sum can show up in this text.
            flowCalculation.CompTotal = totalcomp + "%";

        }


        /// <summary>
        /// Each input is converted only when its unit string equals the one alternative tested,
        /// exactly and case-sensitively. Any other string, such as "mm", "KPA", "C" or a
        /// differently cased spelling, passes the value through unchanged, so the value is then
        /// treated as already metric.
        /// </summary>
        public void CalculateFlow()
        {
            Aga3 aga3 = new Aga3();
            AGA3Result result;

            //convert orifice size to mm
            double orificesize = flowCalculation.OrificeDiameter;
            // Orifice and pipe diameters convert only from "in"; the samples use "mm" and pass
            // straight through.
            if(flowCalculation.OrificeDiameterUnits == "in")
            {
                orificesize = UnitConverter.INCHtoMM(orificesize);
            }

            //convert pipe size to mm
            double pipesize = flowCalculation.PipeDiameter;
            if(flowCalculation.PipeDiameterUnits == "in")
            {
                pipesize = UnitConverter.INCHtoMM(pipesize);
            }

            //convert line pressure to kpa
            double linepressure = flowCalculation.StaticPressure;
            // Pressures convert only from "PSI" (static, atmospheric, base) or "INH2O"
            // (differential); temperatures convert only from "F".
            if (flowCalculation.StaticPressureUnits == "PSI")
            {
                linepressure = UnitConverter.PSItoKPA(linepressure);
            }

            //convert Diferential pressure to kpa
            double difpressure = flowCalculation.DifferentialPressure;
            if (flowCalculation.DifferentialPressureUnits == "INH2O")
            {
                difpressure = UnitConverter.InH2OtoKPA(difpressure);
            }

            //convert temperature to celcius
            double temp = flowCalculation.Temperature;
            if (flowCalculation.TemperatureUnits == "F")
            {
                temp = UnitConverter.FARHENHEITtoCELCIUS(temp);
            }

            //convert atmospheric pressure to kpa
            double atmpres = flowCalculation.AtmosphericPressure;
            if (flowCalculation.AtmosphericPressureUnits == "PSI")
            {
                atmpres = UnitConverter.PSItoKPA(atmpres);
            }

            //convert base pressure to kpa
            double basepres = flowCalculation.BasePressure;
            if (flowCalculation.BasePressureUnits == "PSI")
            {
                basepres = UnitConverter.PSItoKPA(basepres);
            }

            //convert base temp to celcius
            double basetemp = flowCalculation.BaseTemperature;
            if (flowCalculation.BaseTemperatureUnits == "F")
            {
                basetemp = UnitConverter.FARHENHEITtoCELCIUS(basetemp);
            }

            //convert orifice reference temp to celcius
            double orificref = flowCalculation.OrificeReferenceTemperature;
            if (flowCalculation.OrificeReferenceTemperatureUnits == "F")
            {
                orificref = UnitConverter.FARHENHEITtoCELCIUS(orificref);
            }

            //convert pipe reference to celcius
            double pipereference = flowCalculation.PipeReferenceTemperature;
            if (flowCalculation.PipeReferenceTemperatureUnits == "F")
            {
                pipereference = UnitConverter.FARHENHEITtoCELCIUS(pipereference);
            }


            // Static pressure is taken as gauge and made absolute by adding atmospheric pressure
            // after both are in kPa. With the samples, 2818.09 + 93.08 gives 2911.17 kPa.
            linepressure = linepressure + atmpres;

            // Composition mode gives the calculator the mole fractions and takes gravity and
            // compressibilities from its result. Manual mode gives it the model's own gravity and
            // compressibilities instead.
            if (flowCalculation.UseAGA8GasComp == true)
            {
                GasComps gascompositions = new GasComps();
                // Percentages become fractions, e.g. methane 70.68 becomes 0.7068. Each value is
                // paired with its own constant, so the order of these calls need not match the
                // property order.
                gascompositions.Add(flowCalculation.CompARArgon / 100, AgaConstants.GasCompositions.Argon_Ar);
                gascompositions.Add(flowCalculation.CompCO2CarbonDioxide / 100, AgaConstants.GasCompositions.CarbonDioxide_CO2);
                gascompositions.Add(flowCalculation.CompCOCarbonMonoxide / 100, AgaConstants.GasCompositions.CarbonMonoxide_CO);
                gascompositions.Add(flowCalculation.CompC2Ethane / 100, AgaConstants.GasCompositions.Ethane_C2);
                gascompositions.Add(flowCalculation.CompHEHelium / 100, AgaConstants.GasCompositions.Helium_He);
                gascompositions.Add(flowCalculation.CompH2Hydrogen / 100, AgaConstants.GasCompositions.Hydrogen_H2);
                gascompositions.Add(flowCalculation.CompH2SHydrogenSulfide / 100, AgaConstants.GasCompositions.HydrogenSulfide_H2S);
                gascompositions.Add(flowCalculation.CompIC4IButane / 100, AgaConstants.GasCompositions.iButane_iC4);
                gascompositions.Add(flowCalculation.CompIC5IPentane / 100, AgaConstants.GasCompositions.iPentane_iC5);
                gascompositions.Add(flowCalculation.CompC1Methane / 100, AgaConstants.GasCompositions.Methane_C1);
                gascompositions.Add(flowCalculation.CompNC4NButane / 100, AgaConstants.GasCompositions.nButane_nC4);
                gascompositions.Add(flowCalculation.CompC10NDecane / 100, AgaConstants.GasCompositions.nDecane_C10);
                gascompositions.Add(flowCalculation.CompC7NHeptane / 100, AgaConstants.GasCompositions.nHeptane_C7);
                gascompositions.Add(flowCalculation.CompC6NHexane / 100, AgaConstants.GasCompositions.nHexane_C6);
                gascompositions.Add(flowCalculation.CompN2Nitrogen / 100, AgaConstants.GasCompositions.Nitrogen_N2);
                gascompositions.Add(flowCalculation.CompC9NNonane / 100, AgaConstants.GasCompositions.nNonane_C9);
                gascompositions.Add(flowCalculation.CompC8NOctane / 100, AgaConstants.GasCompositions.nOctane_C8);
                gascompositions.Add(flowCalculation.CompNC5NPentane / 100, AgaConstants.GasCompositions.nPentane_nC5);
                gascompositions.Add(flowCalculation.CompO2Oxygen / 100, AgaConstants.GasCompositions.Oxygen_O2);
                gascompositions.Add(flowCalculation.CompC3Propane / 100, AgaConstants.GasCompositions.Propane_C3);
                gascompositions.Add(flowCalculation.CompH2OWater / 100, AgaConstants.GasCompositions.Water_H2O);
                // The material settings are stored as ints and cast straight to MaterialType, so
                // their numbering must match that enum.
                result = aga3.CalculateFlow(temp, pipereference, orificref, basetemp, linepressure, 
                    basepres, difpressure, orificesize, pipesize, (AgaConstants.MaterialType)flowCalculation.OrificeMaterial, 
                    (AgaConstants.MaterialType)flowCalculation.PipeMaterial, flowCalculation.IsUpstream, gascompositions);

                // Rounded to three decimals and written into the same properties that manual mode
                // reads as inputs, so switching to manual afterwards starts from these rounded
                // values.
                flowCalculation.SpecificGravity = Math.Round(result.SpecificGravity, 3);
                flowCalculation.BaseCompressibility = Math.Round(result.BaseCompressibility_Zb, 3);
                flowCalculation.FlowCompressibility = Math.Round(result.FlowingCompressibility_Zf, 3);
            }
            else
            {
                // Uses whatever gravity and compressibilities the model holds, whether entered by
                // the user, loaded from a file or left from the last composition run.
                result = aga3.CalculateFlow(temp, pipereference, orificref, basetemp, linepressure, 
                    basepres, difpressure, orificesize, pipesize, 
                    (AgaConstants.MaterialType)flowCalculation.OrificeMaterial, 
                    (AgaConstants.MaterialType)flowCalculation.PipeMaterial, flowCalculation.IsUpstream,
                    flowCalculation.FlowCompressibility, flowCalculation.BaseCompressibility, flowCalculation.SpecificGravity);
            }

            // result.Flow is shown as E3M3 and passed through E3M3toMCF for the MCF text. Both are
            // rounded to three decimals and formatted with the current culture.
            flowCalculation.FlowMCF = Math.Round(UnitConverter.E3M3toMCF(result.Flow), 3) + " MCF";
            flowCalculation.FlowE3M3 = Math.Round(result.Flow, 3) + " E3M3";

            // The unrounded number is kept alongside the display strings.
            flowCalculation.Flow = result.Flow;
        }

        

        public FlowCalculation FlowCalculation
        {
            get { return flowCalculation; }
        }


        /// <summary>
        /// Fields are assigned one at a time with no rollback, so a missing element (Element
        /// returns null and .Value throws) or an unparsable number stops partway and leaves the
        /// model partly updated. OpenConfiguration catches that and returns false.
        /// </summary>
        public void TransformXMLToClass(string filename)
        {
            XDocument document;
            // A DOCTYPE makes the reader throw instead of processing a DTD, the null resolver
            // prevents fetching external resources, and whitespace-only text is dropped. The using
            // block closes the file once the tree is loaded.
            XmlReaderSettings readerSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
            using (XmlReader reader = XmlReader.Create(filename, readerSettings))
            {
                document = XDocument.Load(reader);
            }
            // An XDocument has one root element, so the loop body runs once. The root's name is
            // not checked; only the child element names matter.
            var calculation = from feature in document.Elements() select feature;

            foreach (var item in calculation)
            {
                // TransformClassToXML writes numbers through LINQ to XML's culture-neutral
                // formatting, so parsing with InvariantCulture reads them back whatever the
                // machine's decimal separator.
                flowCalculation.OrificeDiameter = Convert.ToDouble(item.Element("OrificeDiameter").Value, CultureInfo.InvariantCulture);
                flowCalculation.OrificeDiameterUnits = item.Element("OrificeDiameterUnits").Value;
                flowCalculation.FlowDirection = Convert.ToInt32(item.Element("FlowDirection").Value);
                flowCalculation.PipeDiameter = Convert.ToDouble(item.Element("PipeDiameter").Value, CultureInfo.InvariantCulture);
                flowCalculation.PipeDiameterUnits = item.Element("PipeDiameterUnits").Value;
                flowCalculation.StaticPressure = Convert.ToDouble(item.Element("StaticPressure").Value, CultureInfo.InvariantCulture);
                flowCalculation.StaticPressureUnits = item.Element("StaticPressureUnits").Value;
                flowCalculation.DifferentialPressure = Convert.ToDouble(item.Element("DifferentialPressure").Value, CultureInfo.InvariantCulture);
                flowCalculation.DifferentialPressureUnits = item.Element("DifferentialPressureUnits").Value;
                flowCalculation.Temperature = Convert.ToDouble(item.Element("Temperature").Value, CultureInfo.InvariantCulture);
                flowCalculation.TemperatureUnits = item.Element("TemperatureUnits").Value;
                // Convert.ToBoolean accepts "true"/"false" in any casing, which matches the
                // lowercase text LINQ to XML writes for a bool.
                flowCalculation.UseAGA8GasComp = Convert.ToBoolean(item.Element("UseAGA8GasComp").Value);

                flowCalculation.AtmosphericPressure = Convert.ToDouble(item.Element("AtmosphericPressure").Value, CultureInfo.InvariantCulture);
                flowCalculation.AtmosphericPressureUnits = item.Element("AtmosphericPressureUnits").Value;
                flowCalculation.BasePressure = Convert.ToDouble(item.Element("BasePressure").Value, CultureInfo.InvariantCulture);
                flowCalculation.BasePressureUnits = item.Element("BasePressureUnits").Value;
                flowCalculation.BaseTemperature = Convert.ToDouble(item.Element("BaseTemperature").Value, CultureInfo.InvariantCulture);
                flowCalculation.BaseTemperatureUnits = item.Element("BaseTemperatureUnits").Value;

                flowCalculation.OrificeReferenceTemperature = Convert.ToDouble(item.Element("OrificeReferenceTemperature").Value, CultureInfo.InvariantCulture);
                flowCalculation.OrificeReferenceTemperatureUnits = item.Element("OrificeReferenceTemperatureUnits").Value;
                flowCalculation.PipeReferenceTemperature = Convert.ToDouble(item.Element("PipeReferenceTemperature").Value, CultureInfo.InvariantCulture);
                flowCalculation.PipeReferenceTemperatureUnits = item.Element("PipeReferenceTemperatureUnits").Value;

                flowCalculation.OrificeMaterial = Convert.ToInt32(item.Element("OrificeMaterial").Value);
                flowCalculation.PipeMaterial = Convert.ToInt32(item.Element("PipeMaterial").Value);

                // Loaded even when composition mode is on; ReCalculate in OpenConfiguration then
                // overwrites them if the composition total is in range.
                flowCalculation.FlowCompressibility = Convert.ToDouble(item.Element("FlowCompressibility").Value, CultureInfo.InvariantCulture);
                flowCalculation.BaseCompressibility = Convert.ToDouble(item.Element("BaseCompressibility").Value, CultureInfo.InvariantCulture);
                flowCalculation.SpecificGravity = Convert.ToDouble(item.Element("SpecificGravity").Value, CultureInfo.InvariantCulture);

                // Reads only direct GasCompositions children. If several are present the last one
                // wins; if none, the component properties keep their current values.
                var gascomps = from gascompositions in item.Elements("GasCompositions") select gascompositions;

                foreach(var compositions in gascomps)
                {
                    flowCalculation.CompC1Methane = Convert.ToDouble(compositions.Element("CompC1Methane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompN2Nitrogen = Convert.ToDouble(compositions.Element("CompN2Nitrogen").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompCO2CarbonDioxide = Convert.ToDouble(compositions.Element("CompCO2CarbonDioxide").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompC2Ethane = Convert.ToDouble(compositions.Element("CompC2Ethane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompC3Propane = Convert.ToDouble(compositions.Element("CompC3Propane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompH2OWater = Convert.ToDouble(compositions.Element("CompH2OWater").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompH2SHydrogenSulfide = Convert.ToDouble(compositions.Element("CompH2SHydrogenSulfide").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompH2Hydrogen = Convert.ToDouble(compositions.Element("CompH2Hydrogen").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompCOCarbonMonoxide = Convert.ToDouble(compositions.Element("CompCOCarbonMonoxide").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompO2Oxygen = Convert.ToDouble(compositions.Element("CompO2Oxygen").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompIC4IButane = Convert.ToDouble(compositions.Element("CompIC4IButane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompNC4NButane = Convert.ToDouble(compositions.Element("CompNC4NButane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompIC5IPentane = Convert.ToDouble(compositions.Element("CompIC5IPentane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompNC5NPentane = Convert.ToDouble(compositions.Element("CompNC5NPentane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompC6NHexane = Convert.ToDouble(compositions.Element("CompC6NHexane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompC7NHeptane = Convert.ToDouble(compositions.Element("CompC7NHeptane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompC8NOctane = Convert.ToDouble(compositions.Element("CompC8NOctane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompC9NNonane = Convert.ToDouble(compositions.Element("CompC9NNonane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompC10NDecane = Convert.ToDouble(compositions.Element("CompC10NDecane").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompHEHelium = Convert.ToDouble(compositions.Element("CompHEHelium").Value, CultureInfo.InvariantCulture);
                    flowCalculation.CompARArgon = Convert.ToDouble(compositions.Element("CompARArgon").Value, CultureInfo.InvariantCulture);
                }
            }

        }


        /// <summary>
        /// Builds a FlowCalcSettings root whose child names match exactly what TransformXMLToClass
        /// looks up, with the components nested under GasCompositions. Reading is by name, so
        /// element order does not matter. Numbers and the bool are written in culture-neutral form.
        /// </summary>
        public string TransformClassToXML()
        {
            XDocument doc = null;

            try
            {
                doc = new XDocument(
                    new XElement("FlowCalcSettings",
                    new XElement("OrificeDiameter", flowCalculation.OrificeDiameter),
                    new XElement("OrificeDiameterUnits", flowCalculation.OrificeDiameterUnits),
                    new XElement("FlowDirection", flowCalculation.FlowDirection),
                    new XElement("PipeDiameter", flowCalculation.PipeDiameter),
                    new XElement("PipeDiameterUnits", flowCalculation.PipeDiameterUnits),
                    new XElement("StaticPressure", flowCalculation.StaticPressure),
                    new XElement("StaticPressureUnits", flowCalculation.StaticPressureUnits),
                    new XElement("DifferentialPressure", flowCalculation.DifferentialPressure),
                    new XElement("DifferentialPressureUnits", flowCalculation.DifferentialPressureUnits),
                    new XElement("Temperature", flowCalculation.Temperature),
                    new XElement("TemperatureUnits", flowCalculation.TemperatureUnits),
                    new XElement("UseAGA8GasComp", flowCalculation.UseAGA8GasComp),

                    new XElement("AtmosphericPressure", flowCalculation.AtmosphericPressure),
                    new XElement("AtmosphericPressureUnits", flowCalculation.AtmosphericPressureUnits),
                    new XElement("BasePressure", flowCalculation.BasePressure),
                    new XElement("BasePressureUnits", flowCalculation.BasePressureUnits),
                    new XElement("BaseTemperature", flowCalculation.BaseTemperature),
                    new XElement("BaseTemperatureUnits", flowCalculation.BaseTemperatureUnits),
                    new XElement("OrificeReferenceTemperature", flowCalculation.OrificeReferenceTemperature),
                    new XElement("OrificeReferenceTemperatureUnits", flowCalculation.OrificeReferenceTemperatureUnits),
                    new XElement("PipeReferenceTemperature", flowCalculation.PipeReferenceTemperature),
                    new XElement("PipeReferenceTemperatureUnits", flowCalculation.PipeReferenceTemperatureUnits),

                    new XElement("OrificeMaterial", flowCalculation.OrificeMaterial),
                    new XElement("PipeMaterial", flowCalculation.PipeMaterial),
                    new XElement("FlowCompressibility", flowCalculation.FlowCompressibility),
                    new XElement("BaseCompressibility", flowCalculation.BaseCompressibility),
                    new XElement("SpecificGravity", flowCalculation.SpecificGravity),

                    new XElement("GasCompositions",
                    new XElement("CompC1Methane", flowCalculation.CompC1Methane),
                    new XElement("CompN2Nitrogen", flowCalculation.CompN2Nitrogen),
                    new XElement("CompCO2CarbonDioxide", flowCalculation.CompCO2CarbonDioxide),
                    new XElement("CompC2Ethane", flowCalculation.CompC2Ethane),
                    new XElement("CompC3Propane", flowCalculation.CompC3Propane),
                    new XElement("CompH2OWater", flowCalculation.CompH2OWater),
                    new XElement("CompH2SHydrogenSulfide", flowCalculation.CompH2SHydrogenSulfide),
                    new XElement("CompH2Hydrogen", flowCalculation.CompH2Hydrogen),
                    new XElement("CompCOCarbonMonoxide", flowCalculation.CompCOCarbonMonoxide),
                    new XElement("CompO2Oxygen", flowCalculation.CompO2Oxygen),
                    new XElement("CompIC4IButane", flowCalculation.CompIC4IButane),
                    new XElement("CompNC4NButane", flowCalculation.CompNC4NButane),
                    new XElement("CompIC5IPentane", flowCalculation.CompIC5IPentane),
                    new XElement("CompNC5NPentane", flowCalculation.CompNC5NPentane),
                    new XElement("CompC6NHexane", flowCalculation.CompC6NHexane),
                    new XElement("CompC7NHeptane", flowCalculation.CompC7NHeptane),
                    new XElement("CompC8NOctane", flowCalculation.CompC8NOctane),
                    new XElement("CompC9NNonane", flowCalculation.CompC9NNonane),
                    new XElement("CompC10NDecane", flowCalculation.CompC10NDecane),
                    new XElement("CompHEHelium", flowCalculation.CompHEHelium),
                    new XElement("CompARArgon", flowCalculation.CompARArgon)
                    )));
            }
            catch (Exception)
            {
            }

            

            return doc.ToString();

        }


        /// <summary>
        /// Writes the XML first and only then records the path, so an exception from
        /// File.WriteAllText leaves Filename and the stored setting unchanged. File.WriteAllText
        /// replaces an existing file. The method gives false whenever it returns, so its result
        /// carries no information; failures appear as exceptions.
        /// </summary>
        public bool SaveConfigurationAs(string filename)
        {
            string saveoutput = TransformClassToXML();
            File.WriteAllText(filename, saveoutput);

            // Same instance as the field, exposed through the property.
            FlowCalculation.Filename = filename;

            // Settings.Default.Save persists the path so it outlives the session.
            Settings.Default.FileLocation = filename;
            Settings.Default.Save();

            return false;
        }

        /// <summary>
        /// Same steps as SaveConfigurationAs: write the XML, overwriting any file, then record the
        /// path in the model and in persisted settings.
        /// </summary>
        public bool SaveConfiguration(string filename)
        {
            string saveoutput = TransformClassToXML();
            File.WriteAllText(filename, saveoutput);

            FlowCalculation.Filename = filename;

            Settings.Default.FileLocation = filename;
            Settings.Default.Save();

            return false;
        }

        /// <summary>
        /// Returns false only when loading throws, or calculating with entered compressibilities;
        /// in composition mode ReCalculate shows a failed calculation as N/A. A file that does not
        /// exist is not read, yet the method still returns true and stores the name in settings.
        /// </summary>
        public bool OpenConfiguration(string filename)
        {
            try
            {
                // Inside the try, so an XML, parse or manual-mode calculation exception skips the
                // settings update and returns false. Filename is set before calculating, so after
                // such a failure it and the loaded values stay in the model.
                if (File.Exists(filename))
                {
                    TransformXMLToClass(filename);
                    FlowCalculation.Filename = filename;
                    // Re-sums the loaded percentages first so ReCalculate checks the file's mix,
                    // not the previous one, against the 100% window.
                    CalculateGasCompositions();
                    ReCalculate();
                }
            }
            catch (Exception)
            {
                return false;
            }

            Settings.Default.FileLocation = filename;
            Settings.Default.Save();

            return true;
        }

    }
}
