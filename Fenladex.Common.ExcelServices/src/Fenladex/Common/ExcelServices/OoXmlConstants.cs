namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Values used in the Office Open XML (SpreadsheetML) parts.
    /// </summary>
    internal static class OoXmlConstants
    {
        /// <summary>
        /// The state attribute of a hidden sheet.
        /// </summary>
        internal const string WORKSHEET_VISIBILITY_HIDDEN = "hidden";

        /// <summary>
        /// The state attribute of a sheet hidden so that only code can show it.
        /// </summary>
        internal const string WORKSHEET_VISIBILITY_VERY_HIDDEN = "veryHidden";
    }
}
