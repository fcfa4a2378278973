using System.Diagnostics.CodeAnalysis;

namespace SheetLinks
{
    /// <summary>
    /// Describes a link to a sheet of a workbook.
    /// </summary>
    internal class LinkInfo
    {
        private string sheetName;

        private string workbookPath;

        private uint index;

        /// <summary>
        /// Gets or sets the sheet name.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string SheetName
        {
            get
            {
                return this.sheetName;
            }

            set
            {
                this.sheetName = value;
            }
        }

        /// <summary>
        /// Gets the workbook path.
        /// </summary>
        public string GetWorkbookPath()
        {
            return this.workbookPath;
        }

        /// <summary>
        /// Sets the workbook path.
        /// </summary>
        public void SetWorkbookPath(string value)
        {
            this.workbookPath = value;
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        public uint GetIndex()
        {
            return this.index;
        }

        /// <summary>
        /// Sets the index.
        /// </summary>
        public void SetIndex(uint value)
        {
            this.index = value;
        }
    }
}
