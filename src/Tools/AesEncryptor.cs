using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MeldaLin.Tools
{
    /// <summary>
    /// Encrypts the passwords stored in the registry with AES. The text is Base64 of the random IV
    /// followed by the cipher.
    /// </summary>
    public static class AesEncryptor
    {
        /// <summary>
        /// The key of the addin
        /// </summary>
        private static readonly byte[] _key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("MeldaLin.OutlookAddIn.Accounts"));

        /// <summary>
        /// Encrypts the text; null or empty is returned as it is.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }

            using (Aes aes = Aes.Create())
            using (MemoryStream stream = new MemoryStream())
            {
                aes.Key = _key;
                stream.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream cryptoStream = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                    cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                }
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Decrypts a text made by Encrypt; null or empty is returned as it is.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }

            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(cipherBytes, iv, iv.Length);
                aes.IV = iv;
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipherBytes, aes.IV.Length, cipherBytes.Length - aes.IV.Length));
            }
        }
    }
}
