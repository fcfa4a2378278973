using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Fenladex.Common.AuditItems;
using Fenladex.Common.ExcelServices;
using OpenMcdf;
using Xunit;
using DefinedName = DocumentFormat.OpenXml.Spreadsheet.DefinedName;
using Tuple = System.Tuple;

public class ExcelServicesWorkbookTests : IDisposable
{
    private readonly ExcelServicesTests books = new ExcelServicesTests();

    public void Dispose()
    {
        this.books.Dispose();
    }

    [Fact]
    public void CompareReportsNamesConnectionsPivotCellsAndExternalLinks()
    {
        string[] sheet = { "Data", "Region;Sales;=[1]Data!A1*2|6", "North;10", "South;20" };
        string original = this.Parts(this.books.Book("parts1.xlsx", sheet), "prices1.xlsx", "SELECT 1", "Rate=Data!$B$2", "Old=Data!$B$3", "Link=[1]Data!$A$1");
        sheet[3] = "South;25";
        string modified = this.Parts(this.books.Book("parts2.xlsx", sheet), "prices2.xlsx", "SELECT 2", "Rate=Data!$B$3", "New=Data!$B$2", "Link=[1]Data!$A$1");
        string[] records = this.Compare(original, modified, null);
        string folder = Path.GetDirectoryName(original);
        Assert.Equal(new[]
        {
            "PivotCellValueChanged Pivot1 Data B3 20 25",
            "NamedItemDeleted  Old =Data!$B$3",
            "NamedItemAdded  New =Data!$B$2",
            "NamedItemChanged  Rate =Data!$B$2 =Data!$B$3",
            "DataConnectionChanged SELECT 1 SELECT 2",
            "ExternalLinkChanged " + Path.Combine(folder, "prices1.xlsx") + " " + Path.Combine(folder, "prices2.xlsx")
        }, records);
    }

    [Fact]
    public void CompareReportsAChangedVbaProcedure()
    {
        string declarations = "Option Explicit\r\nDim total As Long\r\n";
        string original = this.Macros("macro1.xlsm", declarations + "Sub Go()\r\n    total = 1\r\nEnd Sub\r\n\r\nFunction Twice(x)\r\n    Twice = x * 2\r\nEnd Function\r\n");
        string modified = this.Macros("macro2.xlsm", declarations + "Sub Go()\r\n    total = 2\r\nEnd Sub\r\n\r\nFunction Twice(x)\r\n    Twice = x * 2\r\nEnd Function\r\n");
        Assert.Equal(new[] { "CodeModuleProcedureChanged Module1  Go Sub Go()\r\n    total = 1\r\nEnd Sub Sub Go()\r\n    total = 2\r\nEnd Sub" },
            this.Compare(original, modified, null));
    }

    [Fact]
    public void CompareReportsAKeyItemOverItsThresholdAndAlertsOnlyItsConditions()
    {
        string original = this.books.Book("key1.xlsx", new[] { "Data", "Budget;100;=B1*2|200", "Spent;40" });
        string modified = this.books.Book("key2.xlsx", new[] { "Data", "Budget;130;=B1*3|390", "Spent;45" });
        Assert.Equal(new[] { "CellFormulaChanged Data C1 =B1*2 =B1*3", "EnteredCellValueChanged Data B1 100 130", "EnteredCellValueChanged Data B2 40 45", "CalculatedCellValueChanged Data C1 200 390",
            "KeyItemThresholdValue 10 Data B1 100 130 aux" }, this.Compare(original, modified, new KeyItem("Data!B1:B2", KeyItemCondition.Threshold, "10", "aux")));

        // Alerts leave the key items out: only the formula alerted on and the calculated values are reported.
        WorkbookComparison comparison = this.books.application.WorkbookComparison;
        comparison.OriginalVersionPath = original;
        comparison.ModifiedVersionPath = modified;
        comparison.KeyItems.Add(new KeyItem("Data!B1:B2", KeyItemCondition.Threshold, "10", "aux"));
        comparison.AlertConditions.Add(new AlertConditionItem(new[] { AuditItemType.GeneralFormula }.ToList().AsReadOnly(), "Data!C1", true));
        Assert.Equal(new[] { "ChangeCellFormulaChanged", "ChangeCalculatedCellValueChanged" }, comparison.GenerateAlerts().Changes.Select(r => r.GetType().Name));
    }

    [Fact]
    public void GetWorkbookDetailsOpensAProtectedWorkbookWithItsPasswordAndRefusesLegacyOnes()
    {
        string path = this.books.Book("protected.xlsx", new[] { "Secret", "hidden text" });
        Encrypt(path, "right");
        Assert.True(IApplication.IsExcelWorkbook(path));
        this.books.application.PasswordList.Add("wrong");
        Assert.Throws<UnauthorizedAccessException>(() => this.books.application.GetWorkbookDetails(path));
        this.books.application.PasswordList.Add("right");
        using (OpenXmlDetails details = this.books.application.GetWorkbookDetails(path))
        {
            Assert.Equal("hidden text", details.GetRawCellValue("Secret", 0, 0));
        }

        // An Excel 97-2003 workbook is recognised, but only Excel converts it: the stand-in refuses, so it cannot be read;
        // one with a FILEPASS record (encrypted) is refused before that.
        string legacy = Path.Combine(Path.GetDirectoryName(path), "legacy.xls");
        foreach (byte[] records in new[] { new byte[] { 0x0A, 0, 0, 0 }, new byte[] { 0x2F, 0, 2, 0, 1, 0, 0x0A, 0, 0, 0 } })
        {
            File.Delete(legacy);
            using (RootStorage root = RootStorage.Create(legacy))
            using (CfbStream stream = root.CreateStream("Workbook"))
            {
                byte[] workbook = new byte[] { 0x09, 0x08, 4, 0, 0, 6, 5, 0 }.Concat(records).ToArray();
                stream.Write(workbook, 0, workbook.Length);
            }

            Assert.True(IApplication.IsExcelWorkbook(legacy));
            Assert.Equal(records.Length == 4 ? typeof(ArgumentException) : typeof(UnauthorizedAccessException), Record.Exception(() => this.books.application.GetWorkbookDetails(legacy)).GetType());
        }
    }

    private string[] Compare(string original, string modified, KeyItem keyItem)
    {
        WorkbookComparison comparison = this.books.application.WorkbookComparison;
        comparison.OriginalVersionPath = original;
        comparison.ModifiedVersionPath = modified;
        if (keyItem != null)
        {
            comparison.KeyItems.Add(keyItem);
        }

        return comparison.Compare().Changes.Select(record => record.GetType().Name.Substring(record.GetType().Name.StartsWith("Change") ? 6 : 0) + string.Concat(record.GetType().GetProperties()
            .Where(p => p.PropertyType == typeof(string) && !p.Name.Contains("DataType") && !p.Name.Contains("Display")).Select(p => " " + p.GetValue(record)))
            + (record is ChangeDataConnectionChanged ? " " + ((ChangeDataConnectionChanged)record).OldDataConnection.DatabaseCommand + " " + ((ChangeDataConnectionChanged)record).NewDataConnection.DatabaseCommand : "")).ToArray();
    }

    /// <summary>
    /// Adds an external link, a connection, defined names and a pivot table on A2:B4 to a workbook.
    /// </summary>
    private string Parts(string path, string link, string command, params string[] names)
    {
        using (SpreadsheetDocument document = SpreadsheetDocument.Open(path, true))
        {
            WorkbookPart workbookPart = document.WorkbookPart;
            ExternalWorkbookPart linkPart = workbookPart.AddNewPart<ExternalWorkbookPart>();
            string target = linkPart.AddExternalRelationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath", new Uri(link, UriKind.Relative)).Id;
            linkPart.ExternalLink = new ExternalLink(new ExternalBook { Id = target });
            workbookPart.Workbook.Append(new ExternalReferences(new ExternalReference { Id = workbookPart.GetIdOfPart(linkPart) }),
                new DefinedNames(names.Select(n => new DefinedName(n.Split('=')[1]) { Name = n.Split('=')[0] })));
            workbookPart.AddNewPart<ConnectionsPart>().Connections = new Connections(new Connection(new DatabaseProperties { Connection = "DSN=Sales", Command = command }) { Id = 1, Name = "Sales", Type = 1 });
            workbookPart.WorksheetParts.First().AddNewPart<PivotTablePart>().PivotTableDefinition = new PivotTableDefinition(new Location { Reference = "A2:B4", FirstHeaderRow = 1, FirstDataRow = 1, FirstDataColumn = 1 })
            {
                Name = "Pivot1", CacheId = 1, DataCaption = "Values"
            };
        }

        return path;
    }

    /// <summary>
    /// Writes a macro-enabled workbook whose VBA project has one module, Module1, with the given source.
    /// </summary>
    private string Macros(string name, string source)
    {
        string path = this.books.Book(name, new[] { "Sheet1", "1" });
        MemoryStream dir = new MemoryStream();
        dir.Write(new byte[] { 3, 0, 2, 0, 0, 0, 0xE4, 4, 9, 0, 4, 0, 0, 0, 1, 0, 0, 0, 2, 0 }, 0, 20);
        foreach (Tuple<int, byte[]> record in new[] { Tuple.Create(0x19, Encoding.ASCII.GetBytes("Module1")), Tuple.Create(0x1A, Encoding.ASCII.GetBytes("Module1")), Tuple.Create(0x31, new byte[4]), Tuple.Create(0x2B, new byte[0]) })
        {
            dir.Write(BitConverter.GetBytes((ushort)record.Item1), 0, 2);
            dir.Write(BitConverter.GetBytes(record.Item2.Length), 0, 4);
            dir.Write(record.Item2, 0, record.Item2.Length);
        }

        MemoryStream project = new MemoryStream();
        using (RootStorage root = RootStorage.Create(project, OpenMcdf.Version.V3, StorageModeFlags.LeaveOpen))
        {
            Storage vba = root.CreateStorage("VBA");
            foreach (Tuple<string, byte[]> stream in new[] { Tuple.Create("dir", dir.ToArray()), Tuple.Create("Module1", Encoding.ASCII.GetBytes("Attribute VB_Name = \"Module1\"\r\n" + source)) })
            {
                // A compressed container of literal-only chunks: a flag byte before each 8 bytes.
                MemoryStream compressed = new MemoryStream();
                compressed.WriteByte(1);
                for (int start = 0; start < stream.Item2.Length; start += 4096)
                {
                    byte[] chunk = stream.Item2.Skip(start).Take(4096).SelectMany((b, i) => i % 8 == 0 ? new byte[] { 0, b } : new[] { b }).ToArray();
                    compressed.Write(BitConverter.GetBytes((ushort)(0xB000 | (chunk.Length - 1))), 0, 2);
                    compressed.Write(chunk, 0, chunk.Length);
                }

                using (CfbStream output = vba.CreateStream(stream.Item1))
                {
                    output.Write(compressed.ToArray(), 0, (int)compressed.Length);
                }
            }
        }

        using (SpreadsheetDocument document = SpreadsheetDocument.Open(path, true))
        {
            document.ChangeDocumentType(DocumentFormat.OpenXml.SpreadsheetDocumentType.MacroEnabledWorkbook);
            project.Position = 0;
            document.WorkbookPart.AddNewPart<VbaProjectPart>().FeedData(project);
        }

        string macroPath = Path.ChangeExtension(path, ".xlsm");
        File.Move(path, macroPath);
        return macroPath;
    }

    /// <summary>
    /// Encrypts a workbook as Excel does (ECMA-376 agile encryption, AES-256 and SHA-512) into an OLE2 container.
    /// </summary>
    internal static void Encrypt(string path, string password)
    {
        byte[] package = File.ReadAllBytes(path);
        byte[][] random = Enumerable.Range(0, 4).Select(i => new byte[i == 2 ? 32 : 16]).ToArray();
        using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
        using (SHA512 sha = SHA512.Create())
        using (Aes aes = Aes.Create())
        {
            Array.ForEach(random, generator.GetBytes);
            byte[] keySalt = random[0], passwordSalt = random[1], secret = random[2], verifier = random[3];
            aes.Padding = PaddingMode.None;
            Func<byte[], byte[], byte[], byte[]> encrypt = (key, iv, data) => aes.CreateEncryptor(key, iv.Take(16).ToArray()).TransformFinalBlock(data, 0, data.Length);
            byte[] hash = sha.ComputeHash(passwordSalt.Concat(Encoding.Unicode.GetBytes(password)).ToArray());
            for (int i = 0; i < 1000; i++)
            {
                hash = sha.ComputeHash(BitConverter.GetBytes(i).Concat(hash).ToArray());
            }

            Func<string, byte[], string> withBlockKey = (block, data) => Convert.ToBase64String(encrypt(sha.ComputeHash(hash.Concat(BitConverter.GetBytes(ulong.Parse(block, System.Globalization.NumberStyles.HexNumber)).AsEnumerable().Reverse()).ToArray()).Take(32).ToArray(), passwordSalt, data));
            string info = "<?xml version=\"1.0\"?><encryption xmlns=\"http://schemas.microsoft.com/office/2006/encryption\" xmlns:p=\"http://schemas.microsoft.com/office/2006/keyEncryptor/password\">"
                + "<keyData saltSize=\"16\" blockSize=\"16\" keyBits=\"256\" hashSize=\"64\" cipherAlgorithm=\"AES\" cipherChaining=\"ChainingModeCBC\" hashAlgorithm=\"SHA512\" saltValue=\"" + Convert.ToBase64String(keySalt) + "\"/>"
                + "<dataIntegrity encryptedHmacKey=\"" + Convert.ToBase64String(keySalt) + "\" encryptedHmacValue=\"" + Convert.ToBase64String(keySalt) + "\"/><keyEncryptors><keyEncryptor uri=\"http://schemas.microsoft.com/office/2006/keyEncryptor/password\"><p:encryptedKey spinCount=\"1000\" saltSize=\"16\" blockSize=\"16\" keyBits=\"256\" hashSize=\"64\" "
                + "cipherAlgorithm=\"AES\" cipherChaining=\"ChainingModeCBC\" hashAlgorithm=\"SHA512\" saltValue=\"" + Convert.ToBase64String(passwordSalt) + "\" encryptedVerifierHashInput=\"" + withBlockKey("FEA7D2763B4B9E79", verifier)
                + "\" encryptedVerifierHashValue=\"" + withBlockKey("D7AA0F6D3061344E", sha.ComputeHash(verifier)) + "\" encryptedKeyValue=\"" + withBlockKey("146E0BE7ABACD0D6", secret) + "\"/></keyEncryptor></keyEncryptors></encryption>";
            byte[] encrypted = BitConverter.GetBytes((long)package.Length).Concat(Enumerable.Range(0, (package.Length + 4095) / 4096).SelectMany(i => encrypt(secret,
                sha.ComputeHash(keySalt.Concat(BitConverter.GetBytes(i)).ToArray()), package.Skip(i * 4096).Take(4096).Concat(new byte[15]).Take(Math.Min(4096, (package.Length - (i * 4096) + 15) / 16 * 16)).ToArray()))).ToArray();
            File.Delete(path);
            using (RootStorage root = RootStorage.Create(path))
            {
                foreach (Tuple<string, byte[]> stream in new[] { Tuple.Create("EncryptionInfo", new byte[] { 4, 0, 4, 0, 0x40, 0, 0, 0 }.Concat(Encoding.UTF8.GetBytes(info)).ToArray()), Tuple.Create("EncryptedPackage", encrypted) })
                {
                    using (CfbStream output = root.CreateStream(stream.Item1))
                    {
                        output.Write(stream.Item2, 0, stream.Item2.Length);
                    }
                }
            }
        }
    }
}
