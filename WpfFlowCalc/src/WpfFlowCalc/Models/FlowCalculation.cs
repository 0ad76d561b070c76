/*
 * Holds the inputs, intermediate figures and results of one flow calculation as properties a WPF
 * view can bind to. Each property is backed by a private field and announced through the single
 * PropertyChanged event by way of RaisePropertyChanged. Most setters compare the new value with
 * the field, store it and then raise the event with the property name. The unit setters also drop
 * null, StaticPressure skips the comparison and TotalCompositions raises nothing. The pick lists
 * are not stored state: the diameter lists pass through from AgaConstants, and the direction and
 * material lists are rebuilt from enums on each read. Filename feeds two computed save captions,
 * and CompanyName reads and writes the application settings rather than its own field.
 */
namespace WpfFlowCalc.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    using AGAFlowCalculation;

    /// <summary>
    /// View-facing model for one orifice-meter calculation: the inputs, the gas composition, the
    /// compressibility figures and the resulting flow, plus the save captions and the registered
    /// company name. Each setter raises PropertyChanged with its name as a literal string, so
    /// renaming a property means updating that string too.
    /// </summary>
    public class FlowCalculation : INotifyPropertyChanged
    {
        #region private variables
        /// <summary>
        /// Nothing is assigned in the constructor, so numbers start at zero, strings at null and
        /// flags at false until the view or a loaded file sets them.
        /// </summary>
        private double orificeDiameter;
        /// <summary>
        /// Unit strings start null. Because their setters skip null, a unit can go from null to a
        /// value but never back to null through the property.
        /// </summary>
        private string orificeDiameterUnits;
        /// <summary>
        /// Stores an AgaConstants.FlowDirection value as its integer. The setter accepts any int,
        /// including ones that are not members of that enum.
        /// </summary>
        private int flowDirection;
        /// <summary>
        /// Written by the FlowDirectionList getter on each read and kept only as a reference to the
        /// most recently built dictionary. Nothing else in this class reads it.
        /// </summary>
        private Dictionary<int, string> flowDirectionList;
        /// <summary>
        /// Same role as flowDirectionList, written by the MaterialList getter on each read.
        /// </summary>
        private Dictionary<int, string> materialList;
        private double pipeDiameter;
        private string pipeDiameterUnits;
        /// <summary>
        /// Each value field pairs with a units string, and the two are stored independently.
        /// Changing a unit does not convert the value, and changing a value does not touch its
        /// unit.
        /// </summary>
        private double staticPressure;
        private string staticPressureUnits;
        private double differentialPressure;
        private string differentialPressureUnits;
        private double temperature;
        private string temperatureUnits;
        /// <summary>
        /// This is the numeric flow result. FlowE3M3 and FlowMCF are separate text fields that
        /// nothing in this class derives from it, so all three agree only if whoever computes the
        /// flow sets each of them.
        /// </summary>
        private double flow;
        private string flowE3M3;
        private string flowMCF;
        /// <summary>
        /// A plain flag with no side effects here; setting it neither clears nor fills the
        /// composition fields.
        /// </summary>
        private bool useAGA8GasComp;
        private double atmosphericPressure;
        private string atmosphericPressureUnits;
        /// <summary>
        /// NumberOfAds and SelectedAd are independent integers with no range checks, so SelectedAd
        /// can exceed NumberOfAds or be negative.
        /// </summary>
        private int numberOfAds;
        private int selectedAd;
        private double basePressure;
        private string basePressureUnits;
        private double baseTemperature;
        private string baseTemperatureUnits;
        /// <summary>
        /// Orifice and pipe reference temperatures are separate values with separate units. Setting
        /// one does not copy it to the other.
        /// </summary>
        private double orificeReferenceTemperature;
        private string orificeReferenceTemperatureUnits;
        private double pipeReferenceTemperature;
        private string pipeReferenceTemperatureUnits;
        /// <summary>
        /// The material fields hold integers that match a MaterialList key only when they equal one
        /// of the MaterialType values, and the setters do not check this.
        /// </summary>
        private int orificeMaterial;
        private int pipeMaterial;
        /// <summary>
        /// Compressibility and specific gravity are stored as given. Nothing here computes them
        /// from the composition fields below.
        /// </summary>
        private double flowCompressibility;
        private double baseCompressibility;
        private double specificGravity;
        private double compC1Methane;
        private double compN2Nitrogen;
        private double compCO2CarbonDioxide;
        private double compC2Ethane;
        private double compC3Propane;
        private double compH2OWater;
        private double compH2SHydrogenSulfide;
        private double compH2Hydrogen;
        private double compCOCarbonMonoxide;
        private double compO2Oxygen;
        private double compIC4IButane;
        private double compNC4NButane;
        private double compIC5IPentane;
        private double compNC5NPentane;
        private double compC6NHexane;
        private double compC7NHeptane;
        private double compC8NOctane;
        private double compC9NNonane;
        private double compC10NDecane;
        private double compHEHelium;
        private double compARArgon;
        /// <summary>
        /// Its setter stores the value without notifying, unlike every other settable property in
        /// this class.
        /// </summary>
        private double totalCompositions;
        /// <summary>
        /// Display text for the composition total and error. Both are separate from
        /// totalCompositions and are not derived from it here.
        /// </summary>
        private string compTotal;
        private string compError;
        private string compressibilityMessage;
        /// <summary>
        /// Null means no file yet, which the two caption getters turn into the bare "Save" and
        /// "Save As".
        /// </summary>
        private string filename;
        /// <summary>
        /// Mirrors the last value written through the CompanyName setter and serves only as that
        /// setter's change check.
        /// </summary>
        private string companyName;

        /// <summary>
        /// Starts false and changes only through its setter. Nothing in this class ties it to
        /// CompanyName.
        /// </summary>
        private bool enableRegisterOK;
        #endregion

        /// <summary>
        /// Nothing needs setting up here, because the pick lists are built on demand by their
        /// getters and every field relies on its default value.
        /// </summary>
        public FlowCalculation()
        {

        }

        /// <summary>
        /// Raised only through RaisePropertyChanged, which passes this instance as sender. Handlers
        /// run synchronously inside the setter that triggered them.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Diameter choices come straight from AgaConstants. The keys are the numeric diameters and
        /// the values are the display text.
        /// </summary>
        public Dictionary<double, string> OrificeDiameterList
        {
            // OrificeDiameter is a separate double that is not checked against these keys, so it
            // may hold a value with no entry here.
            get { return AgaConstants.OrificeDiameter; }
        }

        /// <summary>
        /// Same shape as OrificeDiameterList, for the pipe.
        /// </summary>
        public Dictionary<double, string> PipeDiameterList
        {
            // Likewise, PipeDiameter is not checked against these keys.
            get { return AgaConstants.PipeDiameter; }
        }

        /// <summary>
        /// Accepts any double, including zero or a negative number, with no validation before
        /// storing.
        /// </summary>
        public double OrificeDiameter
        {
            get { return this.orificeDiameter; }
            set
            {
                // This is an exact double comparison. Re-entering the same number raises nothing,
                // but NaN never equals itself, so assigning NaN raises the notification every
                // time.
                if (this.orificeDiameter != value)
                {
                    // The field is written before the event is raised, so a handler that reads
                    // OrificeDiameter sees the new value. Every notifying setter here keeps that
                    // order.
                    this.orificeDiameter = value;
                    this.RaisePropertyChanged("OrificeDiameter");
                }
            }
        }

        public string OrificeDiameterUnits
        {
            // Returns null until a first non-null unit is assigned.
            get { return this.orificeDiameterUnits; }
            set
            {
                // A null is ignored and the previous unit is kept, so a binding that pushes null
                // cannot blank the unit. Only a real change raises the notification.
                if (value != null && this.orificeDiameterUnits != value)
                {
                    this.orificeDiameterUnits = value;
                    this.RaisePropertyChanged("OrificeDiameterUnits");
                }
            }
        }

        /// <summary>
        /// Holds the integer value of an AgaConstants.FlowDirection member. IsUpstream reads it
        /// only as zero or non-zero.
        /// </summary>
        public int FlowDirection
        {
            get { return this.flowDirection; }
            set
            {
                // Only a changed value notifies, so choosing the current direction again raises
                // nothing.
                if (this.flowDirection != value)
                {
                    this.flowDirection = value;
                    this.RaisePropertyChanged("FlowDirection");
                }
            }
        }

        /// <summary>
        /// Read-only. Each get allocates a new dictionary and calls EnumHelper once per enum
        /// member.
        /// </summary>
        public Dictionary<int, string> FlowDirectionList
        {
            get
            {
                // The dictionary is built fresh on every read, so each binding gets its own
                // instance. The labels come from each member's description through EnumHelper.
                this.flowDirectionList = new Dictionary<int, string>();
                // Enum.GetValues yields one entry per member name, so two members sharing a value
                // would make Add throw on the duplicate key.
                foreach (var item in Enum.GetValues(typeof(AgaConstants.FlowDirection)))
                {
                    // The cast unboxes the enum value. That succeeds only when the enum's
                    // underlying type is int; any other underlying type throws
                    // InvalidCastException here.
                    this.flowDirectionList.Add((int)item, EnumHelper.GetDescriptionForEnum(typeof(AgaConstants.FlowDirection), item));

                }

                // The same instance is also left in flowDirectionList until the next read replaces
                // it.
                return this.flowDirectionList;
            }
        }

        /// <summary>
        /// Read-only and rebuilt on every read like FlowDirectionList. Its keys are the integer
        /// values of AgaConstants.MaterialType.
        /// </summary>
        public Dictionary<int, string> MaterialList
        {
            get
            {
                // Built the same way as FlowDirectionList, for AgaConstants.MaterialType, and also
                // rebuilt on every read.
                this.materialList = new Dictionary<int, string>();
                foreach (var item in Enum.GetValues(typeof(AgaConstants.MaterialType)))
                {
                    // The unboxing cast and the duplicate-key rule from FlowDirectionList apply
                    // here to MaterialType.
                    this.materialList.Add((int)item, EnumHelper.GetDescriptionForEnum(typeof(AgaConstants.MaterialType), item));

                }

                // Changes a caller makes to the returned dictionary are lost, because the next
                // read builds a new one.
                return this.materialList;
            }
        }

        /// <summary>
        /// Same exact-comparison rule as OrificeDiameter, with no check on size or sign.
        /// </summary>
        public double PipeDiameter
        {
            get { return this.pipeDiameter; }
            set
            {
                if (this.pipeDiameter != value)
                {
                    this.pipeDiameter = value;
                    this.RaisePropertyChanged("PipeDiameter");
                }
            }
        }

        public string PipeDiameterUnits
        {
            get { return this.pipeDiameterUnits; }
            set
            {
                // Null is ignored here too, so the last non-null pipe unit stays.
                if (value != null && this.pipeDiameterUnits != value)
                {
                    this.pipeDiameterUnits = value;
                    this.RaisePropertyChanged("PipeDiameterUnits");
                }
            }
        }

        /// <summary>
        /// The only numeric input whose setter notifies on every assignment.
        /// </summary>
        public double StaticPressure
        {
            get { return this.staticPressure; }
            set
            {
                // There is no equality check here, unlike the other inputs, so every assignment
                // raises StaticPressure even when the value is the same.
                this.staticPressure = value;
                // A StaticPressure handler that assigns StaticPressure again triggers another
                // notification each time, so handlers must not write the value back.
                this.RaisePropertyChanged("StaticPressure");
            }
        }

        public string StaticPressureUnits
        {
            get { return this.staticPressureUnits; }
            set
            {
                // Same null-ignoring rule as the other unit setters.
                if (value != null && this.staticPressureUnits != value)
                {
                    this.staticPressureUnits = value;
                    this.RaisePropertyChanged("StaticPressureUnits");
                }
            }
        }

        public double DifferentialPressure
        {
            get { return this.differentialPressure; }
            set
            {
                if (this.differentialPressure != value)
                {
                    this.differentialPressure = value;
                    this.RaisePropertyChanged("DifferentialPressure");
                }
            }
        }

        public string DifferentialPressureUnits
        {
            get { return this.differentialPressureUnits; }
            set
            {
                if (value != null && this.differentialPressureUnits != value)
                {
                    this.differentialPressureUnits = value;
                    this.RaisePropertyChanged("DifferentialPressureUnits");
                }
            }
        }

        /// <summary>
        /// Stored in whatever unit TemperatureUnits names, with no conversion when either one
        /// changes.
        /// </summary>
        public double Temperature
        {
            get { return this.temperature; }
            set
            {
                if (this.temperature != value)
                {
                    this.temperature = value;
                    this.RaisePropertyChanged("Temperature");
                }
            }
        }

        public string TemperatureUnits
        {
            get { return this.temperatureUnits; }
            set
            {
                if (value != null && this.temperatureUnits != value)
                {
                    this.temperatureUnits = value;
                    this.RaisePropertyChanged("TemperatureUnits");
                }
            }
        }

        /// <summary>
        /// Convert.ToBoolean maps 0 to false and any other value to true. IsUpstream is therefore
        /// true only when FlowDirection is 0; a value of 1 or 2 both read as not upstream.
        /// </summary>
        public bool IsUpstream
        {
            // Example: a FlowDirection of -1 gives Convert.ToBoolean(-1) = true, so IsUpstream is
            // false. Only 0 yields true.
            get { return !Convert.ToBoolean(this.flowDirection); }
        }

        public double Flow
        {
            get { return this.flow; }
            set
            {
                // Exact comparison on the result, so recomputing an identical flow raises no
                // notification.
                if (this.flow != value)
                {
                    this.flow = value;
                    this.RaisePropertyChanged("Flow");
                }
            }
        }

        public string FlowE3M3
        {
            get { return this.flowE3M3; }
            set
            {
                // Unlike the unit setters, this one accepts null. Assigning null clears the text
                // and notifies.
                if (this.flowE3M3 != value)
                {
                    this.flowE3M3 = value;
                    this.RaisePropertyChanged("FlowE3M3");
                }
            }
        }

        public string FlowMCF
        {
            get { return this.flowMCF; }
            set
            {
                // Same behaviour as FlowE3M3, including for null.
                if (this.flowMCF != value)
                {
                    this.flowMCF = value;
                    this.RaisePropertyChanged("FlowMCF");
                }
            }
        }

        public bool UseAGA8GasComp
        {
            get { return this.useAGA8GasComp; }
            set
            {
                // Toggling raises UseAGA8GasComp only. No composition or compressibility property
                // is raised again with it.
                if (this.useAGA8GasComp != value)
                {
                    this.useAGA8GasComp = value;
                    this.RaisePropertyChanged("UseAGA8GasComp");
                }
            }
        }

        public double AtmosphericPressure
        {
            get { return this.atmosphericPressure; }
            set
            {
                // Uses the usual exact-comparison setter. Nothing in this class combines this
                // value with StaticPressure.
                if (this.atmosphericPressure != value)
                {
                    this.atmosphericPressure = value;
                    this.RaisePropertyChanged("AtmosphericPressure");
                }
            }
        }

        public string AtmosphericPressureUnits
        {
            get { return this.atmosphericPressureUnits; }
            set
            {
                if (value != null && this.atmosphericPressureUnits != value)
                {
                    this.atmosphericPressureUnits = value;
                    this.RaisePropertyChanged("AtmosphericPressureUnits");
                }
            }
        }

        public int NumberOfAds
        {
            get { return this.numberOfAds; }
            set
            {
                // Not clamped. Changing it leaves SelectedAd untouched, even when SelectedAd then
                // lies beyond the new count.
                if (this.numberOfAds != value)
                {
                    this.numberOfAds = value;
                    this.RaisePropertyChanged("NumberOfAds");
                }
            }
        }

        public int SelectedAd
        {
            get { return this.selectedAd; }
            set
            {
                if (this.selectedAd != value)
                {
                    this.selectedAd = value;
                    this.RaisePropertyChanged("SelectedAd");
                }
            }
        }

        public double BasePressure
        {
            get { return this.basePressure; }
            set
            {
                if (this.basePressure != value)
                {
                    this.basePressure = value;
                    this.RaisePropertyChanged("BasePressure");
                }
            }
        }

        public string BasePressureUnits
        {
            get { return this.basePressureUnits; }
            set
            {
                if (value != null && this.basePressureUnits != value)
                {
                    this.basePressureUnits = value;
                    this.RaisePropertyChanged("BasePressureUnits");
                }
            }
        }

        public double BaseTemperature
        {
            get { return this.baseTemperature; }
            set
            {
                if (this.baseTemperature != value)
                {
                    this.baseTemperature = value;
                    this.RaisePropertyChanged("BaseTemperature");
                }
            }
        }

        public string BaseTemperatureUnits
        {
            get { return this.baseTemperatureUnits; }
            set
            {
                if (value != null && this.baseTemperatureUnits != value)
                {
                    this.baseTemperatureUnits = value;
                    this.RaisePropertyChanged("BaseTemperatureUnits");
                }
            }
        }

        public double OrificeReferenceTemperature
        {
            get { return this.orificeReferenceTemperature; }
            set
            {
                if (this.orificeReferenceTemperature != value)
                {
                    this.orificeReferenceTemperature = value;
                    this.RaisePropertyChanged("OrificeReferenceTemperature");
                }
            }
        }

        public string OrificeReferenceTemperatureUnits
        {
            get { return this.orificeReferenceTemperatureUnits; }
            set
            {
                if (value != null && this.orificeReferenceTemperatureUnits != value)
                {
                    this.orificeReferenceTemperatureUnits = value;
                    this.RaisePropertyChanged("OrificeReferenceTemperatureUnits");
                }
            }
        }

        public double PipeReferenceTemperature
        {
            get { return this.pipeReferenceTemperature; }
            set
            {
                if (this.pipeReferenceTemperature != value)
                {
                    this.pipeReferenceTemperature = value;
                    this.RaisePropertyChanged("PipeReferenceTemperature");
                }
            }
        }

        public string PipeReferenceTemperatureUnits
        {
            get { return this.pipeReferenceTemperatureUnits; }
            set
            {
                if (value != null && this.pipeReferenceTemperatureUnits != value)
                {
                    this.pipeReferenceTemperatureUnits = value;
                    this.RaisePropertyChanged("PipeReferenceTemperatureUnits");
                }
            }
        }

        public int OrificeMaterial
        {
            get { return this.orificeMaterial; }
            set
            {
                if (this.orificeMaterial != value)
                {
                    this.orificeMaterial = value;
                    this.RaisePropertyChanged("OrificeMaterial");
                }
            }
        }

        public int PipeMaterial
        {
            get { return this.pipeMaterial; }
            set
            {
                if (this.pipeMaterial != value)
                {
                    this.pipeMaterial = value;
                    this.RaisePropertyChanged("PipeMaterial");
                }
            }
        }

        public double FlowCompressibility
        {
            get { return this.flowCompressibility; }
            set
            {
                // Exact comparison again, so a recalculation that yields the same compressibility
                // raises nothing.
                if (this.flowCompressibility != value)
                {
                    this.flowCompressibility = value;
                    this.RaisePropertyChanged("FlowCompressibility");
                }
            }
        }

        public double BaseCompressibility
        {
            get { return this.baseCompressibility; }
            set
            {
                if (this.baseCompressibility != value)
                {
                    this.baseCompressibility = value;
                    this.RaisePropertyChanged("BaseCompressibility");
                }
            }
        }

        public double SpecificGravity
        {
            get { return this.specificGravity; }
            set
            {
                if (this.specificGravity != value)
                {
                    this.specificGravity = value;
                    this.RaisePropertyChanged("SpecificGravity");
                }
            }
        }

        /// <summary>
        /// Each component has its own field and notification. Nothing in this class sums the
        /// components, so TotalCompositions, CompTotal and CompError hold whatever is assigned to
        /// them.
        /// </summary>
        public double CompC1Methane
        {
            get { return this.compC1Methane; }
            set
            {
                // No range check: a negative share is stored as given and raises CompC1Methane
                // like any other change.
                if (this.compC1Methane != value)
                {
                    this.compC1Methane = value;
                    this.RaisePropertyChanged("CompC1Methane");
                }
            }
        }

        public double CompN2Nitrogen
        {
            get { return this.compN2Nitrogen; }
            set
            {
                if (this.compN2Nitrogen != value)
                {
                    this.compN2Nitrogen = value;
                    this.RaisePropertyChanged("CompN2Nitrogen");
                }
            }
        }

        public double CompCO2CarbonDioxide
        {
            get { return this.compCO2CarbonDioxide; }
            set
            {
                if (this.compCO2CarbonDioxide != value)
                {
                    this.compCO2CarbonDioxide = value;
                    this.RaisePropertyChanged("CompCO2CarbonDioxide");
                }
            }
        }

        public double CompC2Ethane
        {
            get { return this.compC2Ethane; }
            set
            {
                if (this.compC2Ethane != value)
                {
                    this.compC2Ethane = value;
                    this.RaisePropertyChanged("CompC2Ethane");
                }
            }
        }

        public double CompC3Propane
        {
            get { return this.compC3Propane; }
            set
            {
                if (this.compC3Propane != value)
                {
                    this.compC3Propane = value;
                    this.RaisePropertyChanged("CompC3Propane");
                }
            }
        }

        public double CompH2OWater
        {
            get { return this.compH2OWater; }
            set
            {
                if (this.compH2OWater != value)
                {
                    this.compH2OWater = value;
                    this.RaisePropertyChanged("CompH2OWater");
                }
            }
        }

        public double CompH2SHydrogenSulfide
        {
            get { return this.compH2SHydrogenSulfide; }
            set
            {
                if (this.compH2SHydrogenSulfide != value)
                {
                    this.compH2SHydrogenSulfide = value;
                    this.RaisePropertyChanged("CompH2SHydrogenSulfide");
                }
            }
        }

        public double CompH2Hydrogen
        {
            get { return this.compH2Hydrogen; }
            set
            {
                if (this.compH2Hydrogen != value)
                {
                    this.compH2Hydrogen = value;
                    this.RaisePropertyChanged("CompH2Hydrogen");
                }
            }
        }

        public double CompCOCarbonMonoxide
        {
            get { return this.compCOCarbonMonoxide; }
            set
            {
                if (this.compCOCarbonMonoxide != value)
                {
                    this.compCOCarbonMonoxide = value;
                    this.RaisePropertyChanged("CompCOCarbonMonoxide");
                }
            }
        }

        public double CompO2Oxygen
        {
            get { return this.compO2Oxygen; }
            set
            {
                if (this.compO2Oxygen != value)
                {
                    this.compO2Oxygen = value;
                    this.RaisePropertyChanged("CompO2Oxygen");
                }
            }
        }

        public double CompIC4IButane
        {
            get { return this.compIC4IButane; }
            set
            {
                if (this.compIC4IButane != value)
                {
                    this.compIC4IButane = value;
                    this.RaisePropertyChanged("CompIC4IButane");
                }
            }
        }

        public double CompNC4NButane
        {
            get { return this.compNC4NButane; }
            set
            {
                if (this.compNC4NButane != value)
                {
                    this.compNC4NButane = value;
                    this.RaisePropertyChanged("CompNC4NButane");
                }
            }
        }

        public double CompIC5IPentane
        {
            get { return this.compIC5IPentane; }
            set
            {
                if (this.compIC5IPentane != value)
                {
                    this.compIC5IPentane = value;
                    this.RaisePropertyChanged("CompIC5IPentane");
                }
            }
        }

        public double CompNC5NPentane
        {
            get { return this.compNC5NPentane; }
            set
            {
                if (this.compNC5NPentane != value)
                {
                    this.compNC5NPentane = value;
                    this.RaisePropertyChanged("CompNC5NPentane");
                }
            }
        }

        public double CompC6NHexane
        {
            get { return this.compC6NHexane; }
            set
            {
                if (this.compC6NHexane != value)
                {
                    this.compC6NHexane = value;
                    this.RaisePropertyChanged("CompC6NHexane");
                }
            }
        }

        public double CompC7NHeptane
        {
            get { return this.compC7NHeptane; }
            set
            {
                if (this.compC7NHeptane != value)
                {
                    this.compC7NHeptane = value;
                    this.RaisePropertyChanged("CompC7NHeptane");
                }
            }
        }

        public double CompC8NOctane
        {
            get { return this.compC8NOctane; }
            set
            {
                if (this.compC8NOctane != value)
                {
                    this.compC8NOctane = value;
                    this.RaisePropertyChanged("CompC8NOctane");
                }
            }
        }

        public double CompC9NNonane
        {
            get { return this.compC9NNonane; }
            set
            {
                if (this.compC9NNonane != value)
                {
                    this.compC9NNonane = value;
                    this.RaisePropertyChanged("CompC9NNonane");
                }
            }
        }

        public double CompC10NDecane
        {
            get { return this.compC10NDecane; }
            set
            {
                if (this.compC10NDecane != value)
                {
                    this.compC10NDecane = value;
                    this.RaisePropertyChanged("CompC10NDecane");
                }
            }
        }

        public double CompHEHelium
        {
            get { return this.compHEHelium; }
            set
            {
                if (this.compHEHelium != value)
                {
                    this.compHEHelium = value;
                    this.RaisePropertyChanged("CompHEHelium");
                }
            }
        }

        /// <summary>
        /// The component properties all follow one pattern, so a new component needs its own field,
        /// property and matching name string.
        /// </summary>
        public double CompARArgon
        {
            get { return this.compARArgon; }
            set
            {
                if (this.compARArgon != value)
                {
                    this.compARArgon = value;
                    this.RaisePropertyChanged("CompARArgon");
                }
            }
        }

        public double TotalCompositions
        {
            get
            {
                // Returns the total as last assigned. It is not recalculated from the components
                // on read.
                return this.totalCompositions;
            }

            // With no PropertyChanged raised here, a view bound to TotalCompositions does not
            // refresh when only this value changes.
            set
            {
                if (this.totalCompositions != value)
                {
                    this.totalCompositions = value;
                }
            }
        }

        public string CompTotal
        {
            get { return this.compTotal; }
            set
            {
                // Null is accepted and notified like any other change, so assigning null clears
                // the shown total.
                if (this.compTotal != value)
                {
                    this.compTotal = value;
                    this.RaisePropertyChanged("CompTotal");
                }
            }
        }

        public string CompError
        {
            get { return this.compError; }
            set
            {
                if (this.compError != value)
                {
                    this.compError = value;
                    this.RaisePropertyChanged("CompError");
                }
            }
        }

        public string CompressibilityMessage
        {
            get { return this.compressibilityMessage; }
            set
            {
                // An identical message raises nothing, so showing the same text again needs a
                // different value assigned in between.
                if (this.compressibilityMessage != value)
                {
                    this.compressibilityMessage = value;
                    this.RaisePropertyChanged("CompressibilityMessage");
                }
            }
        }

        public string Filename
        {
            // Returns the raw stored name, unlike the shortened captions below.
            get { return this.filename; }
            set
            {
                // FilenameSave and FilenameSaveAs are computed from this field, so their
                // notifications go out here as well. Without them the save captions would keep
                // showing the old name.
                if (this.filename != value)
                {
                    // The field must change before the three notifications, because FilenameSave
                    // and FilenameSaveAs read it when handlers ask for their values.
                    this.filename = value;
                    this.RaisePropertyChanged("Filename");
                    this.RaisePropertyChanged("FilenameSave");
                    this.RaisePropertyChanged("FilenameSaveAs");
                }
            }
        }

        /// <summary>
        /// This is the caption for saving. A null name gives "Save". Names shorter than 20
        /// characters are shown whole. Longer ones keep only their last 20 characters behind "...",
        /// so a 30-character path shows just its final 20.
        /// </summary>
        public string FilenameSave
        {
            get
            {
                // Null gives "Save" with no trailing space, unlike the empty-string case.
                if (this.filename == null)
                {
                    return "Save";
                }
                // A name of exactly 20 characters takes the "..." branch even though nothing is
                // cut. An empty name gives "Save " with a trailing space.
                if (this.filename.Length < 20)
                {
                    // Example: "flows.xml" has 9 characters, which is below 20, so the caption is
                    // "Save flows.xml".
                    return "Save " + this.filename;
                }
                else
                {
                    // Length - 20 cannot be negative here, because this branch is reached only
                    // when Length is at least 20.
                    return "Save ..." + this.filename.Substring(this.filename.Length - 20, 20);
                }
            }
        }

        /// <summary>
        /// Follows the same rules as FilenameSave with the "Save As" prefix. Keep the 20-character
        /// limit the same in both.
        /// </summary>
        public string FilenameSaveAs
        {
            get
            {
                // A null name gives the bare "Save As" caption.
                if (this.filename == null)
                {
                    return "Save As";
                }
                // Uses the same 20-character cutoff as FilenameSave. A 19-character name is shown
                // whole, and a 20-character one gets the "..." prefix.
                if (this.filename.Length < 20)
                {
                    // Example: the 12-character name "meter01.calc" gives "Save As meter01.calc".
                    return "Save As " + this.filename;
                }
                else
                {
                    // Example: the 25-character name "abcdefghijklmnopqrstuvwxy" drops its first 5
                    // characters and shows "Save As ...fghijklmnopqrstuvwxy".
                    return "Save As ..." + this.filename.Substring(this.filename.Length - 20, 20);
                }
            }
        }

        /// <summary>
        /// Reads and writes go to Properties.Settings.Default.Company, so every instance of this
        /// class sees the same company name.
        /// </summary>
        public string CompanyName
        {
            // The getter reads the application settings, not the companyName field, so the shown
            // value always follows Properties.Settings.Default.Company.
            get { return Properties.Settings.Default.Company; }
            set
            {
                // The comparison uses the field, which starts null. The first non-null assignment
                // therefore always writes to the settings and notifies, even if the settings
                // already hold that value.
                if (this.companyName != value)
                {
                    // Changes only the in-memory setting. This setter does not call Save, so the
                    // value outlives the process only if something else saves the settings.
                    Properties.Settings.Default.Company = value;
                    // The field is updated after the setting so that the next comparison uses the
                    // value just written.
                    this.companyName = value;
                    this.RaisePropertyChanged("CompanyName");
                }
            }
        }

        /// <summary>
        /// Changes only through its setter, which notifies only when the value actually flips.
        /// </summary>
        public bool EnableRegisterOK
        {
            get { return this.enableRegisterOK; }
            set
            {
                if (this.enableRegisterOK != value)
                {
                    this.enableRegisterOK = value;
                    this.RaisePropertyChanged("EnableRegisterOK");
                }
            }
        }

        /// <summary>
        /// Does nothing while no handler is subscribed. A binding refreshes only when the string
        /// passed here equals the bound property's name.
        /// </summary>
        private void RaisePropertyChanged(string prop)
        {
            // Reading the event field gives the combined delegate of all subscribers, and invoking
            // it calls each of them in subscription order.
            if (this.PropertyChanged != null)
            {
                // Each notification carries this instance as sender and the given name. The name
                // is never checked against the real property names.
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }
}
