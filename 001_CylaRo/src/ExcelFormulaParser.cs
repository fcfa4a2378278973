using System;
using System.Drawing;
using System.Globalization;

namespace CylaRo
{
  public enum FormulaTokenType
  {
    Noop,
    Operand,
    Function,
    Subexpression,
    Argument,
    OperatorPrefix,
    OperatorInfix,
    OperatorPostfix,
    Whitespace,
    Unknown
  }

  public enum FormulaTokenSubtype
  {
    Nothing,
    Start,
    Stop,
    Text,
    Number,
    Logical,
    Error,
    Range,
    Math,
    Concatenation,
    Intersection,
    Union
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
      Type2003AndXP,
      Type2007AndLater
    }

    public static string PointToA1Ref(Point cell)
    {
      if (cell.X < 1 || cell.Y < 1)
        throw new ArgumentOutOfRangeException("cell");

      string column = "";
      for (int c = cell.X; c > 0; c = (c - 1) / 26)
        column = (char)('A' + (c - 1) % 26) + column;
      return column + cell.Y.ToString(CultureInfo.InvariantCulture);
    }

    public static Point A1RefToPoint(FileType type, String reference)
    {
      if (reference == null)
        throw new ArgumentNullException("reference");

      string text = reference.Replace("$", "").Trim().ToUpperInvariant();
      int i = 0;
      int column = 0;
      while (i < text.Length && text[i] >= 'A' && text[i] <= 'Z' && column <= 16384)
        column = column * 26 + (text[i++] - 'A' + 1);

      int row;
      if (i == 0 || i == text.Length || text[i] == '0' ||
          !int.TryParse(text.Substring(i), NumberStyles.None, CultureInfo.InvariantCulture, out row))
        throw new FormatException("Not a cell reference in A1 form: " + reference);

      int lastColumn = type == FileType.Type2003AndXP ? 256 : 16384;
      int lastRow = type == FileType.Type2003AndXP ? 65536 : 1048576;
      if (column > lastColumn || row > lastRow)
        throw new ArgumentOutOfRangeException("reference", reference, "The cell is outside the worksheet.");

      return new Point(column, row);
    }
  }
}
