/*
 * Carries one parsed formula token: its text, type, subtype and offset, plus optional detail for
 * DDE links, external workbook paths, sheet spans, row and column bounds with relative flags, and
 * an item name. The main constructor fills the detail fields with fixed defaults, and the copy
 * constructor duplicates another token field by field. Every property stays publicly settable, so
 * callers can fill in the detail after construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace CylaRo
{
  public class FormulaToken
	{
    #region Construction

    /// <summary>
    /// Numeric indices and row and column bounds start at -1, every string at empty and all four
    /// relative flags at true, so a token given no reference detail still has no null strings.
    /// </summary>
    public FormulaToken(String value, 
                        FormulaTokenType type,
                        FormulaTokenSubtype subtype,
                        int tokenOffset)
		{
      Value = value;
      FormulaType = type;
      Subtype = subtype;
      TokenOffset = tokenOffset;
      DdeApplicationTopicIndex = -1;
      // Chained assignment gives all four strings the same empty value in one statement.
      DdeApplication = 
      DdeTopic = 
      DdeItem = 
      WorkbookPath = "";
      StartSheet = EndSheet = "";
      WorkbookPathIndex = -1;
      RowStart = RowEnd = -1;
      RowStartRelative = RowEndRelative = true;
      ColStart = ColEnd = -1;
      ColStartRelative = ColEndRelative = true;
      ItemName = "";
    }

    /// <summary>
    /// Copies each of the 21 properties one by one and does not call the other constructor, so a
    /// property added to the class must also be copied here or copies will leave it at its type's
    /// default.
    /// </summary>
    public FormulaToken(FormulaToken tokenItem)
		{
      if (tokenItem == null)
        throw new ArgumentNullException("tokenItem");

      Value = tokenItem.Value;
      FormulaType = tokenItem.FormulaType;
      Subtype = tokenItem.Subtype;
      TokenOffset = tokenItem.TokenOffset;
      DdeApplicationTopicIndex = tokenItem.DdeApplicationTopicIndex;
      DdeApplication = tokenItem.DdeApplication;
      DdeTopic = tokenItem.DdeTopic;
      DdeItem = tokenItem.DdeItem;
      WorkbookPath = tokenItem.WorkbookPath;
      StartSheet = tokenItem.StartSheet;
      EndSheet = tokenItem.EndSheet;
      WorkbookPathIndex = tokenItem.WorkbookPathIndex;
      RowStart = tokenItem.RowStart;
      RowEnd = tokenItem.RowEnd;
      RowStartRelative = tokenItem.RowStartRelative;
      RowEndRelative = tokenItem.RowEndRelative;
      ColStart = tokenItem.ColStart;
      ColEnd = tokenItem.ColEnd;
      ColStartRelative = tokenItem.ColStartRelative;
      ColEndRelative = tokenItem.ColEndRelative;
      ItemName = tokenItem.ItemName;
    }

    #endregion  Construction

    //================================================================
    //
    //  Properties
    //
    //---------------------------------------------------------------
    #region Properties

    public String Value { get; set; }

    public FormulaTokenType FormulaType { get; set; }

    public FormulaTokenSubtype Subtype { get; set; }

    public int TokenOffset { get; set; }

    public int DdeApplicationTopicIndex { get; set; }

    public String DdeApplication { get; set; }

    public String DdeTopic { get; set; }

    public String DdeItem { get; set; }

    public String WorkbookPath { get; set; }

    public String StartSheet { get; set; }

    public String EndSheet { get; set; }

    public int WorkbookPathIndex { get; set; }

    public int RowStart { get; set; }

    public int RowEnd { get; set; }

    public bool RowStartRelative { get; set; }

    public bool RowEndRelative { get; set; }

    public int ColStart { get; set; }

    public int ColEnd { get; set; }

    public bool ColStartRelative { get; set; }

    public bool ColEndRelative { get; set; }

    public String ItemName { get; set; }

    #endregion  Properties

   }  //  class

}  //  namespace
