using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PasswordCrypto
{
    /// <summary>
    /// Password based encryption of strings (AES, key and IV derived from the password with a random salt).
    /// </summary>
    internal static class PasswordCipher
    {
        /// <summary>The key shared with the password web service, which sends its passwords encrypted with it.</summary>
        private const string StoredKey = "Fenladex|PasswordService";

        private const int SaltSize = 16;

        /// <summary>Encrypts a text with a password.</summary>
        /// <param name="plainText">The text.</param>
        /// <param name="password">The password.</param>
        /// <returns>The salt and the cipher text, in Base64.</returns>
        public static string EncryptWithPassword(string plainText, string password)
        {
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            using (Aes aes = CreateAes(password, salt))
            using (MemoryStream output = new MemoryStream())
            {
                output.Write(salt, 0, salt.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(data, 0, data.Length);
                }

                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>Decrypts a text encrypted by <see cref="EncryptWithPassword"/>.</summary>
        /// <param name="cipherText">The salt and the cipher text, in Base64.</param>
        /// <param name="password">The password.</param>
        /// <returns>The text.</returns>
        /// <exception cref="CryptographicException">The password is wrong or the text is damaged.</exception>
        public static string DecryptWithPassword(string cipherText, string password)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            byte[] salt = new byte[SaltSize];
            Array.Copy(data, salt, SaltSize);
            using (Aes aes = CreateAes(password, salt))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plain = decryptor.TransformFinalBlock(data, SaltSize, data.Length - SaltSize);
                return Encoding.UTF8.GetString(plain);
            }
        }

        /// <summary>Decrypts a text that the password web service encrypted with the stored key.</summary>
        /// <param name="cipherText">The salt and the cipher text, in Base64.</param>
        /// <returns>The text.</returns>
        public static string DecryptWithStoredKey(string cipherText)
        {
            return DecryptWithPassword(cipherText, StoredKey);
        }

        private static Aes CreateAes(string password, byte[] salt)
        {
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, salt, 1000))
            {
                Aes aes = Aes.Create();
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
                return aes;
            }
        }
    }
}
