/*
 * Encrypts and decrypts strings with Triple DES in ECB mode with PKCS7 padding, picking one of
 * three fixed secrets by enum value. Encrypt turns UTF-8 text into Base64 ciphertext and Decrypt
 * reverses it, so a string round-trips only when both calls use the same secret and the same
 * useHashing flag. With hashing, the 16-byte MD5 digest of the secret is the key. Without it, the
 * secret's raw UTF-8 bytes are the key. Both methods swallow every exception and return an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

namespace Tools
{
    public class CryptorEngine
    {
        public enum SECRET_KEY_COLLECTION { CUST2SUPPORT, SUPPORT2CUST, CUST2STORAGE};
        protected const string SecretKeyCustToSupport = "CUST_TO_SUPPORT_KEY_HERE";
        protected const string SecretKeySupportToCust = "SUPPORT_TO_CUST_KEY_HERE";
        protected const string SecretKeyCustToStorage = "CUST_TO_STORAGE_KEY_HERE";

        /// <summary>
        /// Holds one entry per enum member, so the lookups in Encrypt and Decrypt find a secret for
        /// every defined value. A value cast from outside the enum throws KeyNotFoundException,
        /// which is caught and turned into an empty result.
        /// </summary>
        private static Dictionary<SECRET_KEY_COLLECTION, String> DSkey = new Dictionary<SECRET_KEY_COLLECTION,String>()
        {
            { SECRET_KEY_COLLECTION.CUST2SUPPORT, SecretKeyCustToSupport },
            { SECRET_KEY_COLLECTION.SUPPORT2CUST, SecretKeySupportToCust },
            { SECRET_KEY_COLLECTION.CUST2STORAGE, SecretKeyCustToStorage }
        };
        public static string Encrypt(string toEncrypt, bool useHashing, SECRET_KEY_COLLECTION skc)
        {
            try
            {
                byte[] keyArray;
                byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
                string key = DSkey[skc];
                if (useHashing)
                {
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));

                    hashmd5.Clear();
                }
                else
                    keyArray = Encoding.UTF8.GetBytes(key);
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = keyArray;
                // ECB encrypts each 8-byte block on its own with no IV. Equal plaintext under the
                // same key therefore always gives equal ciphertext, and Decrypt needs nothing but
                // the key.
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tdes.CreateEncryptor();
                // PKCS7 pads the input to the next multiple of 8 bytes. For example, 5 input bytes
                // give 8 output bytes and 12 Base64 characters, and 8 input bytes give 16 output
                // bytes and 24 characters.
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                tdes.Clear();
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
            catch (Exception) { }
            return "";

        }

        public static string Decrypt(string cipherString, bool useHashing, SECRET_KEY_COLLECTION skc)
        {
            try
            {
                byte[] keyArray;
                // Malformed Base64 throws here and ends in the empty-string return.
                byte[] toEncryptArray = Convert.FromBase64String(cipherString);
                string key = DSkey[skc];
                if (useHashing)
                {
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));

                    hashmd5.Clear();
                }
                else
                    keyArray = Encoding.UTF8.GetBytes(key);

                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = keyArray;
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tdes.CreateDecryptor();
                // With the wrong secret or hashing flag, the padding check on the last block
                // typically fails and throws, so the caller gets an empty string instead of
                // garbage.
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                tdes.Clear();
                return Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception) { return ""; }
        }

    }
}
