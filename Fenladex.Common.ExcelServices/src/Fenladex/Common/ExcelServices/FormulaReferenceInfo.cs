using System.Diagnostics.CodeAnalysis;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    ///     Provides information about a cell referenced by a formula.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct FormulaReferenceInfo
    {
        /// <summary>
        /// Full local path to the external workbook. If empty string – cell is within the same workbook.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public string WorkbookPath;

        /// <summary>
        /// Name of the first worksheet that referenced cell is placed on.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public string StartSheet;

        /// <summary>
        /// Name of the last worksheet that referenced cell is placed on.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public string EndSheet;

        /// <summary>
        /// Referenced cell address.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public string RangeAddress;
    }
}
