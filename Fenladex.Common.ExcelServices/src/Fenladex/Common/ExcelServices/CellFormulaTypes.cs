using System;

namespace Fenladex.Common.ExcelServices
{
  /// <summary>
  /// Specifies the types of formulas held in a <see cref="ICell"/>.
  /// </summary>
  [Flags]
  public enum CellFormulaTypes
  {
    /// <summary>
    /// The cell does not have a formula, or the formula type is unknown.
    /// </summary>
    None = 0,
    /// <summary>
    /// The cell has a formula.
    /// </summary>
    Normal = 1,
    /// <summary>
    /// The cell has an array formula.
    /// </summary>
    Array = 2,
    /// <summary>
    /// The cell has a data table.
    /// </summary>
    DataTable = 4,
    /// <summary>
    /// The cell has a formula error.
    /// </summary>
    Error = 8
  }
}
