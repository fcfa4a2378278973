/*
 * Converts text to and from an AES-encrypted, Base64 form keyed by a password. Encrypt turns the
 * string into UTF-16 bytes, derives a 32-byte key and a 16-byte IV from the password and a fixed
 * salt, encrypts, and Base64-encodes the result; Decrypt runs the same steps in reverse. Both
 * helpers push the whole buffer through a write-mode CryptoStream into a MemoryStream. Because the
 * key and IV depend only on the password and salt, the same text and password always give the same
 * ciphertext.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;

namespace Fenladex.Cryptography
{
	#region Internal Passphrase encryption classes.
	///<summary>
	///Internal class that encrypts and decrypts the license settings text.
	///</summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	internal class LicenseCrypto
	{
		#region STATICS

        public static string Decrypt(string text, string Password)
        {
            // Empty input comes back unchanged and never reaches Base64 decoding or the cipher.
            if (text.Length == 0)
                return text;

            // Get the bytes of the string
            byte[] bytesToBeDecrypted = Convert.FromBase64String(text);

            // Derive key and IV from the password
            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(Password, System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));

            // The key is drawn before the IV because both GetBytes calls continue one derived byte
            // stream, and C# evaluates arguments left to right; swapping them would give a
            // different key and IV than Encrypt used.
            byte[] bytesDecrypted = DecryptAesWrap(bytesToBeDecrypted, passwordBytes.GetBytes(32), passwordBytes.GetBytes(16));
            // Decoding as UTF-16 mirrors the Encoding.Unicode step in Encrypt.
            return System.Text.Encoding.Unicode.GetString(bytesDecrypted);
        }
        public static string Encrypt(string text, string Password)
        {
            if (text.Length == 0)
                return text;

            // Get the bytes of the string
            byte[] bytesToBeEncrypted = System.Text.Encoding.Unicode.GetBytes(text);

            // Derive key and IV from the password
            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(Password, System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));

            // Same order as in Decrypt (key first, then IV), so both sides derive identical
            // values.
            byte[] bytesEncrypted = EncryptAesWrap(bytesToBeEncrypted, passwordBytes.GetBytes(32), passwordBytes.GetBytes(16));

            return Convert.ToBase64String(bytesEncrypted);
        }

        private static byte[] DecryptAesWrap(byte[] data, byte[] key, byte[] iv)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = key;
            alg.IV = iv;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(data, 0, data.Length);
            // Closing the CryptoStream writes the final padded block, so ToArray must come after
            // Close; MemoryStream still allows ToArray once closed.
            cs.Close();
            byte[] decryptedData = ms.ToArray();

            return decryptedData;
        }
        private static byte[] EncryptAesWrap(byte[] data, byte[] key, byte[] iv)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = key;
            alg.IV = iv;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(data, 0, data.Length);
            // As in the decryptor, Close flushes the last block before the buffer is read.
            cs.Close();
            byte[] encryptedData = ms.ToArray();

            return encryptedData;
        }
		#endregion STATICS
	}
	#endregion
}
