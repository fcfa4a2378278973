using System;

namespace Fenladex.Common.ExcelServices
{
  /// <summary>
  /// Specifies the type of data held in a <see cref="ICell"/>.
  /// </summary>
  public enum CellDataType
  {
    /// <summary>
    /// The cell does not have a value. This can happen if no particular value has been set in the cell.
    /// </summary>
    None,
    /// <summary>
    /// The cell has a boolean value.
    /// </summary>
    Boolean,
    /// <summary>
    /// The cell has an error value.
    /// </summary>
    Error,
    /// <summary>
    /// The cell has a decimal number value.
    /// </summary>
    Number,
    /// <summary>
    /// The cell has a string value.
    /// </summary>
    String,
      /// <summary>
      /// The cell has a datetime value.
      /// </summary>
    DateTime,
  }
}
