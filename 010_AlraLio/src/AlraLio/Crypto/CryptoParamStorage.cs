#region usages

using System;
using System.Text;

#endregion usages

namespace AlraLio.Crypto
{
	/// <summary>
	/// Gives the encryptor of the passwords kept in the user settings file; its key is bound to
	/// the user and the machine.
	/// </summary>
	public static class CryptoParamStorage
	{
		private const int ITERATIONS = 1000;

		public static IEncryptor PasswordEncryptor()
		{
			string secret = Environment.UserName + "@" + Environment.MachineName;
			byte[] salt = Encoding.UTF8.GetBytes("AlraLio.UserSettings");
			return new AesEncryptor(new CryptoParam(secret, salt, ITERATIONS));
		}
	}
}
