using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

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
        /// Decrypts the file with the first password that fits. Decryption is not available yet: no password fits.
        /// </summary>
        internal static bool DecryptFile(string source, string destination, Collection<string> passwords)
        {
            return false;
        }

        /// <summary>
        /// Tells whether the file starts with the given bytes.
        /// </summary>
        internal static bool StartsWith(string path, byte[] signature)
        {
            byte[] head = new byte[signature.Length];
            using (FileStream stream = File.OpenRead(path))
            {
                if (stream.Read(head, 0, head.Length) != head.Length)
                {
                    return false;
                }
            }

            for (int i = 0; i < head.Length; i++)
            {
                if (head[i] != signature[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tells whether an OLE2 container holds a stream of the given name (names are stored in UTF-16).
        /// </summary>
        internal static bool Contains(string path, string streamName)
        {
            byte[] data = File.ReadAllBytes(path);
            byte[] name = Encoding.Unicode.GetBytes(streamName + "\0");
            for (int i = 0; i + name.Length <= data.Length; i++)
            {
                int j = 0;
                while (j < name.Length && data[i + j] == name[j])
                {
                    j++;
                }

                if (j == name.Length)
                {
                    return true;
                }
            }

            return false;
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
