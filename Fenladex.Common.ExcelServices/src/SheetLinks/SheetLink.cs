namespace SheetLinks
{
    /// <summary>
    /// A link from a location on a sheet to its target.
    /// </summary>
    internal class SheetLink
    {
        /// <summary>
        /// The name of the sheet holding the link.
        /// </summary>
        public string SheetName;

        /// <summary>
        /// The location of the link on the sheet.
        /// </summary>
        public string Location;

        /// <summary>
        /// The target of the link.
        /// </summary>
        public string Target;

        /// <summary>
        /// Initializes a new instance of the SheetLink class.
        /// </summary>
        /// <param name="sheetName">The name of the sheet holding the link.</param>
        /// <param name="location">The location of the link on the sheet.</param>
        /// <param name="target">The target of the link.</param>
        public SheetLink(string sheetName, string location, string target)
        {
            SheetName = sheetName;
            Location = location;
            Target = target;
        }
    }
}
