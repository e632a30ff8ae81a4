/*
 * Encrypts text to base 64 AES cipher and decrypts it back. Each call builds a fresh Aes object
 * from the CryptoParam, so cipher only decrypts under an encryptor with an equal secret, salt and
 * round count.
 */
#region usages

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

#endregion usages

namespace AlraLio.Crypto
{
	/// <summary>
	/// AES encryptor: the key and IV are derived from the CryptoParam (PBKDF2), the cipher is
	/// written in base 64.
	/// </summary>
	public class AesEncryptor : IEncryptor
	{
		private readonly CryptoParam _param;

		public AesEncryptor(CryptoParam param)
		{
			_param = param;
		}

		public CryptoParam Param
		{
			get { return _param; }
		}

		private Aes CreateAes()
		{
			Aes aes = Aes.Create();
			using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(_param.Secret, _param.Salt, _param.Iterations))
			{
				// The key is the first 32 derived bytes and the IV the next 16. This order must
				// hold, because GetBytes continues one byte stream.
				aes.Key = derive.GetBytes(32);
				aes.IV = derive.GetBytes(16);
			}
			return aes;
		}

		public string encrypt(string cleartext)
		{
			using (Aes aes = CreateAes())
			using (ICryptoTransform transform = aes.CreateEncryptor())
			{
				byte[] clear = Encoding.UTF8.GetBytes(cleartext);
				return Convert.ToBase64String(transform.TransformFinalBlock(clear, 0, clear.Length));
			}
		}

		public string decrypt(string cipher)
		{
			using (Aes aes = CreateAes())
			using (ICryptoTransform transform = aes.CreateDecryptor())
			{
				byte[] data = Convert.FromBase64String(cipher);
				return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
			}
		}
	}
}
