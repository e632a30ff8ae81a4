using System;
using System.Reflection;

namespace drarovel
{
	/// <summary>
	/// Additional library information.
	/// </summary>
	public static class Info
	{
		/// <summary>
		/// Gets the version number of the library.
		/// </summary>
		/// <value>The version numbers string.</value>
		public static string AssemblyVersion
		{ 
			get
			{
				return Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether application should work in stand-alone mode.
		/// </summary>
		public static bool StandAloneVersion
		{
			// Defaults to false until set.
			get;
			set;
		}
	}
}
