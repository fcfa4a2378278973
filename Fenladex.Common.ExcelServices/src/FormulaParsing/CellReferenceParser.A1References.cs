namespace FormulaParsing
{
  using System;
  using System.Drawing;
  using System.Globalization;
  using System.Text;
  using System.Text.RegularExpressions;
  using Fenladex.Common.FileUtils;

  /// <summary>
  /// Formula Parser class: token classes and A1 references
  /// </summary>
  internal partial class CellReferenceParser
  {
    #region Fields

    /// <summary>
    /// A cell, a range of cells, whole columns or whole rows in A1 form
    /// </summary>
    private static readonly Regex A1Reference = new Regex(@"^(\$?[A-Za-z]{1,3}\$?\d+(:\$?[A-Za-z]{1,3}\$?\d+)?|\$?[A-Za-z]{1,3}:\$?[A-Za-z]{1,3}|\$?\d+:\$?\d+)$", RegexOptions.CultureInvariant);

    #endregion

    #region Enums

    /// <summary>What the tokenizer is reading</summary>
    private enum TokenState
    {
      Normal,
      InString,
      InQuotedSheetSuffix,
      InQuotedName,
      InError
    }

    #endregion

    #region Methods

    /// <summary>Gets the column letters of a column number</summary>
    /// <param name="column">1-based column number</param>
    /// <returns>The letters, e.g. "AB" for 28</returns>
    public static string ColumnToLetters(int column)
    {
      StringBuilder letters = new StringBuilder();
      for (; column > 0; column = (column - 1) / 26)
      {
        letters.Insert(0, (char)('A' + ((column - 1) % 26)));
      }

      return letters.ToString();
    }

    /// <summary>Gets the A1 reference of a cell, of a whole row (X &lt;= 0) or of a whole column (Y &lt;= 0)</summary>
    /// <param name="point">1-based column (X) and row (Y)</param>
    /// <returns>An A1 reference, e.g. "C5", "5:5" or "C:C"</returns>
    public static string PointToReference(Point point)
    {
      string row = point.Y.ToString(CultureInfo.InvariantCulture);
      if (point.X <= 0)
      {
        return row + ":" + row;
      }

      string column = ColumnToLetters(point.X);
      return point.Y <= 0 ? column + ":" + column : column + row;
    }

    /// <summary>Tells what a token between operators is</summary>
    /// <param name="token">The token text</param>
    /// <returns>Boolean, Number, Reference, SheetReferenceWithSpace (a quoted sheet name) or Name</returns>
    private static FormulaTokenKind ClassifyReference(string token)
    {
      if (string.Equals(token, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(token, "FALSE", StringComparison.OrdinalIgnoreCase))
      {
        return FormulaTokenKind.Boolean;
      }

      double number;
      if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
      {
        return FormulaTokenKind.Number;
      }

      int sheetEnd = token.LastIndexOf('!');
      if (sheetEnd >= 0 && token.StartsWith("'", StringComparison.Ordinal))
      {
        return FormulaTokenKind.SheetReferenceWithSpace;
      }

      return A1Reference.IsMatch(token.Substring(sheetEnd + 1)) ? FormulaTokenKind.Reference : FormulaTokenKind.Name;
    }

    /// <summary>Gets the folder of a workbook path, local or web</summary>
    /// <param name="bookName">Path of the workbook</param>
    /// <returns>The folder</returns>
    private static string GetFolderPath(string bookName)
    {
      return FileUtility.GetDirectoryName(bookName);
    }

    #endregion
  }
}
