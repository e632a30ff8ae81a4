namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// GIS Activation flag. The GIS flag, mask, modifies the behavior of the Gyro_GNSS state update in the DrFlt_KalmanUpdate function depending whether the flag is 1 or 0 respectively.\nLC Low confidence Gyro Bias convergence logic. If the LC flag is set to 1 in software configuration, DrFlt_KalmanUpdate() will set LC flag to 0 if it has converged its bias below a certain level during the first ignition cycle.\nDRNVMCarStopped - Mask to enable or disable using the Non-volatile memory car stopped logic to indicate that the car is stopped.\n3DDR - 3D Dead reckoning configuration mask introduced to 3D accelerometer. If this mask is enabled, the firmware would expect 3D value of accelerometer and compute linearized acceleration so as improve the accuracy of the computed pitch from the accelerometer.\nGTD- Gyro Tilt Detection- Used to enable integration of Gyro data to compute tilt, and also compute linearized acceleration. \n•	MMFB- Multimode feedback, when enabled it is possible to feedback odometer from external and integrated sensors.\nVFB- Feedback measurement flag, Odometer or vehicle speed feedback estimation. The flag enables retrieving the feedback measurements from Integrated Dead Reckoning and externally from the on-board Odometer.\nAutoTLT- Flag for deciding whether the auto tilt compensation algorithm is enabled\nOvsTCal-	Over Temperature calibration Enable Zero Research Offset\nOfsSC*-	Used to zero research offset, computed using offset sample count.\nGainL- Low the confidence on the computed gain. Possible options are high/low.\nOfsL- Low the confidence on the computed offset. Possible options are high/low.\nOdoL- Low confidence on the auto-detected Odometer Scale Factor. Odometer search modes include SRATE, RESET and LRATE.
    /// </summary>
    class SWConfigID667 : SWConfigBlock
    {
        public SWConfigID667()
            : base(667, 10)
        {
        }

        public override void InitializeIndexDictionary()
        {
            // Three flags sit in the top bits 29-31 and the rest in bits 0-10; bits 11-28 are not
            // decoded. OvsTCal is the only two-bit field, in bits 4-5.
            IndexDictionary.Add("GIS", new SWConfigBitDescriptor(31));
            IndexDictionary.Add("LC", new SWConfigBitDescriptor(30));
            IndexDictionary.Add("DRNVMCarStopped", new SWConfigBitDescriptor(29));
            IndexDictionary.Add("3DDR", new SWConfigBitDescriptor(10));
            IndexDictionary.Add("GTD", new SWConfigBitDescriptor(9));
            IndexDictionary.Add("MMFB", new SWConfigBitDescriptor(8));
            IndexDictionary.Add("VFB", new SWConfigBitDescriptor(7));
            IndexDictionary.Add("AutoTLT", new SWConfigBitDescriptor(6));
            IndexDictionary.Add("OvsTCal", new SWConfigBitDescriptor(4, 2));
            IndexDictionary.Add("OfsSC", new SWConfigBitDescriptor(3));
            IndexDictionary.Add("GainL", new SWConfigBitDescriptor(2));            
            IndexDictionary.Add("OfsL", new SWConfigBitDescriptor(1));
            IndexDictionary.Add("OdoL", new SWConfigBitDescriptor(0));
        }
    }
}
