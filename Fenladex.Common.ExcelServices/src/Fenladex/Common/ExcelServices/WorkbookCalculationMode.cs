using System.Diagnostics.CodeAnalysis;

namespace Fenladex.Common.ExcelServices
{
  /// <summary>
  /// Specifies the mode used to recalculate formulas in a <see cref="Workbook"/>.
  /// </summary>
  public enum WorkbookCalculationMode
  {
    /// <summary>
    /// Recalculates formulas automatically with automatic updates to keep data tables (edits to formulas or values that the formula depends on) already open
    /// or opened later up-to-date.
    /// </summary>
    Auto,

    /// <summary>
    /// Recalculates formulas automatically without keeping data tables up-to-date.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "NoTable")]
    AutoNoTable,

    /// <summary>
    /// Requires recalculation of formulas that you request yourself with the <see cref="Worksheet.CalculateRange(string,CellCalculationMode)"/>
    /// method or other similar methods.
    /// </summary>
    Manual
  }
}
