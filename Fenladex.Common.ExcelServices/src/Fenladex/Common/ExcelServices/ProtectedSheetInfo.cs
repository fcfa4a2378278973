using System.Diagnostics.CodeAnalysis;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    ///     Provides basic information about a sheet protected in the Excel file.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct ProtectedSheetInfo 
    {
        /// <summary>
        /// Name of the protected (having protection password) worksheet.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public string SheetName;

        /// <summary>
        /// Is flag indicating that sheet has protection password.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public bool HasProtectionPassword;
    }
}
