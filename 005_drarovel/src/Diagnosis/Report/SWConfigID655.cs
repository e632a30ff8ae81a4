namespace drarovel.Diagnosis.Report
{

    /// <summary>
    /// GPIOAlternateFunction-	GPIO Alternate Function that must be set for reverse pin.
    /// DRData.GpioAPort.GPIOSel- GPIO selection that should be connected to Reverse Gear cable.
    /// </summary>
    class SWConfigID655 : SWConfigBlock
    {
        public SWConfigID655()
            : base(655, 10)
        {
        }

        /// <summary>
        /// The odometer GPIO fields mirror the reverse gear ones one byte lower: the odometer
        /// alternate function reads bits 22-23 and the odometer GPIO selection reads bits 16-21.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("ReverseGearGPIOAlternateFunction", new SWConfigBitDescriptor(30, 2));
            IndexDictionary.Add("ReverseGearGPIOselection", new SWConfigBitDescriptor(24, 6));
            IndexDictionary.Add("OdometerGPIOAlternateFunction", new SWConfigBitDescriptor(22, 2));
            IndexDictionary.Add("OdometerGPIOselection", new SWConfigBitDescriptor(16, 6));
            
            // An 11-bit coefficient in bits 5-15, sitting just above the five single-bit enable
            // flags in bits 0-4.
            IndexDictionary.Add("OvsTCoefficient", new SWConfigBitDescriptor(5, 11));

            IndexDictionary.Add("EnableGyroInversion", new SWConfigBitDescriptor(4));
            IndexDictionary.Add("EnableReverseGearInversion", new SWConfigBitDescriptor(3));
            IndexDictionary.Add("EnableGyroGainInitialization", new SWConfigBitDescriptor(2));
            IndexDictionary.Add("EnableGyroOffsetInitialization", new SWConfigBitDescriptor(1));
            IndexDictionary.Add("EnableOdoScaleInitialization", new SWConfigBitDescriptor(0));
        }
    }
}
