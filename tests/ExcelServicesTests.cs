using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Fenladex.Common.ExcelServices;
using Xunit;
using CellDataType = Fenladex.Common.ExcelServices.CellDataType;

public class ExcelServicesTests : IDisposable
{
    private static readonly string[] RecordFields = { "SheetName", "OldSheetName", "NewSheetName", "CellAddress", "StartRow", "EndRow", "StartColumn",
        "EndColumn", "OriginalPosition", "NewPosition", "CurrentPosition", "OldFormula", "NewFormula", "OldValue", "NewValue" };

    private readonly string folder = Path.Combine(Path.GetTempPath(), "ExcelServicesTests-" + Guid.NewGuid().ToString("N"));

    internal readonly IApplication application = new IApplication();

    private readonly CultureInfo culture = CultureInfo.CurrentCulture;

    public ExcelServicesTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Directory.CreateDirectory(this.folder);
        this.application.TempPathRoot = Path.Combine(this.folder, "work");
    }

    public void Dispose()
    {
        CultureInfo.CurrentCulture = this.culture;
        this.application.Dispose();
        Directory.Delete(this.folder, true);
    }

    [Fact]
    public void GetWorkbookDetailsReadsSheetsValuesAndFormulas()
    {
        string path = this.Book("details.xlsx", new[] { "Data", "Name;Qty;When;Twice", "Apple;3;#45000;=B2*2|6|D2:D3", "Pear;4.5;=B2+B3|7.5;=|9" },
            new[] { "Hidden Sheet@2!hidden", "x" });
        using (OpenXmlDetails details = this.application.GetWorkbookDetails(path))
        {
            Assert.Equal(new[] { "Data", "Hidden Sheet" }, details.Worksheets.Select(w => w.SheetName));
            Assert.Equal(Fenladex.Common.ExcelServices.Worksheet.SheetVisibility.Hidden, details.Worksheets[1].Visibility);
            int rows = 0, columns = 0, lastRows = 0, lastColumns = 0;
            Assert.True(details.GetSheetSize("Data", ref rows, ref columns, ref lastRows, ref lastColumns));
            Assert.Equal(new[] { 3, 4 }, new[] { rows, columns });

            CellDataType type = CellDataType.None;
            Assert.Equal("Apple", details.GetRawCellValue("Data", 1, 0));
            Assert.Equal("3/15/2023", details.GetCellValue("Data", 1, 2, ref type));
            Assert.Equal(CellDataType.DateTime, type);
            Assert.Equal("4.5", details.GetCellValue("Data", 2, 1, ref type));
            Assert.Equal(CellDataType.Number, type);
            Assert.Equal("=B2+B3", details.GetCellFormula("Data", 2, 2));
            Assert.Equal("=B3*2", details.GetCellFormula("Data", 2, 3));
            Assert.Equal("", details.GetCellFormula("Data", 1, 1));

            System.Drawing.Font font = null;
            System.Drawing.Color text = System.Drawing.Color.Empty, back = System.Drawing.Color.Empty;
            Assert.Equal("Pear", details.GetCellValue("Data", 2, 0, ref font, ref text, ref back));
            Assert.NotNull(font);
        }
    }

    [Fact]
    public void RecognisesWorkbooksAndReportsAMissingFile()
    {
        string text = Path.Combine(this.folder, "notes.txt");
        File.WriteAllText(text, "not a workbook");
        Assert.True(IApplication.IsExcelWorkbook(this.Book("book.xlsx", new[] { "S", "1" })));
        Assert.False(IApplication.IsExcelWorkbook(text));
        Assert.Throws<ArgumentException>(() => this.application.GetWorkbookDetails(text));
        Assert.Throws<FileNotFoundException>(() => this.application.GetWorkbookDetails(Path.Combine(this.folder, "missing.xlsx")));
    }

    [Fact]
    public void CompareReportsChangedValuesAndFormulas()
    {
        string[] original = { "Calc", "Item;Qty;Total", "A;1;=B2*10|10", "B;2;=B3*10|20", "C;3;=B4*10|30", "Due;#45000" };
        string[] modified = { "Calc", "Item;Qty;Total", "A;5;=B2*10|50", "B;2;=B3*20|40", "C;3;=B4*10|30", "Due;#45001" };
        string[] records = this.Compare(this.Book("v1.xlsx", original), this.Book("v2.xlsx", modified));
        Assert.Equal(new[]
        {
            "CellFormulaChanged Calc C3 =B3*10 =B3*20",
            "EnteredCellValueChanged Calc B2 1 5",
            "EnteredCellValueChanged Calc B5 03/15/2023 00:00:00 03/16/2023 00:00:00",
            "CalculatedCellValueChanged Calc C2 10 50",
            "CalculatedCellValueChanged Calc C3 20 40"
        }, records);
        Assert.Empty(this.Compare(this.Book("same1.xlsx", original), this.Book("same2.xlsx", original)));
    }

    [Fact]
    public void CompareReportsSheetsAddedDeletedRenamedAndMoved()
    {
        string[] records = this.Compare(
            this.Book("s1.xlsx", new[] { "One@1", "a" }, new[] { "Two@2", "b" }, new[] { "Three@3", "c" }, new[] { "Gone@4", "d" }),
            this.Book("s2.xlsx", new[] { "Three@3", "c" }, new[] { "One@6", "a" }, new[] { "Second@2", "b" }, new[] { "New@5", "e" }));
        Assert.Contains("SheetRenamed Two Second 3", records);
        Assert.Contains("SheetDeleted Gone 4", records);
        Assert.Contains("SheetAdded New 4", records);
        Assert.Contains("SheetMoved Three 3 1", records);
    }

    [Fact]
    public void CompareAlignsInsertedRowsAndDeletedColumns()
    {
        string[] grid = { "1;2;3;4", "5;6;7;8", "9;10;11;12", "13;14;15;16" };
        WorkbookComparison comparison = this.application.WorkbookComparison;
        comparison.OriginalVersionPath = this.Book("r1.xlsx", new[] { "Rows" }.Concat(grid).ToArray(), new[] { "Columns" }.Concat(grid).ToArray(),
            new[] { "Same", "x;y", "z;w" }, new[] { "Appended", "Name;Qty;Price", "a;1;2", "b;3;4" }, new[] { "Widened", "Name;Qty", "a;1", "b;2", "c;3" },
            new[] { "Fixed", "a", "b" }, new[] { "Moved", "Old;1", "Keep;2", "Last;3" }, new[] { "Shifted", "Old;Keep;Last", "1;2;3", "4;5;6" });
        comparison.ModifiedVersionPath = this.Book("r2.xlsx", new[] { "Rows", grid[0], grid[1], "new;row;is;here", grid[2], grid[3] },
            new[] { "Columns", "1;3;4", "5;7;8", "9;11;12", "13;15;16" }, new[] { "Same", "x;y", "z;w" },
            new[] { "Appended", "Name;Qty;Price", "a;1;2", "z;3;4", "n1;7;8", "n2;9;10" }, new[] { "Widened", "Name;Qtx;P;Q", "a;1;p;q", "b;2;r;s", "c;3;t;u" },
            new[] { "Fixed", "x", "a", "b" }, new[] { "Moved", "Keep;2", "X;7", "Y;8", "Z;9", "Last;3" },
            new[] { "Shifted", "Keep;X;Y;Z;Last", "2;7;8;9;3", "5;7;8;9;6" });
        comparison.DisabledRangeDetection.Add("F?xed");
        string[] records = comparison.Compare().Changes.Select(Describe).ToArray();
        Assert.Equal(new[]
        {
            "RowRangeAdded Rows 3 3", "ColumnRangeDeleted Columns B B", "RowRangeAdded Appended 4 5", "ColumnRangeAdded Widened C D",
            "RowRangeDeleted Moved 1 1", "RowRangeAdded Moved 2 4", "ColumnRangeDeleted Shifted A A", "ColumnRangeAdded Shifted B D",
            "EnteredCellValueChanged Appended A3 b z", "EnteredCellValueChanged Widened B1 Qty Qtx",
            "EnteredCellValueChanged Fixed A1 a x", "EnteredCellValueChanged Fixed A2 b a", "EnteredCellValueChanged Fixed A3  b"
        }, records);

        Assert.Equal(new Point(0, 4), comparison.GetAdjustedAddressFromOriginal("Rows", new Point(0, 3)));
        Assert.Equal(new Point(0, 3), comparison.GetAdjustedAddressFromModified("Rows", new Point(0, 4)));
        Assert.Equal(-1, comparison.GetAdjustedAddressFromModified("Rows", new Point(0, 2)).Y);
        Assert.Equal(new Point(1, 1), comparison.GetAdjustedAddressFromOriginal("Same", new Point(1, 1)));
    }

    [Fact]
    public void CompareReadsWorkbooksServedOverWebDavAsLocalOnes()
    {
        string original = this.Book("d1.xlsx", new[] { "Calc", "Qty;Total", "1;=A2*10|10" });
        string modified = this.Book("d2.xlsx", new[] { "Calc", "Qty;Total", "5;=A2*20|100" }, new[] { "Added", "x" });
        string[] local = this.Compare(original, modified);
        using (WebDavServer.Server server = new WebDavServer.Server(this.folder, 0))
        {
            Assert.Equal(local, this.Compare(server.Url + "d1.xlsx", server.Url + "d2.xlsx"));
        }

        Assert.Contains("SheetAdded Added 2", local);
        Assert.Contains("CellFormulaChanged Calc B2 =A2*10 =A2*20", local);
    }

    private string[] Compare(string original, string modified)
    {
        WorkbookComparison comparison = this.application.WorkbookComparison;
        comparison.OriginalVersionPath = original;
        comparison.ModifiedVersionPath = modified;
        return comparison.Compare().Changes.Select(Describe).ToArray();
    }

    private static string Describe(ChangeRecord record)
    {
        return record.GetType().Name.Substring("Change".Length) + string.Concat(RecordFields.Select(name => record.GetType().GetProperty(name))
            .Where(property => property != null).Select(property => " " + Convert.ToString(property.GetValue(record), CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// Writes a workbook: each sheet is "Name[@sheetId][!state]" followed by rows of ';'-separated cells. A cell is a
    /// number, a text, "#serial" (a date) or "=formula|cached value[|shared range]" ("=|value" continues the shared formula).
    /// </summary>
    internal string Book(string name, params string[][] sheets)
    {
        string path = Path.Combine(this.folder, name);
        using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
        {
            WorkbookPart workbookPart = document.AddWorkbookPart();
            Sheets sheetList = new Sheets();
            workbookPart.Workbook = new Workbook(sheetList);
            SharedStringTable strings = new SharedStringTable();
            workbookPart.AddNewPart<SharedStringTablePart>().SharedStringTable = strings;
            workbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = new Stylesheet(new Fonts(new DocumentFormat.OpenXml.Spreadsheet.Font()),
                new Fills(new Fill()), new Borders(new Border()), new CellFormats(new CellFormat(), new CellFormat { NumberFormatId = 14, ApplyNumberFormat = true }));
            for (int s = 0; s < sheets.Length; s++)
            {
                SheetData data = new SheetData();
                for (int r = 1; r < sheets[s].Length; r++)
                {
                    Row row = new Row { RowIndex = (uint)r };
                    string[] cells = sheets[s][r].Split(';');
                    for (int c = 0; c < cells.Length; c++)
                    {
                        row.Append(MakeCell(cells[c], (char)('A' + c) + r.ToString(CultureInfo.InvariantCulture), strings));
                    }

                    data.Append(row);
                }

                WorksheetPart part = workbookPart.AddNewPart<WorksheetPart>();
                part.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(data);
                string[] header = sheets[s][0].Split('!');
                string[] nameAndId = header[0].Split('@');
                Sheet sheet = new Sheet { Name = nameAndId[0], Id = workbookPart.GetIdOfPart(part) };
                sheet.SheetId = nameAndId.Length > 1 ? uint.Parse(nameAndId[1], CultureInfo.InvariantCulture) : (uint)(s + 1);
                if (header.Length > 1)
                {
                    sheet.State = SheetStateValues.Hidden;
                }

                sheetList.Append(sheet);
            }
        }

        return path;
    }

    private static Cell MakeCell(string spec, string reference, SharedStringTable strings)
    {
        Cell cell = new Cell { CellReference = reference };
        if (spec.StartsWith("=", StringComparison.Ordinal))
        {
            string[] parts = spec.Substring(1).Split('|');
            cell.CellFormula = new CellFormula(parts[0]);
            if (parts.Length > 2 || parts[0].Length == 0)
            {
                cell.CellFormula.FormulaType = CellFormulaValues.Shared;
                cell.CellFormula.SharedIndex = 0;
                cell.CellFormula.Reference = parts.Length > 2 ? parts[2] : null;
            }

            spec = parts[1];
        }

        if (spec.StartsWith("#", StringComparison.Ordinal))
        {
            cell.StyleIndex = 1;
            spec = spec.Substring(1);
        }

        double number;
        if (double.TryParse(spec, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            cell.CellValue = new CellValue(spec);
        }
        else
        {
            strings.Append(new SharedStringItem(new Text(spec)));
            cell.DataType = CellValues.SharedString;
            cell.CellValue = new CellValue((strings.ChildElements.Count - 1).ToString(CultureInfo.InvariantCulture));
        }

        return cell;
    }
}
