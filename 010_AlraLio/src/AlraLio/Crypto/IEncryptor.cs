#region usages


#endregion usages

namespace AlraLio.Crypto
{
	/// <summary>
	/// Represents an object that can encrypt.
	/// </summary>
	public interface IEncryptor
	{

		/// <summary>
		/// Encrypt the string.
		/// </summary>
		/// <param name="cleartext">the text to encrypt</param>
		/// <returns>the encrypted string</returns>
		string encrypt(string cleartext);

		/// <summary>
		/// Decrypt the string.
		/// </summary>
		/// <param name="cipher">text to decrypt</param>
		/// <returns>clear text</returns>
		string decrypt(string cipher);

		/// <summary>
		/// Get the parameters used when encrypting.
		/// </summary>
		/// <returns>the parameters</returns>
		CryptoParam Param { get; }

    }
}
