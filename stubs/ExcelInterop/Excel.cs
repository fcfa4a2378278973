// Stand-in for Microsoft.Office.Interop.Excel (Microsoft Excel is not available here): only the types and
// members that Fenladex.Common.ExcelServices calls. Workbooks and sheets live in memory; SaveAs writes the data
// set or pasted into each sheet as an XML Spreadsheet 2003 file. What only a real Excel can do (opening and
// converting workbooks, converting formulas, Excel 4 macros) is refused with a COMException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat { xlWorkbookNormal = -4143, xlOpenXMLWorkbook = 51, xlOpenXMLWorkbookMacroEnabled = 52, xlOpenXMLTemplate = 54, xlExcel8 = 56 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public enum XlSaveConflictResolution { xlLocalSessionChanges = 2 }

    public enum XlSheetType { xlWorksheet = -4167 }

    public enum XlRangeValueDataType { xlRangeValueXMLSpreadsheet = 11 }

    public enum XlInsertShiftDirection { xlShiftDown = -4121, xlShiftToRight = -4161 }

    public enum XlDeleteShiftDirection { xlShiftToLeft = -4159, xlShiftUp = -4162 }

    public enum XlCorruptLoad { xlNormalLoad = 0, xlRepairFile = 1 }

    public enum XlReferenceStyle { xlR1C1 = -4150, xlA1 = 1 }

    public enum XlReferenceType { xlAbsolute = 1 }

    public interface _Application
    {
        object ConvertFormula(object formula, XlReferenceStyle fromReferenceStyle, object toReferenceStyle, object toAbsolute, object relativeTo);

        object ExecuteExcel4Macro(string macro);
    }

    public interface _Workbook
    {
        string Name { get; }

        string FullName { get; }

        string Title { get; set; }

        Sheets Worksheets { get; }

        bool Saved { get; set; }

        bool ReadOnly { get; }

        Application Application { get; }

        void Activate();

        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local);
    }

    public interface _Worksheet
    {
        string Name { get; set; }

        void Activate();

        void Delete();

        Range get_Range(object Cell1, object Cell2);
    }

    /// <summary>The Excel application: hands out workbooks, refuses what needs a real Excel.</summary>
    public class Application : _Application
    {
        private readonly Workbooks workbooks;

        public Application()
        {
            this.workbooks = new Workbooks(this);
        }

        public string Version { get { return "16.0"; } }

        public bool Visible { get; set; }

        public int Hwnd { get { return 0; } }

        public Workbooks Workbooks { get { return this.workbooks; } }

        public object ConvertFormula(object formula, XlReferenceStyle fromReferenceStyle, object toReferenceStyle, object toAbsolute, object relativeTo)
        {
            throw Refused("converting formulas");
        }

        public object ExecuteExcel4Macro(string macro)
        {
            throw Refused("Excel 4 macros");
        }

        public void Quit()
        {
        }

        internal static COMException Refused(string what)
        {
            return new COMException("Microsoft Excel is needed for " + what + "; the Excel stand-in cannot do it.", unchecked((int)0x800A03EC));
        }
    }

    public class Workbooks
    {
        private readonly Application application;
        private int created;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        public Workbook Add(object Template)
        {
            return new Workbook(this.application, "Book" + (++this.created).ToString(CultureInfo.InvariantCulture));
        }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            throw Application.Refused("opening " + Path.GetFileName(Filename));
        }
    }

    public class Workbook : _Workbook
    {
        private readonly Application application;

        internal Workbook(Application application, string name)
        {
            this.application = application;
            this.Name = this.FullName = name;
            this.Title = "";
            this.Saved = true;
            this.Worksheets = new Sheets(this);
            this.Worksheets.Add(Type.Missing, Type.Missing, Type.Missing, XlSheetType.xlWorksheet);
            this.Saved = true;
        }

        public string Name { get; private set; }

        public string FullName { get; private set; }

        public string Title { get; set; }

        public Sheets Worksheets { get; private set; }

        public bool Saved { get; set; }

        public bool ReadOnly { get { return false; } }

        public Application Application { get { return this.application; } }

        public void Activate()
        {
        }

        /// <summary>Writes every sheet's cells as XML Spreadsheet 2003, whatever the file format asked for.</summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            XNamespace o = "urn:schemas-microsoft-com:office:office";
            var root = new XElement(ss + "Workbook", new XAttribute("xmlns", ss.NamespaceName), new XAttribute(XNamespace.Xmlns + "ss", ss.NamespaceName),
                new XElement(o + "DocumentProperties", new XElement(o + "Title", this.Title)));
            foreach (Worksheet sheet in this.Worksheets.List)
            {
                var table = new XElement(ss + "Table");
                foreach (var row in sheet.Cells.GroupBy(c => c.Key.Item1).OrderBy(g => g.Key))
                {
                    table.Add(new XElement(ss + "Row", new XAttribute(ss + "Index", row.Key),
                        row.OrderBy(c => c.Key.Item2).Select(c => new XElement(ss + "Cell", new XAttribute(ss + "Index", c.Key.Item2),
                            new XElement(ss + "Data", new XAttribute(ss + "Type", c.Value[0]), c.Value[1])))));
                }

                root.Add(new XElement(ss + "Worksheet", new XAttribute(ss + "Name", sheet.Name), table));
            }

            var path = (string)Filename;
            new XDocument(new XDeclaration("1.0", "utf-8", null), new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""), root).Save(path);
            this.FullName = Path.GetFullPath(path);
            this.Name = Path.GetFileName(path);
            this.Saved = true;
        }

        /// <summary>The workbook lives only in memory: nothing to release.</summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
        }
    }

    public class Sheets
    {
        private readonly Workbook workbook;
        private readonly List<Worksheet> sheets = new List<Worksheet>();
        private int created;

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count { get { return this.sheets.Count; } }

        internal List<Worksheet> List { get { return this.sheets; } }

        /// <summary>Gets a sheet by its 1-based index.</summary>
        public object this[object Index]
        {
            get { return this.sheets[(int)Index - 1]; }
        }

        public object Add(object Before, object After, object Count, object Type)
        {
            var position = After is Worksheet ? this.sheets.IndexOf((Worksheet)After) + 1 : 0;
            var sheet = new Worksheet(this.workbook, "Sheet" + (++this.created).ToString(CultureInfo.InvariantCulture));
            this.sheets.Insert(position, sheet);
            this.workbook.Saved = false;
            return sheet;
        }

        internal void Remove(Worksheet sheet)
        {
            if (this.sheets.Count < 2)
            {
                throw Application.Refused("deleting the last sheet");
            }

            this.sheets.Remove(sheet);
            this.workbook.Saved = false;
        }
    }

    public class Worksheet : _Worksheet
    {
        private readonly Workbook workbook;
        private string name;

        internal Worksheet(Workbook workbook, string name)
        {
            this.workbook = workbook;
            this.name = name;
            this.Cells = new Dictionary<Tuple<int, int>, string[]>();
        }

        /// <summary>Gets the cells: (row, column), both 1-based, to { data type, text }.</summary>
        internal Dictionary<Tuple<int, int>, string[]> Cells { get; private set; }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; this.Changed(); }
        }

        public void Activate()
        {
        }

        public void Delete()
        {
            this.workbook.Worksheets.Remove(this);
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            var address = (string)Cell1 + (Cell2 is string ? ":" + (string)Cell2 : "");
            return new Range(this, address);
        }

        internal void Changed()
        {
            this.workbook.Saved = false;
        }
    }

    /// <summary>A rectangle of cells; whole rows ("5:7") and whole columns ("C:D") are allowed.</summary>
    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int top, left, bottom, right;

        internal Range(Worksheet sheet, string address)
        {
            this.sheet = sheet;
            var parts = address.Replace("$", "").Split(':');
            int[] first = ParseCell(parts[0]), last = ParseCell(parts[parts.Length - 1]);
            this.top = first[0] == 0 ? 1 : first[0];
            this.left = first[1] == 0 ? 1 : first[1];
            this.bottom = last[0] == 0 ? 1048576 : last[0];
            this.right = last[1] == 0 ? 16384 : last[1];
        }

        public Range Rows { get { return this; } }

        public Range Columns { get { return this; } }

        /// <summary>There is no layout in the stand-in: nothing to fit.</summary>
        public object AutoFit()
        {
            return true;
        }

        public void set_Value(object RangeValueDataType, object value)
        {
            if (RangeValueDataType is XlRangeValueDataType && (XlRangeValueDataType)RangeValueDataType == XlRangeValueDataType.xlRangeValueXMLSpreadsheet)
            {
                this.PasteXmlSpreadsheet((string)value);
            }
            else
            {
                var text = Convert.ToString(value, CultureInfo.InvariantCulture);
                double number;
                var type = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? "Number" : "String";
                this.sheet.Cells[Tuple.Create(this.top, this.left)] = new[] { type, text };
            }

            this.sheet.Changed();
        }

        public object Insert(object Shift, object CopyOrigin)
        {
            var down = Shift is XlInsertShiftDirection && (XlInsertShiftDirection)Shift == XlInsertShiftDirection.xlShiftDown;
            this.Move(down, down ? this.bottom - this.top + 1 : this.right - this.left + 1, false);
            return true;
        }

        public object Delete(object Shift)
        {
            var up = Shift is XlDeleteShiftDirection && (XlDeleteShiftDirection)Shift == XlDeleteShiftDirection.xlShiftUp;
            this.Move(up, up ? -(this.bottom - this.top + 1) : -(this.right - this.left + 1), true);
            return true;
        }

        private static int[] ParseCell(string reference)
        {
            int row = 0, column = 0;
            foreach (var ch in reference.ToUpperInvariant())
            {
                if (ch >= 'A' && ch <= 'Z')
                {
                    column = (column * 26) + (ch - 'A' + 1);
                }
                else if (ch >= '0' && ch <= '9')
                {
                    row = (row * 10) + (ch - '0');
                }
            }

            return new[] { row, column };
        }

        /// <summary>Moves the cells at or after this range (down/up when vertical, right/left otherwise) by the amount.</summary>
        private void Move(bool vertical, int amount, bool removeRange)
        {
            var moved = new Dictionary<Tuple<int, int>, string[]>();
            foreach (var cell in this.sheet.Cells)
            {
                int row = cell.Key.Item1, column = cell.Key.Item2;
                var inBand = vertical ? column >= this.left && column <= this.right : row >= this.top && row <= this.bottom;
                var inRange = inBand && (vertical ? row >= this.top && row <= this.bottom : column >= this.left && column <= this.right);
                if (removeRange && inRange)
                {
                    continue;
                }

                if (inBand && (vertical ? row >= this.top : column >= this.left))
                {
                    row += vertical ? amount : 0;
                    column += vertical ? 0 : amount;
                }

                moved[Tuple.Create(row, column)] = cell.Value;
            }

            this.sheet.Cells.Clear();
            foreach (var cell in moved)
            {
                this.sheet.Cells.Add(cell.Key, cell.Value);
            }
        }

        /// <summary>Puts the rows and cells of an XML Spreadsheet 2003 fragment at this range's top left cell.</summary>
        private void PasteXmlSpreadsheet(string xml)
        {
            var row = this.top - 1;
            foreach (var rowElement in XDocument.Parse(xml).Descendants().Where(e => e.Name.LocalName == "Row"))
            {
                row = IndexOf(rowElement, row + 1, this.top - 1);
                var column = this.left - 1;
                foreach (var cellElement in rowElement.Elements().Where(e => e.Name.LocalName == "Cell"))
                {
                    column = IndexOf(cellElement, column + 1, this.left - 1);
                    var data = cellElement.Elements().FirstOrDefault(e => e.Name.LocalName == "Data");
                    if (data != null)
                    {
                        var type = data.Attributes().FirstOrDefault(a => a.Name.LocalName == "Type");
                        this.sheet.Cells[Tuple.Create(row, column)] = new[] { type == null ? "String" : type.Value, data.Value };
                    }
                }
            }
        }

        private static int IndexOf(XElement element, int next, int origin)
        {
            var index = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "Index");
            return index == null ? next : origin + int.Parse(index.Value, CultureInfo.InvariantCulture);
        }
    }
}
