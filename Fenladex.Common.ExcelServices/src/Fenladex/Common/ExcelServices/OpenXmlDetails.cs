namespace Fenladex.Common.ExcelServices
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using DocumentFormat.OpenXml.Packaging;
    using FormulaParsing;
    using NamedOptions;
    using Color = System.Drawing.Color;
    using Font = System.Drawing.Font;
    using FontStyle = System.Drawing.FontStyle;
    using Point = System.Drawing.Point;
    using S = DocumentFormat.OpenXml.Spreadsheet;

    /// <summary>
    /// The contents of an Excel workbook read from its Open XML package: sheets, cell values and formulas, styles.
    /// </summary>
    public partial class OpenXmlDetails : IDisposable
    {
        #region Private Fields

        private static readonly Dictionary<uint, string> BuiltInFormats = new Dictionary<uint, string>
        {
            { 0, "General" }, { 1, "0" }, { 2, "0.00" }, { 3, "#,##0" }, { 4, "#,##0.00" }, { 9, "0%" }, { 10, "0.00%" },
            { 11, "0.00E+00" }, { 12, "# ?/?" }, { 13, "# ??/??" }, { 14, "m/d/yyyy" }, { 15, "d-mmm-yy" }, { 16, "d-mmm" },
            { 17, "mmm-yy" }, { 18, "h:mm AM/PM" }, { 19, "h:mm:ss AM/PM" }, { 20, "h:mm" }, { 21, "h:mm:ss" },
            { 22, "m/d/yyyy h:mm" }, { 37, "#,##0 ;(#,##0)" }, { 38, "#,##0 ;[Red](#,##0)" }, { 39, "#,##0.00;(#,##0.00)" },
            { 40, "#,##0.00;[Red](#,##0.00)" }, { 45, "mm:ss" }, { 46, "[h]:mm:ss" }, { 47, "mm:ss.0" }, { 48, "##0.0E+0" }, { 49, "@" }
        };

        private static readonly string[] IndexedColors = ("000000 FFFFFF FF0000 00FF00 0000FF FFFF00 FF00FF 00FFFF "
            + "000000 FFFFFF FF0000 00FF00 0000FF FFFF00 FF00FF 00FFFF 800000 008000 000080 808000 800080 008080 C0C0C0 808080 "
            + "9999FF 993366 FFFFCC CCFFFF 660066 FF8080 0066CC CCCCFF 000080 FF00FF FFFF00 00FFFF 800080 800000 008080 0000FF "
            + "00CCFF CCFFFF CCFFCC FFFF99 99CCFF FF99CC CC99FF FFCC99 3366FF 33CCCC 99CC00 FFCC00 FF9900 FF6600 666699 969696 "
            + "003366 339966 003300 333300 993300 993366 333399 333333 000000 FFFFFF").Split(' ');

        private static readonly Regex CellReference = new Regex(@"(?<![A-Za-z0-9_.])(\$?)([A-Z]{1,3})(\$?)([0-9]+)(?![A-Za-z0-9_(!.])", RegexOptions.CultureInvariant);

        private readonly Dictionary<string, SheetContent> sheets = new Dictionary<string, SheetContent>(StringComparer.OrdinalIgnoreCase);

        private readonly List<CellStyle> cellStyles = new List<CellStyle>();

        private readonly Dictionary<uint, string> numberFormats = new Dictionary<uint, string>();

        private readonly List<Font> fonts = new List<Font>();

        private readonly List<Color> fontColors = new List<Color>();

        private readonly List<Color> fillColors = new List<Color>();

        private readonly List<Color> themeColors = new List<Color>();

        private readonly string tempFile;

        private readonly string converterPath;

        private readonly NamedFlag source;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenXmlDetails"/> class and reads the workbook.
        /// </summary>
        /// <param name="tempFile">The working copy of the workbook (.xlsx, .xlsm) to read; deleted on Dispose.</param>
        /// <param name="converterPath">The folder used to convert a legacy workbook, if any; deleted on Dispose.</param>
        /// <param name="originalPath">The path the user opened.</param>
        /// <param name="length">The length of the file the user opened.</param>
        /// <param name="hasOpenPassword">True if the file needed a password to open.</param>
        /// <param name="source">The copy the working file was made from (deleted on Dispose), enabled when it was converted.</param>
        internal OpenXmlDetails(string tempFile, string converterPath, string originalPath, long length, bool hasOpenPassword, NamedFlag source)
        {
            this.tempFile = tempFile;
            this.converterPath = converterPath;
            this.source = source;
            this.Worksheets = new Collection<Worksheet>();
            this.DefinedNames = new Collection<DefinedName>();
            this.CodeModules = new Collection<CodeModule>();
            this.DataConnections = new Collection<DataConnection>();
            this.PivotTables = new Collection<PivotTable>();
            this.TempPathRoot = Path.GetDirectoryName(tempFile);

            using (SpreadsheetDocument document = SpreadsheetDocument.Open(tempFile, false))
            {
                WorkbookPart workbookPart = document.WorkbookPart;
                S.Workbook workbook = workbookPart.Workbook;
                this.Date1904 = workbook.WorkbookProperties != null && workbook.WorkbookProperties.Date1904 != null && workbook.WorkbookProperties.Date1904.Value;
                this.ReadStyles(workbookPart);

                string[][] links = ReadExternalLinks(workbookPart, originalPath);
                string[] sharedStrings = workbookPart.SharedStringTablePart == null ? new string[0]
                    : workbookPart.SharedStringTablePart.SharedStringTable.Elements<S.SharedStringItem>().Select(TextOf).ToArray();

                foreach (S.Sheet sheet in workbook.Sheets.Elements<S.Sheet>())
                {
                    string name = sheet.Name.Value;
                    string relationshipId = sheet.Id.Value;
                    this.Worksheets.Add(new Worksheet(
                        sheet.SheetId.Value.ToString(CultureInfo.InvariantCulture) + " " + Uri.EscapeDataString(name) + " " + relationshipId,
                        name,
                        sheet.State == null ? "" : sheet.State.InnerText));

                    SheetContent content = new SheetContent();
                    this.sheets[name] = content;
                    WorksheetPart part = workbookPart.GetPartById(relationshipId) as WorksheetPart;
                    if (part != null)
                    {
                        ReadSheet(part, content, sharedStrings, links);
                    }
                }

                this.ReadDefinedNames(workbook, links);
                this.ReadDataConnections(workbookPart);
                this.ReadPivotTables(workbookPart);
                this.ReadCodeModules(workbookPart);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the sheets of the workbook in tab order.
        /// </summary>
        public Collection<Worksheet> Worksheets { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the workbook counts dates from 1904.
        /// </summary>
        public bool Date1904 { get; private set; }

        public Collection<DefinedName> DefinedNames { get; private set; }

        public Collection<CodeModule> CodeModules { get; private set; }

        public Collection<DataConnection> DataConnections { get; private set; }

        public Collection<PivotTable> PivotTables { get; private set; }

        /// <summary>
        /// Gets or sets the folder that holds the working copies.
        /// </summary>
        public string TempPathRoot { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether TempPathRoot is deleted on Dispose.
        /// </summary>
        public bool DeleteTempPathRootOnClose { get; set; }

        public bool ConversionRequired { get; set; }

        public bool OfcConversionSuccessful { get; set; }

        public double OfcConversionTime { get; set; }

        public bool AutomationConversionSuccessful { get; set; }

        public double AutomationConversionTime { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the A1 reference of a cell.
        /// </summary>
        /// <param name="point">Zero-based column (X) and row (Y).</param>
        /// <returns>The reference, e.g. "B3".</returns>
        public static string PointToA1Ref(Point point)
        {
            return CellReferenceParser.PointToReference(new Point(point.X + 1, point.Y + 1));
        }

        /// <summary>
        /// Gets the number of rows and columns used on a sheet, counted from A1.
        /// </summary>
        /// <param name="sheetName">The sheet.</param>
        /// <param name="rows">The number of rows.</param>
        /// <param name="columns">The number of columns.</param>
        /// <param name="lastRows">The number of rows again.</param>
        /// <param name="lastColumns">The number of columns again.</param>
        /// <returns>True if the sheet exists.</returns>
        public bool GetSheetSize(string sheetName, ref int rows, ref int columns, ref int lastRows, ref int lastColumns)
        {
            SheetContent content;
            bool found = this.sheets.TryGetValue(sheetName, out content);
            rows = lastRows = found ? content.Rows : 0;
            columns = lastColumns = found ? content.Columns : 0;
            return found;
        }

        /// <summary>
        /// Gets a hash of the contents (values and formulas) of a sheet: equal contents give equal hashes.
        /// </summary>
        public string GetSheetHashCode(string sheetName)
        {
            SheetContent content;
            return this.sheets.TryGetValue(sheetName, out content) ? content.Hash : "";
        }

        /// <summary>
        /// Gets the formula of a cell (zero-based row and column), "" when it has none.
        /// </summary>
        public string GetCellFormula(string sheetName, int row, int column)
        {
            CellEntry cell = this.FindCell(sheetName, row, column);
            return cell == null ? "" : cell.Formula;
        }

        /// <summary>
        /// Gets the formula of a cell with its font and colours.
        /// </summary>
        public string GetCellFormula(string sheetName, int row, int column, ref Font font, ref Color textColor, ref Color backColor)
        {
            this.GetCellStyle(this.FindCell(sheetName, row, column), ref font, ref textColor, ref backColor);
            return this.GetCellFormula(sheetName, row, column);
        }

        /// <summary>
        /// Gets the value stored in a cell, or the last result of its formula.
        /// </summary>
        public string GetRawCellValue(string sheetName, int row, int column)
        {
            CellEntry cell = this.FindCell(sheetName, row, column);
            return cell == null ? "" : cell.Value;
        }

        /// <summary>
        /// Gets the value of a cell as Excel displays it, and its data type.
        /// </summary>
        public string GetCellValue(string sheetName, int row, int column, ref CellDataType dataType)
        {
            CellEntry cell = this.FindCell(sheetName, row, column);
            dataType = CellDataType.None;
            if (cell == null || cell.Value.Length == 0)
            {
                return "";
            }

            switch (cell.Type)
            {
                case "b":
                    dataType = CellDataType.Boolean;
                    return cell.Value == "1" ? "TRUE" : "FALSE";
                case "e":
                    dataType = CellDataType.Error;
                    return cell.Value;
                case "n":
                    double number;
                    if (double.TryParse(cell.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        string format = this.GetNumberFormat(cell.Style);
                        string dateFormat = ToDateFormat(format);
                        dataType = dateFormat != null ? CellDataType.DateTime : CellDataType.Number;
                        return dateFormat != null ? FormatDate(number, dateFormat, this.Date1904) : FormatNumber(number, format);
                    }

                    dataType = CellDataType.String;
                    return cell.Value;
                default:
                    dataType = CellDataType.String;
                    return cell.Value;
            }
        }

        /// <summary>
        /// Gets the value of a cell as Excel displays it, with its font and colours.
        /// </summary>
        public string GetCellValue(string sheetName, int row, int column, ref Font font, ref Color textColor, ref Color backColor)
        {
            CellDataType dataType = CellDataType.None;
            this.GetCellStyle(this.FindCell(sheetName, row, column), ref font, ref textColor, ref backColor);
            return this.GetCellValue(sheetName, row, column, ref dataType);
        }

        /// <summary>
        /// Deletes the working copies and releases the fonts.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Deletes the working copies and releases the fonts.
        /// </summary>
        /// <param name="disposing">True when called from Dispose.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected virtual void Dispose(bool disposing)
        {
            foreach (Font font in this.fonts)
            {
                font.Dispose();
            }

            this.fonts.Clear();
            try
            {
                foreach (string file in new[] { this.tempFile, this.source == null ? null : this.source.GetLabel() })
                {
                    if (!string.IsNullOrEmpty(file) && File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }

                if (!string.IsNullOrEmpty(this.converterPath) && Directory.Exists(this.converterPath))
                {
                    Directory.Delete(this.converterPath, true);
                }

                if (this.DeleteTempPathRootOnClose && Directory.Exists(this.TempPathRoot))
                {
                    Directory.Delete(this.TempPathRoot, true);
                }
            }
            catch
            {
            }
        }

        private static string TextOf(S.SharedStringItem item)
        {
            return item.Text != null ? item.Text.Text : string.Concat(item.Elements<S.Run>().Select(r => r.Text == null ? "" : r.Text.Text));
        }

        private static void ReadSheet(WorksheetPart part, SheetContent content, string[] sharedStrings, string[][] links)
        {
            S.SheetData data = part.Worksheet.GetFirstChild<S.SheetData>();
            if (data == null)
            {
                return;
            }

            Dictionary<uint, Tuple<string, int, int>> sharedFormulas = new Dictionary<uint, Tuple<string, int, int>>();
            StringBuilder hashText = new StringBuilder();
            int row = -1;
            foreach (S.Row rowElement in data.Elements<S.Row>())
            {
                row = rowElement.RowIndex != null ? (int)rowElement.RowIndex.Value - 1 : row + 1;
                int column = -1;
                foreach (S.Cell cellElement in rowElement.Elements<S.Cell>())
                {
                    column = cellElement.CellReference != null ? CellReferenceParser.ParseCellReference(cellElement.CellReference.Value).X - 1 : column + 1;
                    CellEntry cell = new CellEntry();
                    cell.Style = cellElement.StyleIndex != null ? cellElement.StyleIndex.Value : 0;
                    cell.Type = cellElement.DataType == null ? "n" : cellElement.DataType.InnerText;
                    string value = cellElement.CellValue == null ? "" : cellElement.CellValue.Text;
                    if (cell.Type == "s" && value.Length > 0)
                    {
                        value = sharedStrings[int.Parse(value, CultureInfo.InvariantCulture)];
                    }
                    else if (cell.Type == "inlineStr")
                    {
                        value = cellElement.InlineString == null ? "" : cellElement.InlineString.InnerText;
                    }

                    cell.Value = value;
                    cell.Formula = CellReferenceParser.ReplaceBracketReferences(ReadFormula(cellElement.CellFormula, row, column, sharedFormulas), links[0], links[1]);
                    content.Cells[Key(row, column)] = cell;
                    if (cell.Value.Length > 0 || cell.Formula.Length > 0)
                    {
                        content.Rows = Math.Max(content.Rows, row + 1);
                        content.Columns = Math.Max(content.Columns, column + 1);
                        hashText.Append(row).Append(',').Append(column).Append('\t').Append(cell.Value).Append('\t').Append(cell.Formula).Append('\n');
                    }
                }
            }

            using (SHA1 sha = SHA1.Create())
            {
                content.Hash = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(hashText.ToString())));
            }
        }

        /// <summary>
        /// Gets the formula of a cell with a leading "=", expanding a shared formula from its first cell.
        /// </summary>
        private static string ReadFormula(S.CellFormula formula, int row, int column, Dictionary<uint, Tuple<string, int, int>> sharedFormulas)
        {
            if (formula == null)
            {
                return "";
            }

            string text = formula.Text ?? "";
            if (formula.FormulaType != null && formula.FormulaType.InnerText == "shared" && formula.SharedIndex != null)
            {
                Tuple<string, int, int> master;
                if (text.Length > 0)
                {
                    sharedFormulas[formula.SharedIndex.Value] = Tuple.Create(text, row, column);
                }
                else if (sharedFormulas.TryGetValue(formula.SharedIndex.Value, out master))
                {
                    text = ShiftFormula(master.Item1, row - master.Item2, column - master.Item3);
                }
            }

            return text.Length > 0 ? "=" + text : "";
        }

        /// <summary>
        /// Moves the relative A1 references of a formula by the given rows and columns (text in quotes is kept).
        /// </summary>
        private static string ShiftFormula(string formula, int rows, int columns)
        {
            string[] parts = Regex.Split(formula, "(\"[^\"]*\"|'[^']*')");
            for (int i = 0; i < parts.Length; i += 2)
            {
                parts[i] = CellReference.Replace(parts[i], m =>
                {
                    int column = CellReferenceParser.ParseCellReference(m.Groups[2].Value).X;
                    int row = int.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture);
                    return m.Groups[1].Value + CellReferenceParser.ColumnToLetters(m.Groups[1].Length > 0 ? column : column + columns)
                        + m.Groups[3].Value + (m.Groups[3].Length > 0 ? row : row + rows).ToString(CultureInfo.InvariantCulture);
                });
            }

            return string.Concat(parts);
        }

        private static long Key(int row, int column)
        {
            return ((long)row << 16) | (uint)column;
        }

        /// <summary>
        /// Turns an Excel number format into a .NET date format, or null when it does not show a date or time.
        /// </summary>
        private static string ToDateFormat(string format)
        {
            string plain = Regex.Replace(format.Split(';')[0], "\"[^\"]*\"|\\\\.|\\[[^\\]]*\\]|_.|\\*.", "");
            if (format.StartsWith("[h]", StringComparison.OrdinalIgnoreCase) || format.StartsWith("[m]", StringComparison.OrdinalIgnoreCase))
            {
                plain = format.Substring(1, 1) + plain;
            }

            if (plain.IndexOfAny("dmyhsDMYHS".ToCharArray()) < 0 || string.Equals(plain, "General", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            bool twelveHours = Regex.IsMatch(plain, "AM/PM|A/P", RegexOptions.IgnoreCase);
            List<string> tokens = Regex.Matches(Regex.Replace(plain, "AM/PM|A/P", "\u0001", RegexOptions.IgnoreCase), "([dmyhs])\\1*|\\.0+|.", RegexOptions.IgnoreCase)
                .Cast<Match>().Select(m => m.Value).ToList();
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < tokens.Count; i++)
            {
                string token = tokens[i];
                char kind = char.ToLowerInvariant(token[0]);
                if (kind == 'm' && token.Length <= 2)
                {
                    // Minutes after hours or before seconds, months otherwise.
                    string before = tokens.Take(i).LastOrDefault(t => "dmyhs".IndexOf(char.ToLowerInvariant(t[0])) >= 0);
                    string after = tokens.Skip(i + 1).FirstOrDefault(t => "dmyhs".IndexOf(char.ToLowerInvariant(t[0])) >= 0);
                    bool minutes = (before != null && char.ToLowerInvariant(before[0]) == 'h') || (after != null && char.ToLowerInvariant(after[0]) == 's');
                    result.Append(minutes ? token.ToLowerInvariant() : token.ToUpperInvariant());
                }
                else if ("dmys".IndexOf(kind) >= 0)
                {
                    result.Append(kind == 'm' ? token.ToUpperInvariant().Substring(0, Math.Min(token.Length, 4)) : token.ToLowerInvariant());
                }
                else if (kind == 'h')
                {
                    result.Append(twelveHours ? token.ToLowerInvariant() : token.ToUpperInvariant());
                }
                else if (token == "\u0001")
                {
                    result.Append("tt");
                }
                else if (token.StartsWith(".0", StringComparison.Ordinal))
                {
                    result.Append('.').Append('f', token.Length - 1);
                }
                else
                {
                    result.Append('\\').Append(token);
                }
            }

            return result.ToString();
        }

        private static string FormatDate(double serial, string format, bool date1904)
        {
            return ByteStreamUtilities.ByteStreamHelpers.ToExcelDate(serial.ToString("R", CultureInfo.InvariantCulture), date1904).ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats a number with an Excel number format, using the .NET custom format that has the same meaning.
        /// </summary>
        private static string FormatNumber(double number, string format)
        {
            string[] sections = format.Split(';');
            string netFormat = string.Join(";", sections.Take(3).Select(section =>
                Regex.Replace(Regex.Replace(section, "\\[\\$([^-\\]]*)[^\\]]*\\]", "\"$1\""), "\\[[^\\]]*\\]|\\*.", "").Replace("?", "#").Replace("@", "")));
            netFormat = Regex.Replace(netFormat, "_.", " ");
            if (netFormat.Trim().Length == 0 || netFormat.IndexOf("General", StringComparison.OrdinalIgnoreCase) >= 0 || netFormat.Contains("/"))
            {
                return number.ToString("G15", CultureInfo.InvariantCulture);
            }

            return number.ToString(netFormat, CultureInfo.InvariantCulture);
        }

        private CellEntry FindCell(string sheetName, int row, int column)
        {
            SheetContent content;
            CellEntry cell;
            return this.sheets.TryGetValue(sheetName, out content) && content.Cells.TryGetValue(Key(row, column), out cell) ? cell : null;
        }

        private string GetNumberFormat(uint style)
        {
            uint id = style < this.cellStyles.Count ? this.cellStyles[(int)style].NumberFormat : 0;
            string format;
            return this.numberFormats.TryGetValue(id, out format) || BuiltInFormats.TryGetValue(id, out format) ? format : "General";
        }

        private void GetCellStyle(CellEntry cell, ref Font font, ref Color textColor, ref Color backColor)
        {
            CellStyle style = cell != null && cell.Style < this.cellStyles.Count ? this.cellStyles[(int)cell.Style] : (this.cellStyles.Count > 0 ? this.cellStyles[0] : new CellStyle());
            if (this.fonts.Count == 0)
            {
                this.fonts.Add(new Font("Calibri", 11f));
                this.fontColors.Add(Color.Black);
            }

            int fontIndex = style.Font < this.fonts.Count ? (int)style.Font : 0;
            font = this.fonts[fontIndex];
            textColor = this.fontColors[fontIndex];
            backColor = style.Fill < this.fillColors.Count && this.fillColors[(int)style.Fill] != Color.Empty ? this.fillColors[(int)style.Fill] : Color.White;
        }

        private void ReadStyles(WorkbookPart workbookPart)
        {
            if (workbookPart.ThemePart != null && workbookPart.ThemePart.Theme.ThemeElements != null)
            {
                foreach (DocumentFormat.OpenXml.OpenXmlElement color in workbookPart.ThemePart.Theme.ThemeElements.ColorScheme.ChildElements)
                {
                    DocumentFormat.OpenXml.OpenXmlElement value = color.FirstChild;
                    DocumentFormat.OpenXml.OpenXmlAttribute rgb = value == null ? default(DocumentFormat.OpenXml.OpenXmlAttribute)
                        : value.GetAttributes().FirstOrDefault(a => a.LocalName == (value.LocalName == "sysClr" ? "lastClr" : "val"));
                    this.themeColors.Add(rgb.Value == null ? Color.Black : System.Drawing.ColorTranslator.FromHtml("#" + rgb.Value));
                }

                // Excel numbers the first four theme colours light 1, dark 1, light 2, dark 2.
                for (int i = 0; i + 1 < Math.Min(4, this.themeColors.Count); i += 2)
                {
                    Color dark = this.themeColors[i];
                    this.themeColors[i] = this.themeColors[i + 1];
                    this.themeColors[i + 1] = dark;
                }
            }

            S.Stylesheet stylesheet = workbookPart.WorkbookStylesPart == null ? null : workbookPart.WorkbookStylesPart.Stylesheet;
            if (stylesheet == null)
            {
                return;
            }

            if (stylesheet.NumberingFormats != null)
            {
                foreach (S.NumberingFormat format in stylesheet.NumberingFormats.Elements<S.NumberingFormat>())
                {
                    this.numberFormats[format.NumberFormatId.Value] = format.FormatCode.Value;
                }
            }

            if (stylesheet.Fonts != null)
            {
                foreach (S.Font font in stylesheet.Fonts.Elements<S.Font>())
                {
                    FontStyle style = (font.Bold != null ? FontStyle.Bold : FontStyle.Regular) | (font.Italic != null ? FontStyle.Italic : FontStyle.Regular)
                        | (font.Underline != null ? FontStyle.Underline : FontStyle.Regular) | (font.Strike != null ? FontStyle.Strikeout : FontStyle.Regular);
                    this.fonts.Add(new Font(font.FontName != null ? font.FontName.Val.Value : "Calibri", font.FontSize != null ? (float)font.FontSize.Val.Value : 11f, style));
                    this.fontColors.Add(this.ToColor(font.Color, Color.Black));
                }
            }

            if (stylesheet.Fills != null)
            {
                foreach (S.Fill fill in stylesheet.Fills.Elements<S.Fill>())
                {
                    bool solid = fill.PatternFill != null && fill.PatternFill.PatternType != null && fill.PatternFill.PatternType.InnerText == "solid";
                    this.fillColors.Add(solid ? this.ToColor(fill.PatternFill.ForegroundColor, Color.Empty) : Color.Empty);
                }
            }

            if (stylesheet.CellFormats != null)
            {
                foreach (S.CellFormat format in stylesheet.CellFormats.Elements<S.CellFormat>())
                {
                    CellStyle style = new CellStyle();
                    style.NumberFormat = format.NumberFormatId != null ? format.NumberFormatId.Value : 0;
                    style.Font = format.FontId != null ? format.FontId.Value : 0;
                    style.Fill = format.FillId != null ? format.FillId.Value : 0;
                    this.cellStyles.Add(style);
                }
            }
        }

        /// <summary>
        /// Gets the colour an rgb, theme (with tint) or indexed colour element stands for.
        /// </summary>
        private Color ToColor(S.ColorType color, Color automatic)
        {
            if (color == null)
            {
                return automatic;
            }

            Color result = automatic;
            if (color.Rgb != null && color.Rgb.Value.Length >= 6)
            {
                result = System.Drawing.ColorTranslator.FromHtml("#" + color.Rgb.Value.Substring(color.Rgb.Value.Length - 6));
            }
            else if (color.Theme != null && color.Theme.Value < this.themeColors.Count)
            {
                result = this.themeColors[(int)color.Theme.Value];
            }
            else if (color.Indexed != null && color.Indexed.Value < IndexedColors.Length)
            {
                result = System.Drawing.ColorTranslator.FromHtml("#" + IndexedColors[color.Indexed.Value]);
            }

            double tint = color.Tint != null ? color.Tint.Value : 0;
            Func<int, int> shade = c => (int)Math.Round(tint < 0 ? c * (1 + tint) : c + ((255 - c) * tint));
            return tint == 0 || result == Color.Empty ? result : Color.FromArgb(shade(result.R), shade(result.G), shade(result.B));
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// The contents of one sheet: its cells by position, its used size and the hash of its contents.
        /// </summary>
        private sealed class SheetContent
        {
            internal readonly Dictionary<long, CellEntry> Cells = new Dictionary<long, CellEntry>();

            internal int Rows;

            internal int Columns;

            internal string Hash = "";
        }

        /// <summary>
        /// One cell: its stored value (or last result), its type attribute, its formula and its style index.
        /// </summary>
        private sealed class CellEntry
        {
            internal string Value;

            internal string Type;

            internal string Formula;

            internal uint Style;
        }

        /// <summary>
        /// The number format, font and fill of a cell style.
        /// </summary>
        private sealed class CellStyle
        {
            internal uint NumberFormat;

            internal uint Font;

            internal uint Fill;
        }

        #endregion
    }
}
