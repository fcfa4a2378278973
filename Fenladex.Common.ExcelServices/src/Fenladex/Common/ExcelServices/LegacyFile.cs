using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using OpenMcdf;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Recognises legacy Excel workbooks (.xls): OLE2 containers with a Workbook (BIFF8) or Book (BIFF5) stream, and
    /// checks them by walking the BIFF records of that stream.
    /// </summary>
    internal static class LegacyFile
    {
        private const int BeginOfFile = 0x0809;

        private const int EndOfFile = 0x000A;

        private const int FilePass = 0x002F;

        internal static bool IsLegacyFile(string path)
        {
            return OpenXmlFile.StartsWith(path, OpenXmlFile.Ole2Signature)
                && (OpenXmlFile.Contains(path, "Workbook") || OpenXmlFile.Contains(path, "Book"));
        }

        internal static bool HasFileOpenPassword(string path)
        {
            return IsEncrypted(path);
        }

        /// <summary>
        /// Tells whether the workbook globals hold a FILEPASS record: the records after it are encrypted.
        /// </summary>
        internal static bool IsEncrypted(string path)
        {
            return !IsCorrupted(path) && ReadRecords(ReadWorkbookStream(path)).TakeWhile(r => r[0] != EndOfFile).Any(r => r[0] == FilePass);
        }

        /// <summary>
        /// Tells whether the workbook is shared: a shared workbook keeps its users and its change history in streams of their own.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static bool IsSharedWorkbook(string path)
        {
            try
            {
                using (RootStorage root = RootStorage.OpenRead(path))
                {
                    return root.ContainsEntry("User Names") || root.ContainsEntry("Revision Log");
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tells whether the container or its workbook stream is damaged: no stream, no BOF first, a record past the end, no EOF.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static bool IsCorrupted(string path)
        {
            try
            {
                byte[] stream = ReadWorkbookStream(path);
                List<int[]> records = ReadRecords(stream).ToList();
                return records.Count == 0 || records[0][0] != BeginOfFile || !records.Any(r => r[0] == EndOfFile)
                    || records[records.Count - 1][1] + 4 + records[records.Count - 1][2] > stream.Length;
            }
            catch
            {
                return true;
            }
        }

        internal static bool DecryptFile(string source, string destination, Collection<string> passwords)
        {
            return DecryptFile(source, destination, passwords, true);
        }

        /// <summary>
        /// Writes the workbook without its encryption. A workbook that is not encrypted is copied as it is; the RC4
        /// encryption of Excel 97-2003 is not read here, so no password opens an encrypted one.
        /// </summary>
        internal static bool DecryptFile(string source, string destination, Collection<string> passwords, bool keepPasswords)
        {
            if (IsEncrypted(source))
            {
                return false;
            }

            if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(destination), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(source, destination, true);
            }

            return true;
        }

        /// <summary>
        /// Writes a new container with the whole records of the workbook stream, ended by an EOF record.
        /// A container that cannot be read at all is left as it is.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static void FixCorruptedFile(string source, string destination)
        {
            byte[] stream;
            try
            {
                stream = ReadWorkbookStream(source);
            }
            catch
            {
                return;
            }

            List<int[]> records = ReadRecords(stream).Where(r => r[1] + 4 + r[2] <= stream.Length).ToList();
            int length = records.Count == 0 ? 0 : records[records.Count - 1][1] + 4 + records[records.Count - 1][2];
            byte[] workbook = stream.Take(length).Concat(records.Count > 0 && records[records.Count - 1][0] == EndOfFile ? new byte[0] : new byte[] { EndOfFile, 0, 0, 0 }).ToArray();
            string name = OpenXmlFile.Contains(source, "Workbook") ? "Workbook" : "Book";
            File.Delete(destination);
            using (RootStorage root = RootStorage.Create(destination))
            using (CfbStream output = root.CreateStream(name))
            {
                output.Write(workbook, 0, workbook.Length);
            }
        }

        private static byte[] ReadWorkbookStream(string path)
        {
            using (RootStorage root = RootStorage.OpenRead(path))
            {
                return OpenXmlFile.ReadStream(root, root.ContainsEntry("Workbook") ? "Workbook" : "Book");
            }
        }

        /// <summary>
        /// Lists the BIFF records of a workbook stream as { type, position, size }; the last may run past the end.
        /// </summary>
        private static IEnumerable<int[]> ReadRecords(byte[] stream)
        {
            for (int position = 0; position + 4 <= stream.Length; position += 4 + BitConverter.ToUInt16(stream, position + 2))
            {
                yield return new[] { (int)BitConverter.ToUInt16(stream, position), position, BitConverter.ToUInt16(stream, position + 2) };
            }
        }
    }
}
