namespace TorvoTix.ELVAVELMachineInformationXMLHelper
{
    /// <summary>
    /// The machine information XML helper class.
    /// </summary>
    public class ELVAVELMachineInformation : XmlHelper
    {
        public ELVAVELMachineInformation()
            : base()
        {
        }

        public ELVAVELMachineInformation(byte[] xmlArray)
            : base(xmlArray)
        {
        }

        /// <summary>
        /// The check main, and sub section.
        /// </summary>
        /// <param name="MainSection">
        /// The main section.
        /// </param>
        /// <param name="SubSection">
        /// The sub section.
        /// </param>
        /// <param name="AlwayCreate">
        /// The always create.
        /// </param>
        /// <returns>
        /// Return the result.
        /// </returns>
        public bool SelectSection(string MainSection, string SubSection, bool AlwayCreate)
        {
            bool result = false;
            // The sub element is looked up only after the main element is selected, since
            // SelectSubElement works under the current element.
            if (SelectElement(MainSection, AlwayCreate) != -1)
            {
                result = true;
            }

            // If the main element fails, the sub element is never tried.
            if ((result == true) && (string.IsNullOrEmpty(SubSection) == false))
            {
                // A failed sub lookup makes the result false even though the main element stays
                // selected.
                if (SelectSubElement(SubSection, AlwayCreate) == -1)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets or sets the memory max.
        /// </summary>
        public string MemoryMax
        {
            get { return GetAttributeValue("MemMax"); }
            set
            {
                SetAttributeValue("MemMax", value);
            }
        }

        /// <summary>
        /// Gets or sets the clock max.
        /// </summary>
        public string ClockMax
        {
            get { return GetAttributeValue("ClkMax"); }
            set
            {
                SetAttributeValue("ClkMax", value);
            }
        }

        /// <summary>
        /// Gets or sets the voltage max.
        /// </summary>
        public string VoltageMax
        {

            get { return GetAttributeValue("VolMax"); }
            set
            {
                SetAttributeValue("VolMax", value);
            }
        }

        /// <summary>
        /// Gets or sets the voltage.
        /// </summary>
        public string Voltage
        {
            get { return GetAttributeValue("Voltage"); }
            set
            {
                SetAttributeValue("Voltage", value);
            }
        }

        /// <summary>
        /// Gets or sets the usage.
        /// </summary>
        public string Usage
        {
            get { return GetAttributeValue("Usage"); }
            set
            {
                SetAttributeValue("Usage", value);
            }
        }

        /// <summary>
        /// Gets or sets the clock.
        /// </summary>
        public string Clock
        {
            get { return GetAttributeValue("Clock"); }
            set
            {
                SetAttributeValue("Clock", value);
            }
        }

        /// <summary>
        /// Gets or sets the memory.
        /// </summary>
        public string Memory
        {
            get { return GetAttributeValue("Memory"); }
            set
            {
                SetAttributeValue("Memory", value);
            }
        }

        /// <summary>
        /// Gets or sets the temperature.
        /// </summary>
        public string Tempture
        {
            get { return GetAttributeValue("C"); }
            set
            {
                SetAttributeValue("C", value);
            }
        }

        /// <summary>
        /// Gets or sets the FanSpeed.
        /// </summary>
        public string FanSpeed
        {
            get { return GetAttributeValue("Fan"); }
            set
            {
                SetAttributeValue("Fan", value);
            }
        }

        /// <summary>
        /// Gets or sets the FanIsSupport.
        /// </summary>
        public string FanIsSupport
        {
            get { return GetAttributeValue("FanIsSupport"); }
            set
            {
                SetAttributeValue("FanIsSupport", value);
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public string Status
        {
            get { return GetAttributeValue("Status"); }
            set
            {
                SetAttributeValue("Status", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is enabled.
        /// </summary>
        public string IsEnabled
        {
            get { return GetAttributeValue("IsEnabled"); }
            set
            {
                SetAttributeValue("IsEnabled", value);
            }
        }

        /// <summary>
        /// Gets or sets the SplendidWithEyeCare.
        /// </summary>
        public string SplendidWithEyeCare
        {
            get { return GetAttributeValue("EyeCare"); }
            set
            {
                SetAttributeValue("EyeCare", value);
            }
        }

        /// <summary>
        /// Gets or sets the OCMemMax.
        /// </summary>
        public string OCMemMax
        {
            get { return GetAttributeValue("OCMemMax"); }
            set
            {
                SetAttributeValue("OCMemMax", value);
            }
        }

        /// <summary>
        /// Gets or sets the OCMemMin.
        /// </summary>
        public string OCMemMin
        {
            get { return GetAttributeValue("OCMemMin"); }
            set
            {
                SetAttributeValue("OCMemMin", value);
            }
        }

        /// <summary>
        /// Gets or sets the OCClkMax.
        /// </summary>
        public string OCClkMax
        {
            get { return GetAttributeValue("OCClkMax"); }
            set
            {
                SetAttributeValue("OCClkMax", value);
            }

        }

        /// <summary>
        /// Gets or sets the OCClkMin.
        /// </summary>
        public string OCClkMin
        {
            get { return GetAttributeValue("OCClkMin"); }
            set
            {
                SetAttributeValue("OCClkMin", value);
            }
        }

        /// <summary>
        /// Gets or sets the support TurboGear mode.
        /// </summary>
        public int SupportTurboGearMode
        {
            get
            {
                int spu_mode = 0;
                string parse_spu_mode = GetAttributeValue("SupportTG");
                if (string.IsNullOrEmpty(parse_spu_mode) == false)
                {
                    int map_number;
                    if (int.TryParse(parse_spu_mode, out map_number)) { spu_mode = map_number; }
                }
                return spu_mode;
            }
            set
            {
                SetAttributeValue("SupportTG", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the real TurboGear mode.
        /// </summary>
        public int RealTurboGearMode
        {
            get
            {
                int spu_mode = 0;
                string parse_spu_mode = GetAttributeValue("RealTurboGearMode");
                if (string.IsNullOrEmpty(parse_spu_mode) == false)
                {
                    int map_number;
                    if (int.TryParse(parse_spu_mode, out map_number)) { spu_mode = map_number; }
                }
                return spu_mode;
            }
            set
            {
                SetAttributeValue("RealTurboGearMode", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the ProcessorName.
        /// </summary>
        public string ProcessorName
        {
            get { return GetAttributeValue("CPU"); }
            set
            {
                SetAttributeValue("CPU", value);
            }
        }

        /// <summary>
        /// Gets or sets the UserName.
        /// </summary>
        public string UserName
        {
            get { return GetAttributeValue("UN"); }
            set
            {
                SetAttributeValue("UN", value);
            }
        }

        /// <summary>
        /// Gets or sets the produce model.
        /// </summary>
        public string ProduceModel
        {
            get { return GetAttributeValue("PM"); }
            set
            {
                SetAttributeValue("PM", value);
            }
        }

        /// <summary>
        /// Gets or sets the GPUHardware Information.
        /// </summary>
        public string GPUHardwareInformation
        {
            get { return GetAttributeValue("GPU"); }
            set
            {
                SetAttributeValue("GPU", value);
            }
        }

        /// <summary>
        /// Gets or sets the Disk Information.
        /// </summary>
        public string DiskInformation
        {
            get { return GetAttributeValue("DI"); }
            set
            {
                SetAttributeValue("DI", value);
            }
        }

        /// <summary>
        /// Gets or sets the Memory Information.
        /// </summary>
        public string MemoryInformation
        {
            get { return GetAttributeValue("MI"); }
            set
            {
                SetAttributeValue("MI", value);
            }
        }

        /// <summary>
        /// Gets or sets the TurboGear version.
        /// </summary>
        public string TurboGearVersion
        {
            get { return GetAttributeValue("TGV"); }
            set
            {
                SetAttributeValue("TGV", value);
            }
        }

        /// <summary>
        /// Gets or sets the ELVAVEL Gaming center version.
        /// </summary>
        public string ELVAVELGaminCenterVersion
        {
            get { return GetAttributeValue("GCV"); }
            set
            {
                SetAttributeValue("GCV", value);
            }
        }
    }
}
