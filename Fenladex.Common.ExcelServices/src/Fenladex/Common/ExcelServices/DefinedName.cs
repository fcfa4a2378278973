namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// A name defined in a workbook.
    /// </summary>
    public class DefinedName
    {
        internal DefinedName(string sheetName, string rangeName, string definition)
        {
            SheetName = sheetName;
            RangeName = rangeName;
            Definition = definition;
        }

        /// <summary>
        /// Gets the sheet the name belongs to, "" for a name of the whole workbook.
        /// </summary>
        public string SheetName { get; }

        public string RangeName { get; }

        public string Definition { get; }
    }
}
