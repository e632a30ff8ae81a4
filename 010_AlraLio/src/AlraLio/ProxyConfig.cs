using System;
using System.Net;


namespace AlraLio
{
	/// <summary>
	/// Utility class used to read / store Proxy configuration which is used for an internet connection
	/// Proxy configuration is backup in AlraLio' configuration file (user file only)
	/// </summary>
	public static class ProxyConfig
	{
		/// <summary>
		/// Definition of different kinds of proxy settings
		/// </summary>
		public enum ProxyType
		{
			/// <summary>
			/// No Proxy : direct internet connection
			/// </summary>
			NO_PROXY = 0,
			/// <summary>
			/// Use System Proxy settings
			/// </summary>
			SYSTEM_PROXY = 1,
			/// <summary>
			/// Use a User/Defined Proxy settings, define in ProxyConfig class
			/// </summary>
			USER_DEFINED = 2
		}

		/// <summary>
		/// Proxy Address
		/// </summary>
		public static string Address
		{
			get { return AlraLio.AppSettings.Settings.User.ProxyAddress; }
			set { AlraLio.AppSettings.Settings.User.ProxyAddress = value; }
		}

		/// <summary>
		/// Proxy username
		/// </summary>
		public static string Username
		{
			get { return AlraLio.AppSettings.Settings.User.ProxyUserId; }
			set { AlraLio.AppSettings.Settings.User.ProxyUserId = value; }
		}

		/// <summary>
		/// Proxy password
		/// </summary>
		public static string Password
		{
			get { return AlraLio.AppSettings.Settings.User.ProxyUserPwd; }
			set { AlraLio.AppSettings.Settings.User.ProxyUserPwd = value; }
		}

		/// <summary>
		/// Indicates if proxy settings use user/password
		/// </summary>
		public static bool UseCredentials
		{
			get { return AlraLio.AppSettings.Settings.User.ProxyUseCredentials; }
			set { AlraLio.AppSettings.Settings.User.ProxyUseCredentials = value; }
		}

		/// <summary>
		/// Indicates if proxy username/password must be stored in Config file
		/// </summary>
		public static bool SaveCredentials
		{
			get { return AlraLio.AppSettings.Settings.User.ProxySaveCredentials; }
			set { AlraLio.AppSettings.Settings.User.ProxySaveCredentials = value; }
		}

		/// <summary>
		/// Type of proxy being configured
		/// </summary>
		public static ProxyType Type
		{
			get { return AlraLio.AppSettings.Settings.User.ProxyType; }
			set { AlraLio.AppSettings.Settings.User.ProxyType = value; }
		}

		/// <summary>
		/// Indicates if proxy ignores local resources
		/// </summary>
		public static bool BypassOnLocal
		{
			get { return AlraLio.AppSettings.Settings.User.ProxyBypassOnLocal; }
			set { AlraLio.AppSettings.Settings.User.ProxyBypassOnLocal = value; }
		}

		/// <summary>
		/// Gets a System.Net.ICredentials object containing current credentials
		/// </summary>
		/// <returns>Credentials object</returns>
		public static ICredentials GetCredentialsObject()
		{
			// Username and password are read from user settings on each call, so changes take
			// effect on the next proxy built.
			return new System.Net.NetworkCredential(ProxyConfig.Username, ProxyConfig.Password);
		}

		/// <summary>
		/// Gets a System.Net.IWebProxy object containing the proxy settings defined in this class
		/// </summary>
		/// <returns>Proxy object, null if problem</returns>
		public static IWebProxy GetWebProxyObject(string uri = "")
		{
			// Returning null means no proxy is set, so callers must treat null as a direct
			// connection.
			IWebProxy proxy = null; //default : not set

			switch (ProxyConfig.Type)
			{
				// Any unknown stored value falls through to NO_PROXY, so a bad setting never
				// throws here.
				default:
				case ProxyType.NO_PROXY:
					// nothing needed, direct internet connection
					break;
				case ProxyType.SYSTEM_PROXY:
					proxy = WebRequest.GetSystemWebProxy();

					// With a target uri that the system proxy does not bypass, the system proxy is
					// resolved for that uri and wrapped in a fixed WebProxy with no bypass list, so
					// the credentials below apply to the resolved address.
					if (uri != null && uri != "" && !proxy.IsBypassed(new Uri(uri)))
						proxy = new WebProxy(proxy.GetProxy(new Uri(uri)), true, new string[0]);

					// use defined credentials ?
					if (ProxyConfig.UseCredentials == true)
						proxy.Credentials = ProxyConfig.GetCredentialsObject();
					else
                    {
                        // try to use default credentials
						if (proxy is WebProxy)
						{
							((WebProxy)proxy).UseDefaultCredentials = true;
                        }
                        else // custom firmwrk
                        {
                            // The system proxy object is not a WebProxy here, so default network
                            // credentials are assigned directly instead of through
                            // UseDefaultCredentials.
                            proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                        }
                    }

					break;
				case ProxyType.USER_DEFINED:
					// The address string is passed as is; an empty or malformed address makes this
					// method return null.
					try { proxy = new WebProxy(ProxyConfig.Address); }
					catch (UriFormatException) { return null; }
					// Credentials are always attached for a user-defined proxy, even when
					// UseCredentials is false.
					proxy.Credentials = ProxyConfig.GetCredentialsObject();

					if (proxy is WebProxy)
						((WebProxy)proxy).BypassProxyOnLocal = ProxyConfig.BypassOnLocal;
					break;
			}

			return proxy;
		}
	}
}
