/*
 * Declares the operations for editing a workbook: reading and setting its names and title, adding,
 * deleting and renaming sheets, writing cell text or XML data into ranges, auto-fitting rows and
 * columns, inserting and deleting rows and columns, and saving.
 */
using System.Xml.XPath;

namespace Fenladex.Common.ExcelServices
{
  public interface IWritableWorkbook
  {
    string Name { get; }
    string FullName { get; }
    string Title { get; set; }
    int SheetCount { get; }
    void Save();
    int AddSheet(string sheetName);
    void DeleteSheet(int sheetIndex);
    string GetSheetName(int sheetIndex);
    void SetSheetName(int sheetIndex, string sheetName);
    void SetCellText(int sheetIndex, int rowIndex, int columnIndex, string cellValue);
    void AutoFitRows(int sheetIndex, int rowStartIndex, int rowEndIndex);
    void AutoFitColumns(int sheetIndex, int columnStartIndex, int columnEndIndex);
    void SetSheetXmlData(int sheetIndex, int rowStartIndex, int columnStartIndex, int rowEndIndex, int columnEndIndex, string xmlData);
    /// <summary>
    /// These four members pick the sheet by name, while the members above take an integer sheet
    /// index.
    /// </summary>
    void AddRow(string sheetName, int rowIndex);
    void AddColumn(string sheetName, int columnIndex);
    void DeleteRow(string sheetName, int rowIndex);
    void DeleteColumn(string sheetName, int columnIndex);
  }
}
