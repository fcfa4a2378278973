using System.Drawing;

namespace ChangeDetails
{
    /// <summary>
    /// Describes a named range whose bounds differ between the original
    /// and the modified workbook.
    /// </summary>
    internal class RegionChange
    {
        /// <summary>
        /// The sheet of the range in the original workbook.
        /// </summary>
        public string OriginalSheet;

        /// <summary>
        /// The bounds of the range in the original workbook.
        /// </summary>
        public Rectangle OriginalRange;

        /// <summary>
        /// The sheet of the range in the modified workbook.
        /// </summary>
        public string ModifiedSheet;

        /// <summary>
        /// The bounds of the range in the modified workbook.
        /// </summary>
        public Rectangle ModifiedRange;

        /// <summary>
        /// The audit scope the change belongs to.
        /// </summary>
        public string Location;

        /// <summary>
        /// Initializes a new instance of the RegionChange class.
        /// </summary>
        /// <param name="location">The audit scope the change belongs to.</param>
        /// <param name="originalSheet">The sheet of the range in the original workbook.</param>
        /// <param name="originalRange">The bounds of the range in the original workbook.</param>
        /// <param name="modifiedSheet">The sheet of the range in the modified workbook.</param>
        /// <param name="modifiedRange">The bounds of the range in the modified workbook.</param>
        public RegionChange(string location, string originalSheet, Rectangle originalRange, string modifiedSheet, Rectangle modifiedRange)
        {
            // No argument is checked here, so a null location or sheet name is stored as given,
            // and any null handling falls to the code that reads this change.
            Location = location;
            OriginalSheet = originalSheet;
            // Rectangle is a value type, so each range is copied on assignment; later edits to the
            // caller's rectangle never reach this change.
            OriginalRange = originalRange;
            ModifiedSheet = modifiedSheet;
            ModifiedRange = modifiedRange;
        }
    }
}
