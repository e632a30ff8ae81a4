#region usages

using System;

#endregion usages

namespace AlraLio.Crypto
{
	/// <summary>
	/// Parameters used when encrypting: the secret the key is derived from, its salt and the
	/// number of derivation rounds.
	/// </summary>
	public class CryptoParam
	{
		public CryptoParam(string secret, byte[] salt, int iterations)
		{
			Secret = secret;
			Salt = salt;
			Iterations = iterations;
		}

		public string Secret { get; private set; }

		public byte[] Salt { get; private set; }

		public int Iterations { get; private set; }
	}
}
