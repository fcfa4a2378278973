using System;
using System.Drawing;
using System.Globalization;
using Fenladex.Common.ExcelServices;

namespace CylaRo
{
  /// <summary>The kind of a formula token (FormulaToken.cs): no code names a kind.</summary>
  public enum FormulaTokenType
  {
  }

  /// <summary>The sub-kind of a formula token (FormulaToken.cs): no code names a sub-kind.</summary>
  public enum FormulaTokenSubtype
  {
  }

  /// <summary>
  /// Cell references in A1 form: "B3" is the point X = 2 (column), Y = 3 (row), both 1-based.
  /// </summary>
  public static class ExcelFormulaParser
  {
    /// <summary>
    /// The workbook format, which sets the last row and column a reference may name.
    /// </summary>
    public enum FileType
    {
      Type2003AndXP
    }

    public static string PointToA1Ref(Point cell)
    {
      return OpenXmlDetails.PointToA1Ref(new Point(cell.X - 1, cell.Y - 1));
    }

    public static Point A1RefToPoint(FileType type, String reference)
    {
      string text = reference.Replace("$", "").Trim().ToUpperInvariant();
      int i = 0;
      int column = 0;
      while (i < text.Length && text[i] >= 'A' && text[i] <= 'Z' && column <= 256)
        column = column * 26 + (text[i++] - 'A' + 1);

      int row;
      if (i == 0 || i == text.Length || text[i] == '0' ||
          !int.TryParse(text.Substring(i), NumberStyles.None, CultureInfo.InvariantCulture, out row))
        throw new FormatException("Not a cell reference in A1 form: " + reference);

      // The last column and row of an Excel 97-2003 worksheet, the one format callers name.
      if (column > 256 || row > 65536)
        throw new ArgumentOutOfRangeException("reference", reference, "The cell is outside the worksheet.");

      return new Point(column, row);
    }
  }
}
