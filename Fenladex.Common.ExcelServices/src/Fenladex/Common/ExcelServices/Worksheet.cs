/*
 * Describes one worksheet of a workbook as a read-only view for callers outside the assembly: its
 * name, an internal sheet id, its visibility and a set of protection flags. Code in the same
 * assembly creates it through the internal constructor and fills the protection flags through
 * their internal setters. The visibility text passed in is mapped once, at construction, onto the
 * nested SheetVisibility enum.
 */
using System;
namespace Fenladex.Common.ExcelServices
{
    public class Worksheet
    {
        private string _sheetName;
        private string _sheetId;
        internal Worksheet(string sheetId, string sheetName, string visibility)
        {
            SetSheetId(sheetId);
            _sheetName = sheetName;
            // Visible is the default and is replaced only when the text matches one of the two
            // constants below, so any other value leaves the sheet Visible.
            this.Visibility = SheetVisibility.Visible;

            // The comparison is ordinal and ignores case, so the text matches the constant
            // whatever its letter case.
            if (string.Compare(visibility, OoXmlConstants.WORKSHEET_VISIBILITY_HIDDEN, StringComparison.OrdinalIgnoreCase) == 0)
            {
                this.Visibility = SheetVisibility.Hidden;
            }
            else if (string.Compare(visibility, OoXmlConstants.WORKSHEET_VISIBILITY_VERY_HIDDEN, StringComparison.OrdinalIgnoreCase) == 0)
            {
                this.Visibility = SheetVisibility.VeryHidden;
            }            
        }

        #region Properties

        public string SheetName
        {
            get { return _sheetName; }
            internal set { _sheetName = value; }
        }

        public SheetVisibility Visibility { get; internal set; }

        public bool IsProtected { get; internal set; }

        public bool HasProtectionPassword { get; internal set; }

        public bool ProtectObjects { get; internal set; }

        public bool ProtectScenarios { get; internal set; }

        public bool ProtectFormatCells { get; internal set; }

        public bool ProtectFormatColumns { get; internal set; }

        public bool ProtectFormatRows { get; internal set; }

        public bool ProtectInsertColumns { get; internal set; }

        public bool ProtectInsertRows { get; internal set; }

        public bool ProtectInsertHyperlinks { get; internal set; }

        public bool ProtectDeleteColumns { get; internal set; }

        public bool ProtectDeleteRows { get; internal set; }

        public bool ProtectSelectLockedCells { get; internal set; }

        public bool ProtectSort { get; internal set; }

        public bool ProtectAutoFilter { get; internal set; }

        public bool ProtectPivotTables { get; internal set; }

        public bool ProtectSelectUnlockedCells { get; internal set; }

        #endregion

        #region Internal members

        #region SheetVisibility

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public enum SheetVisibility
        {
            Visible,
            Hidden,
            VeryHidden
        }

        #endregion

        /// <summary>
        /// The id is reached only through these internal methods, which keeps it out of the public
        /// surface of the class while the name and visibility stay public.
        /// </summary>
        internal string GetSheetId()
        {
            return _sheetId;
        }

        internal void SetSheetId(string value)
        {
            _sheetId = value;
        }

        #endregion
    }
}
