/*
 * Describes one pivot table: its name, its sheet, its location both as text and as a rectangle,
 * and the names of its page, row, column and data fields. The constructor and all setters are
 * internal, so only code in this assembly can create and fill it, and other code can only read it.
 */
using System;
using System.Drawing;
using System.Collections.ObjectModel;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Excel;

namespace Fenladex.Common.ExcelServices
{
    #region RSME Process Range Classes
    public class PivotTable
    {
        private string tableName;
        private string sheetName;
        private string location;
        private Rectangle locationRectangle;
        private Collection<string> pageFields;
        private Collection<string> rowFields;
        private Collection<string> columnFields;
        private Collection<string> dataFields;

        /// <summary>
        /// Sets no fields, so the four field collections stay null and LocationRectangle stays
        /// empty until code in this assembly assigns them.
        /// </summary>
        internal PivotTable()
        {
        }

        public string TableName { get => tableName; internal set => tableName = value; }

        public string SheetName { get => sheetName; internal set => sheetName = value; }

        public string Location { get => location; internal set => location = value; }

        public Rectangle LocationRectangle { get => locationRectangle; internal set => locationRectangle = value; }

        public Collection<string> PageFields { get => pageFields; internal set => pageFields = value; }

        public Collection<string> RowFields { get => rowFields; internal set => rowFields = value; }

        public Collection<string> ColumnFields { get => columnFields; internal set => columnFields = value; }

        public Collection<string> DataFields { get => dataFields; internal set => dataFields = value; }
    }
    #endregion
}
