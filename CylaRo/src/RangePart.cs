/*
 * Holds one part of a range reference: an error flag, its offset and text, optional workbook and
 * sheet names, the reference text, and start and end column and row numbers, each with a relative
 * flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace CylaRo
{
  public class RangePart
  {
    public bool IsError { get; set; }

    public int RangeOffset { get; set; }

    public String RangeValue { get; set; }

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public String WorkbookPath { get; set; }

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public String StartSheet { get; set; }

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public String EndSheet { get; set; }

    public String Reference { get; set; }

    /// <summary>
    /// With no constructor, these numbers start at 0 and the flags at false, unlike the -1 and true
    /// defaults FormulaToken sets.
    /// </summary>
    public int ColStart { get; set; }

    public int RowStart { get; set; }

    public bool ColStartRelative { get; set; }

    public bool RowStartRelative { get; set; }

    public int ColEnd { get; set; }

    public int RowEnd { get; set; }

    public bool ColEndRelative { get; set; }

    public bool RowEndRelative { get; set; }

  }  //  class

}  //  namespace
