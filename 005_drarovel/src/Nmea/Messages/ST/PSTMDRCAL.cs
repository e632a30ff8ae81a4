namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Sent when displaying calibration status.
	/// $PSTMDRCAL,t,Calibassessment[,GyroStatus]
	/// </summary>
	public class PSTMDRCAL : Message
	{
		/// <summary>
		/// Gets or sets a value indicating whether the DR is calibrated.
		/// </summary>
		public Boolean DRCalib { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the odometer is calibrated.
		/// </summary>
		public Boolean OdoCalib { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the gyro gain is calibrated.
		/// </summary>
		public Boolean GyroGainCalib { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the gyro offset is calibrated.
		/// </summary>
		public Boolean GyroOffsetCalib { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the z-axis gyro is calibrated.
		/// </summary>
		public Boolean Gyro_z_axis { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the y-axis gyro is calibrated.
		/// </summary>
		public Boolean Gyro_y_axis { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the x-axis gyro is calibrated.
		/// </summary>
		public Boolean Gyro_x_axis { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the z-axis accelerometer is calibrated.
		/// </summary>
		public Boolean Acc_z_axis { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the y-axis accelerometer is calibrated.
		/// </summary>
		public Boolean Acc_y_axis { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the x-axis accelerometer is calibrated.
		/// </summary>
		public Boolean Acc_x_axis { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the roll installation angle is calibrated.
		/// </summary>
		public Boolean RollInstallationAngle { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the pitch installation angle is calibrated.
		/// </summary>
		public Boolean PitchInstallationAngle { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the gyroscope is calibrated.
		/// </summary>
		public Boolean GyroIntegrity { get; set; }

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// The first four flags are mandatory, so fewer than five fragments throws.
			DRCalib = ParserUtils.ParseBool(pieces[1]);
			OdoCalib = ParserUtils.ParseBool(pieces[2]);
			GyroGainCalib = ParserUtils.ParseBool(pieces[3]);
			GyroOffsetCalib = ParserUtils.ParseBool(pieces[4]);
			// The optional status field only exists on some sentences. When it is absent, the
			// per-axis flags keep their previous values, false on a new object.
			if (pieces.Length > 5)
			{
				// Bits 0..7 of one hex field, lowest bit first. With "05", bits 0 and 2 are set,
				// so the z and x gyro flags are true.
				Gyro_z_axis = ParserUtils.ParseShortHexaBit(pieces[5], 0);
				Gyro_y_axis = ParserUtils.ParseShortHexaBit(pieces[5], 1);
				Gyro_x_axis = ParserUtils.ParseShortHexaBit(pieces[5], 2);
				Acc_z_axis = ParserUtils.ParseShortHexaBit(pieces[5], 3);
				Acc_y_axis = ParserUtils.ParseShortHexaBit(pieces[5], 4);
				Acc_x_axis = ParserUtils.ParseShortHexaBit(pieces[5], 5);
				RollInstallationAngle = ParserUtils.ParseShortHexaBit(pieces[5], 6);
				PitchInstallationAngle = ParserUtils.ParseShortHexaBit(pieces[5], 7);
				// GyroIntegrity can only be present after the status field, so its check is nested
				// inside.
				if (pieces.Length > 6)
				{
					GyroIntegrity = ParserUtils.ParseBool(pieces[6]);
				}
			}
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Always lists all thirteen flags, including optional ones left false when their
			// fields were missing.
			return new object[] {
				DRCalib.ToString(CultureInfo.InvariantCulture),
				OdoCalib.ToString(CultureInfo.InvariantCulture),
				GyroGainCalib.ToString(CultureInfo.InvariantCulture),
				GyroOffsetCalib.ToString(CultureInfo.InvariantCulture),
				Gyro_z_axis.ToString(CultureInfo.InvariantCulture),
				Gyro_y_axis.ToString(CultureInfo.InvariantCulture),
				Gyro_x_axis.ToString(CultureInfo.InvariantCulture),
				Acc_z_axis.ToString(CultureInfo.InvariantCulture),
				Acc_y_axis.ToString(CultureInfo.InvariantCulture),
				Acc_x_axis.ToString(CultureInfo.InvariantCulture),
				RollInstallationAngle.ToString(CultureInfo.InvariantCulture),
				PitchInstallationAngle.ToString(CultureInfo.InvariantCulture),
				GyroIntegrity.ToString(CultureInfo.InvariantCulture)
			};
		}
	}
}
