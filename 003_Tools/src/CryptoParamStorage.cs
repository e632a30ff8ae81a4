using System;

namespace Tools
{
    /// <summary>
    /// Encryption of the secrets kept in the settings files (the proxy password), with the
    /// storage key of CryptorEngine.
    /// </summary>
    public static class CryptoParamStorage
    {
        public static StorageEncryptor PasswordEncryptor()
        {
            return new StorageEncryptor(CryptorEngine.SECRET_KEY_COLLECTION.CUST2STORAGE);
        }

        /// <summary>
        /// Encrypts to and decrypts from Base64 text with one CryptorEngine key. Like
        /// CryptorEngine, a failure gives an empty string.
        /// </summary>
        public class StorageEncryptor
        {
            private CryptorEngine.SECRET_KEY_COLLECTION Key;

            public StorageEncryptor(CryptorEngine.SECRET_KEY_COLLECTION key)
            {
                Key = key;
            }

            public string encrypt(string cleartext)
            {
                return CryptorEngine.Encrypt(cleartext, true, Key);
            }

            public string decrypt(string cipher)
            {
                return CryptorEngine.Decrypt(cipher, true, Key);
            }
        }
    }
}
