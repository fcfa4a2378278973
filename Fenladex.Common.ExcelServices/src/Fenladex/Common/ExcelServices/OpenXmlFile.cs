using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ByteStreamUtilities;
using OpenMcdf;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Recognises Office Open XML files: zip packages, and encrypted ones kept in an OLE2 container.
    /// </summary>
    internal static class OpenXmlFile
    {
        private static readonly byte[] ZipSignature = { 0x50, 0x4B, 0x03, 0x04 };

        internal static readonly byte[] Ole2Signature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        /// <summary>
        /// Tells whether the file is an Open XML package (a zip file, or an encrypted package).
        /// </summary>
        internal static bool IsOpenXmlFile(string path)
        {
            return StartsWith(path, ZipSignature) || IsEncrypted(path);
        }

        /// <summary>
        /// Tells whether the file is an Excel workbook in Open XML form (.xlsx, .xlsm, .xltx, .xltm, .xlsb).
        /// </summary>
        internal static bool IsExcelOpenXmlFile(string path)
        {
            // The content type of the workbook part itself, not of a workbook embedded in another document.
            return IsEncrypted(path) || Regex.IsMatch(ReadContentTypes(path),
                @"(spreadsheetml\.(sheet|template)|ms-excel\.(sheet|template|addin)(\.binary)?\.macroEnabled)\.main", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Tells whether the file is a binary Excel workbook (.xlsb).
        /// </summary>
        internal static bool IsBinaryOpenXmlFile(string path)
        {
            return ReadContentTypes(path).IndexOf("sheet.binary", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Tells whether a password is needed to open the file.
        /// </summary>
        internal static bool HasFileOpenPassword(string path)
        {
            return IsEncrypted(path);
        }

        /// <summary>
        /// Tells whether the file is an encrypted package: an OLE2 container with an EncryptedPackage stream.
        /// </summary>
        internal static bool IsEncrypted(string path)
        {
            return StartsWith(path, Ole2Signature) && Contains(path, "EncryptedPackage");
        }

        /// <summary>
        /// Decrypts the file with the first password that fits (ECMA-376 agile or standard encryption).
        /// </summary>
        /// <param name="source">The encrypted package.</param>
        /// <param name="destination">The file that gets the decrypted package (may be the source).</param>
        /// <param name="passwords">The passwords to try.</param>
        /// <returns>True if a password fitted and the package was written.</returns>
        internal static bool DecryptFile(string source, string destination, Collection<string> passwords)
        {
            byte[] info;
            byte[] package;
            using (RootStorage root = RootStorage.OpenRead(source))
            {
                info = ReadStream(root, "EncryptionInfo");
                package = ReadStream(root, "EncryptedPackage");
            }

            bool agile = BitConverter.ToUInt16(info, 0) == 4 && BitConverter.ToUInt16(info, 2) == 4;
            foreach (string password in passwords ?? new Collection<string>())
            {
                byte[] decrypted = agile ? DecryptAgile(info, package, password) : DecryptStandard(info, package, password);
                if (decrypted != null)
                {
                    File.WriteAllBytes(destination, decrypted);
                    return true;
                }
            }

            return false;
        }

        internal static byte[] ReadStream(Storage storage, string name)
        {
            using (CfbStream stream = storage.OpenStream(name))
            {
                byte[] data = new byte[stream.Length];
                int read = 0;
                while (read < data.Length)
                {
                    read += stream.Read(data, read, data.Length - read);
                }

                return data;
            }
        }

        /// <summary>
        /// Agile encryption: the key is hashed spinCount times from salt and password, the package is decrypted in 4096 byte segments.
        /// </summary>
        private static byte[] DecryptAgile(byte[] info, byte[] package, string password)
        {
            XElement root = XElement.Parse(Encoding.UTF8.GetString(info, 8, info.Length - 8));
            XElement keyData = root.Elements().First(e => e.Name.LocalName == "keyData");
            XElement key = root.Descendants().First(e => e.Name.LocalName == "encryptedKey");
            Func<XElement, string, byte[]> bytes = (e, name) => Convert.FromBase64String((string)e.Attribute(name));
            Func<XElement, string, int> number = (e, name) => int.Parse((string)e.Attribute(name), CultureInfo.InvariantCulture);
            using (HashAlgorithm hash = HashAlgorithm.Create((string)key.Attribute("hashAlgorithm")))
            {
                byte[] hashed = hash.ComputeHash(ByteStreamHelpers.Concat(bytes(key, "saltValue"), Encoding.Unicode.GetBytes(password)));
                for (int i = 0; i < number(key, "spinCount"); i++)
                {
                    hashed = hash.ComputeHash(ByteStreamHelpers.Concat(BitConverter.GetBytes(i), hashed));
                }

                Func<byte[], byte[], byte[]> decryptWith = (block, value) => Aes(Fit(hash.ComputeHash(ByteStreamHelpers.Concat(hashed, block)), number(key, "keyBits") / 8),
                    Fit(bytes(key, "saltValue"), number(key, "blockSize")), value);
                byte[] verifier = decryptWith(new byte[] { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 }, bytes(key, "encryptedVerifierHashInput"));
                byte[] verifierHash = decryptWith(new byte[] { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e }, bytes(key, "encryptedVerifierHashValue"));
                byte[] expected = hash.ComputeHash(verifier, 0, number(key, "saltSize"));
                if (!expected.SequenceEqual(verifierHash.Take(expected.Length)))
                {
                    return null;
                }

                // The last segment is padded to whole blocks: it is decrypted whole and the package cut to its stored size.
                byte[] secret = Fit(decryptWith(new byte[] { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 }, bytes(key, "encryptedKeyValue")), number(keyData, "keyBits") / 8);
                MemoryStream result = new MemoryStream();
                for (int segment = 0; 8 + (segment * 4096) < package.Length; segment++)
                {
                    byte[] iv = Fit(hash.ComputeHash(ByteStreamHelpers.Concat(bytes(keyData, "saltValue"), BitConverter.GetBytes(segment))), number(keyData, "blockSize"));
                    byte[] part = package.Skip(8 + (segment * 4096)).Take(4096).ToArray();
                    byte[] plain = Aes(secret, iv, part.Take(part.Length - (part.Length % 16)).ToArray());
                    result.Write(plain, 0, plain.Length);
                }

                result.SetLength(Math.Min(BitConverter.ToInt64(package, 0), result.Length));
                return result.ToArray();
            }
        }

        /// <summary>
        /// Standard encryption: an AES key derived with SHA-1 in 50000 rounds, the whole package decrypted in ECB mode.
        /// </summary>
        private static byte[] DecryptStandard(byte[] info, byte[] package, string password)
        {
            int headerSize = BitConverter.ToInt32(info, 8);
            int keyBytes = BitConverter.ToInt32(info, 12 + 16) / 8;
            int verifierAt = 12 + headerSize;
            byte[] salt = info.Skip(verifierAt + 4).Take(16).ToArray();
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hashed = sha.ComputeHash(ByteStreamHelpers.Concat(salt, Encoding.Unicode.GetBytes(password)));
                for (int i = 0; i < 50000; i++)
                {
                    hashed = sha.ComputeHash(ByteStreamHelpers.Concat(BitConverter.GetBytes(i), hashed));
                }

                hashed = sha.ComputeHash(ByteStreamHelpers.Concat(hashed, new byte[4]));
                byte[] inner = Enumerable.Repeat((byte)0x36, 64).ToArray();
                byte[] outer = Enumerable.Repeat((byte)0x5c, 64).ToArray();
                for (int i = 0; i < hashed.Length; i++)
                {
                    inner[i] ^= hashed[i];
                    outer[i] ^= hashed[i];
                }

                byte[] key = ByteStreamHelpers.Concat(sha.ComputeHash(inner), sha.ComputeHash(outer)).Take(keyBytes).ToArray();
                byte[] verifier = Aes(key, null, info.Skip(verifierAt + 20).Take(16).ToArray());
                byte[] verifierHash = Aes(key, null, info.Skip(verifierAt + 40).Take(32).ToArray());
                if (!sha.ComputeHash(verifier).SequenceEqual(verifierHash.Take(20)))
                {
                    return null;
                }

                byte[] plain = Aes(key, null, package.Skip(8).Take((package.Length - 8) / 16 * 16).ToArray());
                return plain.Take((int)Math.Min(BitConverter.ToInt64(package, 0), plain.Length)).ToArray();
            }
        }

        /// <summary>
        /// Decrypts with AES without padding: CBC with the given vector, ECB without one.
        /// </summary>
        private static byte[] Aes(byte[] key, byte[] iv, byte[] data)
        {
            using (Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = key;
                aes.Mode = iv == null ? CipherMode.ECB : CipherMode.CBC;
                aes.IV = iv ?? new byte[16];
                aes.Padding = PaddingMode.None;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// Cuts a value to the given length, or pads it with 0x36.
        /// </summary>
        private static byte[] Fit(byte[] value, int length)
        {
            return value.Concat(Enumerable.Repeat((byte)0x36, Math.Max(0, length - value.Length))).Take(length).ToArray();
        }

        /// <summary>
        /// Tells whether the file starts with the given bytes.
        /// </summary>
        internal static bool StartsWith(string path, byte[] signature)
        {
            byte[] head = new byte[signature.Length];
            using (FileStream stream = File.OpenRead(path))
            {
                return stream.Read(head, 0, head.Length) == head.Length && head.SequenceEqual(signature);
            }
        }

        /// <summary>
        /// Tells whether an OLE2 container holds a stream of the given name (names are stored in UTF-16).
        /// </summary>
        internal static bool Contains(string path, string streamName)
        {
            // Latin-1 maps each byte to one character, so the bytes are searched as text.
            Encoding latin1 = Encoding.GetEncoding(28591);
            return latin1.GetString(File.ReadAllBytes(path)).IndexOf(latin1.GetString(Encoding.Unicode.GetBytes(streamName + "\0")), StringComparison.Ordinal) >= 0;
        }

        private static string ReadContentTypes(string path)
        {
            if (!StartsWith(path, ZipSignature))
            {
                return "";
            }

            try
            {
                using (ZipArchive archive = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read))
                {
                    ZipArchiveEntry entry = archive.GetEntry("[Content_Types].xml");
                    if (entry == null)
                    {
                        return "";
                    }

                    using (StreamReader reader = new StreamReader(entry.Open()))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (InvalidDataException)
            {
                return "";
            }
        }
    }
}
