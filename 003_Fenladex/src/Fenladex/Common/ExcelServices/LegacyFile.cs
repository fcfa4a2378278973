using System.Collections.ObjectModel;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Recognises legacy Excel workbooks (.xls): OLE2 containers with a Workbook (BIFF8) or Book (BIFF5) stream.
    /// The checks for encryption, shared workbooks and damage need a reader of the BIFF records, which is not
    /// available yet: they report a plain workbook.
    /// </summary>
    internal static class LegacyFile
    {
        internal static bool IsLegacyFile(string path)
        {
            return OpenXmlFile.StartsWith(path, OpenXmlFile.Ole2Signature)
                && (OpenXmlFile.Contains(path, "Workbook") || OpenXmlFile.Contains(path, "Book"));
        }

        internal static bool HasFileOpenPassword(string path)
        {
            return false;
        }

        internal static bool IsEncrypted(string path)
        {
            return false;
        }

        internal static bool IsSharedWorkbook(string path)
        {
            return false;
        }

        internal static bool IsCorrupted(string path)
        {
            return false;
        }

        internal static bool DecryptFile(string source, string destination, Collection<string> passwords)
        {
            return false;
        }

        internal static bool DecryptFile(string source, string destination, Collection<string> passwords, bool keepPasswords)
        {
            return false;
        }

        internal static void FixCorruptedFile(string source, string destination)
        {
        }
    }
}
