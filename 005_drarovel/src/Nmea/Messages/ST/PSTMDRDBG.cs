namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Gets a DR debug message.
	/// $PSTMDRDBG,t,MOD,MSG,DATATYPE,DATA1[,DATA2,,,,DATA3,,,,DATA4]
	/// </summary>
	public class PSTMDRDBG : Message
	{
		/// <summary>
		/// Maps the message kind to one bit flag, which PSTMDRDBG_Group uses as its bucket key.
		/// </summary>
		public int MaskMessage
		{
			get
			{
				switch (Message)
				{
					case IdentifierMessage.STATE_ESTIMATION:
						return (int) IdentifierMessageMask.STATE_ESTIMATION;
					case IdentifierMessage.MEASURE:
						return (int) IdentifierMessageMask.MEASURE;
					default:
						return (int) IdentifierMessageMask.INVALID;
				}
			}
		}

		/// <summary>
		/// Set to INVALID when parsing fails.
		/// </summary>
		public virtual IdentifierMessage Message { get; protected set; }

		public virtual Int32 DataType { get; protected set; }

		public virtual IdentifierModule Module { get; protected set; }

		public List<String> Parameters { get; protected set; }

		/// <summary>
		/// Mapping INT ID Module to Enum IdentifierModule.
		/// </summary>
		Dictionary<Int32, IdentifierModule> DIdentifierModule = new Dictionary<int, IdentifierModule>()
		{
			{ 0, IdentifierModule.AHRS },
			{ 1, IdentifierModule.VELOCITY_COMPUTER },
			{ 2, IdentifierModule.POSITION_COMPUTER }
		};


		/// <summary>
		/// Mapping String ID Message to Enum IdentifierMessage.
		/// </summary>
		Dictionary<string, IdentifierMessage> DIdentifierMessage = new Dictionary<string, IdentifierMessage>()
		{
			{ "S", IdentifierMessage.STATE_ESTIMATION },
			{ "M", IdentifierMessage.MEASURE	},
		};

		/// <summary>
		/// Mapping INT ID DataType to Enum EstimationDataType.
		/// </summary>
		Dictionary<Int32, EstimationDataType> DEstimationDataType = new Dictionary<int, EstimationDataType>()
		{
			{ 0, EstimationDataType.Pitch },
			{ 1, EstimationDataType.Roll },
			{ 2, EstimationDataType.Yaw },
			{ 3, EstimationDataType.Gyro_x_axis_bias },
			{ 4, EstimationDataType.Gyro_y_axis_bias },
			{ 5, EstimationDataType.Gyro_z_axis_bias },
			{ 6, EstimationDataType.Gyro_x_axis_sensitivity },
			{ 7, EstimationDataType.Gyro_y_axis_sensitivity },
			{ 8, EstimationDataType.Gyro_z_axis_sensitivity },
			{ 9, EstimationDataType.Gyro_x_axis_bias_thermal_drift },
			{ 10, EstimationDataType.Gyro_y_axis_bias_thermal_drift },
			{ 11, EstimationDataType.Gyro_z_axis_bias_thermal_drift },
			{ 12, EstimationDataType.Accelerometer_x_axis_bias },
			{ 13, EstimationDataType.Accelerometer_y_axis_bias },
			{ 14, EstimationDataType.Accelerometer_z_axis_bias },
			{ 15, EstimationDataType.Accelerometer_z_axis_sensitivity },
			{ 16, EstimationDataType.Lat },
			{ 17, EstimationDataType.Lon },
			{ 18, EstimationDataType.Speed }
		};

		/// <summary>
		/// Mapping INT ID DataType to Enum MeasureDataType.
		/// </summary>
		Dictionary<Int32, MeasureDataType> DMeasureDataType = new Dictionary<int, MeasureDataType>()
		{
			{ 0, MeasureDataType.Pitch },
			{ 1, MeasureDataType.Roll },
			{ 2, MeasureDataType.Yaw },
			{ 3, MeasureDataType.Gyro_x_axis_data },
			{ 4, MeasureDataType.Gyro_y_axis_data },
			{ 5, MeasureDataType.Gyro_z_axis_data },
			{ 6, MeasureDataType.Accelerometer_x_axis_bias },
			{ 7, MeasureDataType.Accelerometer_y_axis_bias },
			{ 8, MeasureDataType.Accelerometer_z_axis_bias },
			{ 9, MeasureDataType.Lat },
			{ 10, MeasureDataType.Lon },
			{ 11, MeasureDataType.Speed }
		};

		/// <summary>
		/// Parses a sentence (not using regex to have a safer alternative just in case regexes just don't work).
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// Fields are read in order, so a failure partway leaves the earlier ones set and the
			// later ones at their previous values.
			try
			{
				DataType = ParserUtils.ParseInt(pieces[(int)PARAMETER_ID.DATA_TYPE]);
				// Only "S" and "M" are mapped. Any other text throws, and the catch below marks
				// Message as INVALID.
				Message = DIdentifierMessage[pieces[(int)PARAMETER_ID.MESSAGE_TYPE]];
				Module = DIdentifierModule[ParserUtils.ParseInt(pieces[(int)PARAMETER_ID.MODULE])];
				// Everything from DATA1 onward goes into Parameters, however many fields follow.
				Parameters = new List<String>(pieces.Length - (int)PARAMETER_ID.DATA1);
				for (int i = (int)PARAMETER_ID.DATA1; i < pieces.Length; i++)
					Parameters.Add(pieces[i]);
			}
			catch (Exception)
			{
				Message = IdentifierMessage.INVALID;
				Parameters = new List<String>();
			}
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Parameters stays null if Parse was never called, so this would then
			// throw.
			var l = new List<Object>(4 + Parameters.Count) { Module, Message, DataType };
			l.AddRange(Parameters);
			return l.ToArray();
		}

		/// <summary>
		/// Gets the first data.
		/// </summary>
		/// <returns>The first data.</returns>
		public string Data1() => Parameters[0];



		#region ENUM

		/// MOD field enum
		public enum IdentifierModule : Int32
		{
			AHRS,                                   /* AHRS */
			VELOCITY_COMPUTER,                      /* Velocity computer */
			POSITION_COMPUTER                       /* Position computer */
		}

		/// MSG field enum
		public enum IdentifierMessage : Int32
		{
			STATE_ESTIMATION,
			MEASURE,
			INVALID
		}

		/// <summary>
		/// Bit flags for the high bits, so they never overlap small enum values.
		/// </summary>
		public enum IdentifierMessageMask : Int32
		{
			/// <summary>
			/// 0x80000000 does not fit a positive Int32, so unchecked lets it wrap to int.MinValue.
			/// </summary>
			STATE_ESTIMATION	= unchecked((Int32)0x80000000),
			MEASURE				= unchecked((Int32)0x40000000),
			INVALID				= unchecked((Int32)0x20000000),

			/// <summary>
			/// All three flag bits combined, which is 0xE0000000.
			/// </summary>
			MASK = STATE_ESTIMATION | MEASURE | INVALID
		}

		/// DATA_TYPE field enum for SE mode ($PSTMDRDBG,1,S)
		public enum EstimationDataType
		{
			Pitch,                          /* SE pitch (degree) */
			Roll,                           /* SE roll (degree) */
			Yaw,                            /* SE yaw (degree) */
			Gyro_x_axis_bias,               /* gyro x-axis bias */
			Gyro_y_axis_bias,               /* gyro y-axis bias */
			Gyro_z_axis_bias,               /* gyro z-axis bias */
			Gyro_x_axis_sensitivity,        /* gyro x-axis sensitivity */
			Gyro_y_axis_sensitivity,        /* gyro y-axis sensitivity */
			Gyro_z_axis_sensitivity,        /* gyro z-axis sensitivity */
			Gyro_x_axis_bias_thermal_drift, /* gyro x-axis bias thermal drift */
			Gyro_y_axis_bias_thermal_drift, /* gyro y-axis bias thermal drift */
			Gyro_z_axis_bias_thermal_drift, /* gyro z-axis bias thermal drift */
			Accelerometer_x_axis_bias,      /* accelerometer x-axis bias */
			Accelerometer_y_axis_bias,      /* accelerometer y-axis bias */
			Accelerometer_z_axis_bias,      /* accelerometer z-axis bias */
			Accelerometer_z_axis_sensitivity,/* accelerometer sensitivity */
			Lat,                     /* SE lat (deg in DDXXYY format) */
			Lon,                     /* SE lon (deg in DDDXXYY format) */
			Speed,                    /* SE speed (in km/s) */
		};

		/// DATA_TYPE field enum for Measure mode (PSTMDRDBG,2,M)
		public enum MeasureDataType
		{
			Pitch,                          /* Measured pitch (degree) */
			Roll,                           /* Measured roll (degree) */
			Yaw,                            /* Measured yaw (degree) */
			Gyro_x_axis_data,               /* gyro x-axis data */
			Gyro_y_axis_data,               /* gyro y-axis data */
			Gyro_z_axis_data,               /* gyro z-axis data */
			Accelerometer_x_axis_bias,      /* accelerometer x-axis bias */
			Accelerometer_y_axis_bias,      /* accelerometer y-axis bias */
			Accelerometer_z_axis_bias,      /* accelerometer z-axis bias */
			Lat,                     /* Latitude (deg in DDXXYY format) */
			Lon,                     /* Longitude (deg in DDDXXYY format) */
			Speed,                    /* Speed (in km/s) */
		};

		/// <summary>
		/// Fragment positions in the split sentence. Index 0 is the command itself.
		/// </summary>
		enum PARAMETER_ID
		{
			COMMAND,
			MODULE,
			MESSAGE_TYPE,
			DATA_TYPE,
			DATA1,
			DATA2,
			DATA3,
			DATA4,
			LAST
		}
		#endregion
	}
}
