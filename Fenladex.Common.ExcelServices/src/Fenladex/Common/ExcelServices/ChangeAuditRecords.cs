#region Using

using System;
using System.Globalization;
using ByteStreamUtilities;
using FormulaParsing;

#endregion Using

namespace Fenladex.Common.ExcelServices
{
    #region ChangeSheetRenamed

    /// <summary>
    ///   Represents a worksheet renaming
    /// </summary>
    public class ChangeSheetRenamed : ChangeRecord
    {
        #region Private Fields

        private readonly string _oldSheetName;
        private readonly string _newSheetName;
        private readonly int _sheetPosition;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a worksheet renaming change
        /// </summary>
        /// <param name="oldSheetName">Name of the old sheet.</param>
        /// <param name="newSheetName">Name of the new sheet.</param>
        /// <param name="sheetPosition">The sheet position.</param>
        internal ChangeSheetRenamed( string oldSheetName, string newSheetName, int sheetPosition )
        {
            _oldSheetName = oldSheetName;
            _newSheetName = newSheetName;
            _sheetPosition = sheetPosition;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the old name of the sheet being renamed
        /// </summary>
        /// <value> The name of the old sheet. </value>
        public string OldSheetName
        {
            get
            {
                return _oldSheetName;
            }
        }

        /// <summary>
        ///   Gets the new name of the sheet being renamed
        /// </summary>
        /// <value> The name of the new sheet. </value>
        public string NewSheetName
        {
            get
            {
                return _newSheetName;
            }
        }

        /// <summary>
        ///   Gets the current 1-based sheet position
        /// </summary>
        /// <value> The current position. </value>
        public int CurrentPosition
        {
            get
            {
                return _sheetPosition;
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeSheetRenamed

    #region ChangeSheetDeleted

    /// <summary>
    ///   Represents a worksheet deletion
    /// </summary>
    public class ChangeSheetDeleted : ChangeRecord
    {
        #region Private Fields

        private readonly string _sheetName;
        private readonly int _originalPosition;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a worksheet deletion change
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="originalPosition">The original position.</param>
        internal ChangeSheetDeleted( string sheetName, int originalPosition )
        {
            _sheetName = sheetName;
            _originalPosition = originalPosition;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the sheet being deleted
        /// </summary>
        /// <value> The name of the sheet. </value>
        public string SheetName
        {
            get
            {
                return _sheetName;
            }
        }

        /// <summary>
        ///   Gets the original 1-based sheet position
        /// </summary>
        /// <value> The original position. </value>
        public int OriginalPosition
        {
            get
            {
                return _originalPosition;
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeSheetDeleted

    #region ChangeSheetAdded

    /// <summary>
    ///   Represents a worksheet addition
    /// </summary>
    public class ChangeSheetAdded : ChangeRecord
    {
        #region Private Fields

        private readonly string _sheetName;
        private readonly int _newPosition;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a worksheet addition change
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="newPosition">The new position.</param>
        internal ChangeSheetAdded( string sheetName, int newPosition )
        {
            _sheetName = sheetName;
            _newPosition = newPosition;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the sheet being added
        /// </summary>
        /// <value> The name of the sheet. </value>
        public string SheetName
        {
            get
            {
                return _sheetName;
            }
        }

        /// <summary>
        ///   Gets the new 1-based sheet position
        /// </summary>
        /// <value> The new position. </value>
        public int NewPosition
        {
            get
            {
                return _newPosition;
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeSheetAdded

    #region ChangeSheetMoved

    /// <summary>
    ///   Represents a worksheet moves
    /// </summary>
    public class ChangeSheetMoved : ChangeRecord
    {
        #region Private Fields

        private readonly string _sheetName;
        private readonly int _originalPosition;
        private readonly int _newPosition;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a worksheet move change
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="originalPosition">The original position.</param>
        /// <param name="newPosition">The new position.</param>
        internal ChangeSheetMoved( string sheetName, int originalPosition, int newPosition )
        {
            _sheetName = sheetName;
            _originalPosition = originalPosition;
            _newPosition = newPosition;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the sheet being moved
        /// </summary>
        /// <value> The name of the sheet. </value>
        public string SheetName
        {
            get
            {
                return _sheetName;
            }
        }

        /// <summary>
        ///   Gets the original 1-based sheet position
        /// </summary>
        /// <value> The original position. </value>
        public int OriginalPosition
        {
            get
            {
                return _originalPosition;
            }
        }

        /// <summary>
        ///   Gets the new 1-based sheet position
        /// </summary>
        /// <value> The new position. </value>
        public int NewPosition
        {
            get
            {
                return _newPosition;
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeSheetMoved

    #region ChangeRowRangeDeleted

    /// <summary>
    ///   Represents a row or group of rows being deleted
    /// </summary>
    public class ChangeRowRangeDeleted : ChangeRecord
    {
        #region Private Fields

        private readonly string _sheetName;
        private readonly int _startRow;
        private readonly int _endRow;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a row range deletion change
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="startRow">The start row.</param>
        /// <param name="endRow">The end row.</param>
        internal ChangeRowRangeDeleted( string sheetName, int startRow, int endRow )
        {
            _sheetName = sheetName;
            _startRow = startRow;
            _endRow = endRow;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the sheet where the row(s) are being deleted.
        /// </summary>
        /// <value> The name of the sheet. </value>
        public string SheetName
        {
            get
            {
                return _sheetName;
            }
        }

        /// <summary>
        ///   Gets the 1-based row position where the delete started
        /// </summary>
        /// <value> The start row. </value>
        public int StartRow
        {
            get
            {
                return _startRow;
            }
        }

        /// <summary>
        ///   Gets the 1-based row position where the delete ended
        /// </summary>
        /// <value> The end row. </value>
        public int EndRow
        {
            get
            {
                return _endRow;
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeRowRangeDeleted

    #region ChangeRowRangeAdded

    /// <summary>
    ///   Represents a row or group of rows being added
    /// </summary>
    public class ChangeRowRangeAdded : ChangeRecord
    {
        #region Private Fields

        private readonly string _sheetName;
        private readonly int _startRow;
        private readonly int _endRow;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a row range addition change
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="startRow">The start row.</param>
        /// <param name="endRow">The end row.</param>
        internal ChangeRowRangeAdded( string sheetName, int startRow, int endRow )
        {
            _sheetName = sheetName;
            _startRow = startRow;
            _endRow = endRow;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the sheet where the row(s) are being added.
        /// </summary>
        /// <value> The name of the sheet. </value>
        public string SheetName
        {
            get
            {
                return _sheetName;
            }
        }

        /// <summary>
        ///   Gets the 1-based row position where the add started
        /// </summary>
        /// <value> The start row. </value>
        public int StartRow
        {
            get
            {
                return _startRow;
            }
        }

        /// <summary>
        ///   Gets the 1-based row position where the add ended
        /// </summary>
        /// <value> The end row. </value>
        public int EndRow
        {
            get
            {
                return _endRow;
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeRowRangeAdded

    #region ChangeColumnRangeDeleted

    /// <summary>
    ///   Represents a column or group of columns being deleted
    /// </summary>
    public class ChangeColumnRangeDeleted : ChangeRecord
    {
        #region Private Fields

        private readonly string _sheetName;
        private readonly int _startColumn;
        private readonly int _endColumn;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a column range deletion change.
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="startColumn">The start column.</param>
        /// <param name="endColumn">The end column.</param>
        internal ChangeColumnRangeDeleted( string sheetName, int startColumn, int endColumn )
        {
            _sheetName = sheetName;
            _startColumn = startColumn;
            _endColumn = endColumn;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the sheet where the column(s) are being deleted
        /// </summary>
        /// <value> The name of the sheet. </value>
        public string SheetName
        {
            get
            {
                return _sheetName;
            }
        }

        /// <summary>
        ///   Gets the column letters where the delete started
        /// </summary>
        /// <value> The start column. </value>
        public string StartColumn
        {
            get
            {
                return CellReferenceParser.ColumnToLetters( _startColumn );
            }
        }

        /// <summary>
        ///   Gets the column letters where the delete ended
        /// </summary>
        /// <value> The end column. </value>
        public string EndColumn
        {
            get
            {
                return CellReferenceParser.ColumnToLetters( _endColumn );
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeColumnRangeDeleted

    #region ChangeColumnRangeAdded

    /// <summary>
    ///   Represents a column or group of columns being added
    /// </summary>
    public class ChangeColumnRangeAdded : ChangeRecord
    {
        #region Private Fields

        private readonly string _sheetName;
        private readonly int _startColumn;
        private readonly int _endColumn;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a column range addition change
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="startColumn">The start column.</param>
        /// <param name="endColumn">The end column.</param>
        internal ChangeColumnRangeAdded( string sheetName, int startColumn, int endColumn )
        {
            _sheetName = sheetName;

            _startColumn = startColumn;
            _endColumn = endColumn;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the sheet where the column(s) are being added
        /// </summary>
        /// <value> The name of the sheet. </value>
        public string SheetName
        {
            get
            {
                return _sheetName;
            }
        }

        /// <summary>
        ///   Gets the column letters where the add started
        /// </summary>
        /// <value> The start column. </value>
        public string StartColumn
        {
            get
            {
                return CellReferenceParser.ColumnToLetters( _startColumn );
            }
        }

        /// <summary>
        ///   Gets the column letters where the add ended
        /// </summary>
        /// <value> The end column. </value>
        public string EndColumn
        {
            get
            {
                return CellReferenceParser.ColumnToLetters( _endColumn );
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeColumnRangeAdded

    #region ChangeEnteredCellValueChanged

    /// <summary>
    ///   Represents a change by a user to cell containing a constant value
    /// </summary>
    public class ChangeEnteredCellValueChanged : ChangeRecord
    {
        #region Private Fields

        private string _oldValue;
        private string _newValue;
        private readonly bool _date1904;

        private string _sheetName;
        private string _cellAddress;
        private string _oldDisplayValue;
        private string _newDisplayValue;
        private string _oldValueDataType;
        private string _newValueDataType;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a entered cell value change.
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="cellAddress">The cell address.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="oldValueDataType">Old type of the value data.</param>
        /// <param name="newValueDataType">New type of the value data.</param>
        /// <param name="oldDisplayValue">The old display value.</param>
        /// <param name="newDisplayValue">The new display value.</param>
        /// <param name="date1904">Date 1904 mode flag.</param>
        internal ChangeEnteredCellValueChanged( string sheetName, string cellAddress, string oldValue, string newValue,
                                                string oldValueDataType, string newValueDataType, string oldDisplayValue,
                                                string newDisplayValue, bool date1904 )
        {
            _oldValue = "";
            _newValue = "";

            SheetName = sheetName;
            CellAddress = cellAddress;

            OldValue = oldValue;
            NewValue = newValue;
            OldValueDataType = oldValueDataType;
            NewValueDataType = newValueDataType;

            OldDisplayValue = oldDisplayValue;
            NewDisplayValue = newDisplayValue;

            _date1904 = date1904;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the sheet where the cell value changed
        /// </summary>
        /// <value> The name of the sheet. </value>
        public string SheetName
        {
            get
            {
                return _sheetName;
            }

            internal set
            {
                _sheetName = value;
            }
        }

        /// <summary>
        ///   Gets the cell where the value changed in A1 reference format.
        /// </summary>
        /// <value> The cell address. </value>
        public string CellAddress
        {
            get
            {
                return _cellAddress;
            }

            internal set
            {
                _cellAddress = value;
            }
        }

        /// <summary>
        ///   Gets the cell row number.
        /// </summary>
        /// <value> The cell row. </value>
        public int CellRow
        {
            get
            {
                return CellReferenceParser.ParseCellReference( CellAddress ).Y;
            }
        }

        /// <summary>
        ///   Gets the cell column number
        /// </summary>
        /// <value> The cell column. </value>
        public int CellColumn
        {
            get
            {
                return CellReferenceParser.ParseCellReference( CellAddress ).X;
            }
        }

        /// <summary>
        ///   Gets the old cell value before the entered change.
        /// </summary>
        /// <value> The old value. </value>
        public string OldValue
        {
            get
            {
                // Dates are stored as serial numbers and are converted back to a date and time here.
                if ( _oldValue.Length > 0 && OldValueDataType.Equals( @"DateTime", StringComparison.OrdinalIgnoreCase ) )
                {
                    var dt = ByteStreamHelpers.ToExcelDate( _oldValue, _date1904 );

                    // Round to the nearest second.
                    if ( dt.Millisecond >= 500 )
                    {
                        dt = dt.AddSeconds( 1.0 );
                    }

                    return dt.ToString( @"MM/dd/yyyy HH:mm:ss", CultureInfo.CurrentCulture );
                }

                return _oldValue;
            }

            internal set
            {
                _oldValue = value;
            }
        }

        /// <summary>
        ///   Gets the new cell value after the entered change.
        /// </summary>
        /// <value> The new value. </value>
        public string NewValue
        {
            get
            {
                // Dates are stored as serial numbers and are converted back to a date and time here.
                if ( _newValue.Length > 0 && NewValueDataType.Equals( @"DateTime", StringComparison.OrdinalIgnoreCase ) )
                {
                    var dt = ByteStreamHelpers.ToExcelDate( _newValue, _date1904 );

                    // Round to the nearest second.
                    if ( dt.Millisecond >= 500 )
                    {
                        dt = dt.AddSeconds( 1.0 );
                    }

                    return dt.ToString( @"MM/dd/yyyy HH:mm:ss", CultureInfo.CurrentCulture );
                }

                return _newValue;
            }

            internal set
            {
                _newValue = value;
            }
        }

        /// <summary>
        ///   Gets the old display value of the cell with formatting applied.
        /// </summary>
        /// <value> The old display value. </value>
        public string OldDisplayValue
        {
            get
            {
                return _oldDisplayValue;
            }

            internal set
            {
                _oldDisplayValue = value;
            }
        }

        /// <summary>
        ///   Gets the new display value of the cell with formatting applied.
        /// </summary>
        /// <value> The new display value. </value>
        public string NewDisplayValue
        {
            get
            {
                return _newDisplayValue;
            }

            internal set
            {
                _newDisplayValue = value;
            }
        }

        /// <summary>
        ///   Gets the old data type of the cell value before the entered change.
        /// </summary>
        /// <value> The type of the old value data. </value>
        public string OldValueDataType
        {
            get
            {
                return _oldValueDataType;
            }

            internal set
            {
                _oldValueDataType = value;
            }
        }

        /// <summary>
        ///   Gets the new data type of the cell value after the entered change.
        /// </summary>
        /// <value> The new type of the value data. </value>
        public string NewValueDataType
        {
            get
            {
                return _newValueDataType;
            }

            internal set
            {
                _newValueDataType = value;
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeEnteredCellValueChanged

    #region ChangeCalculatedCellValueChanged

    /// <summary>
    ///   Represents a cell value that changed due to a recalculation
    /// </summary>
    public class ChangeCalculatedCellValueChanged : ChangeEnteredCellValueChanged
    {
        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a calculated cell value change.
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="cellAddress">The cell address.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="oldValueDataType">Old type of the value data.</param>
        /// <param name="newValueDataType">New type of the value data.</param>
        /// <param name="oldDisplayValue">The old display value.</param>
        /// <param name="newDisplayValue">The new display value.</param>
        /// <param name="date1904">Date 1904 mode flag.</param>
        internal ChangeCalculatedCellValueChanged( string sheetName, string cellAddress, string oldValue,
                                                   string newValue, string oldValueDataType, string newValueDataType,
                                                   string oldDisplayValue, string newDisplayValue, bool date1904 )
            : base(
                sheetName, cellAddress, oldValue, newValue, oldValueDataType, newValueDataType, oldDisplayValue,
                newDisplayValue, date1904 )
        {
        }

        #endregion Constructor
    }

    #endregion ChangeCalculatedCellValueChanged

    #region ChangeCellFormulaChanged

    /// <summary>
    ///   Represents a change by a user to a cell containing a formula
    /// </summary>
    public class ChangeCellFormulaChanged : ChangeRecord
    {
        #region Private Fields

        private string _sheetName;
        private string _cellAddress;
        private string _oldFormula;
        private string _newFormula;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a entered formula change.
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="cellAddress">The cell address.</param>
        /// <param name="oldFormula">The old formula.</param>
        /// <param name="newFormula">The new formula.</param>
        internal ChangeCellFormulaChanged( string sheetName, string cellAddress, string oldFormula, string newFormula )
        {
            SheetName = sheetName;
            CellAddress = cellAddress;

            OldFormula = oldFormula;
            NewFormula = newFormula;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the sheet where the formula changed
        /// </summary>
        /// <value> The name of the sheet. </value>
        public string SheetName
        {
            get
            {
                return _sheetName;
            }

            internal set
            {
                _sheetName = value;
            }
        }

        /// <summary>
        ///   Gets the cell where the formula changed in A1 reference format.
        /// </summary>
        /// <value> The cell address. </value>
        public string CellAddress
        {
            get
            {
                return _cellAddress;
            }

            internal set
            {
                _cellAddress = value;
            }
        }

        /// <summary>
        ///   Gets the cell row number.
        /// </summary>
        /// <value> The cell row. </value>
        public int CellRow
        {
            get
            {
                return CellReferenceParser.ParseCellReference( CellAddress ).Y;
            }
        }

        /// <summary>
        ///   Gets the cell column number
        /// </summary>
        /// <value> The cell column. </value>
        public int CellColumn
        {
            get
            {
                return CellReferenceParser.ParseCellReference( CellAddress ).X;
            }
        }

        /// <summary>
        ///   Gets the old cell formula before the change.
        /// </summary>
        /// <value> The old formula. </value>
        public string OldFormula
        {
            get
            {
                return _oldFormula;
            }

            internal set
            {
                _oldFormula = value;
            }
        }

        /// <summary>
        ///   Gets the new cell formula after the change.
        /// </summary>
        /// <value> The new formula. </value>
        public string NewFormula
        {
            get
            {
                return _newFormula;
            }

            internal set
            {
                _newFormula = value;
            }
        }

        #endregion Public Properties
    }

    #endregion ChangeCellFormulaChanged

    #region ChangeSystemGeneratedCellFormulaChanged

    /// <summary>
    ///   Represents a cell formula that changed due to a system-generated upgrade of the formula
    /// </summary>
    public class ChangeSystemGeneratedCellFormulaChanged : ChangeCellFormulaChanged
    {
        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a system-generated cell formula change.
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="cellAddress">The cell address.</param>
        /// <param name="oldFormula">The old formula.</param>
        /// <param name="newFormula">The new formula.</param>
        internal ChangeSystemGeneratedCellFormulaChanged( string sheetName, string cellAddress, string oldFormula,
                                                          string newFormula )
            : base( sheetName, cellAddress, oldFormula, newFormula )
        {
        }

        #endregion Constructor
    }

    #endregion ChangeSystemGeneratedCellFormulaChanged

    #region ChangeSystemGeneratedErrorCellFormulaChanged

    /// <summary>
    ///   Represents a cell formula that changed due to a default change upon error
    /// </summary>
    public class ChangeSystemGeneratedErrorCellFormulaChanged : ChangeCellFormulaChanged
    {
        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a system-generated cell formula change due to an error.
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="cellAddress">The cell address.</param>
        /// <param name="oldFormula">The old formula.</param>
        /// <param name="newFormula">The new formula.</param>
        internal ChangeSystemGeneratedErrorCellFormulaChanged( string sheetName, string cellAddress, string oldFormula,
                                                               string newFormula )
            : base( sheetName, cellAddress, oldFormula, newFormula )
        {
        }

        #endregion Constructor
    }

    #endregion ChangeSystemGeneratedErrorCellFormulaChanged

    #region ChangePivotCellValueChanged

    /// <summary>
    ///   Represents a change caused by a pivot table
    /// </summary>
    public class ChangePivotCellValueChanged : ChangeEnteredCellValueChanged
    {
        #region Private Fields

        private string _tableName;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        ///   Internal constructor to populate a pivot table value change.
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="cellAddress">The cell address.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="oldValueDataType">Old type of the value data.</param>
        /// <param name="newValueDataType">New type of the value data.</param>
        /// <param name="oldDisplayValue">The old display value.</param>
        /// <param name="newDisplayValue">The new display value.</param>
        /// <param name="date1904">Date 1904 mode flag.</param>
        internal ChangePivotCellValueChanged( string sheetName, string cellAddress, string tableName, string oldValue,
                                              string newValue, string oldValueDataType, string newValueDataType,
                                              string oldDisplayValue, string newDisplayValue, bool date1904 )
            : base(
                sheetName, cellAddress, oldValue, newValue, oldValueDataType, newValueDataType, oldDisplayValue,
                newDisplayValue, date1904 )
        {
            TableName = tableName;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        ///   Gets the name of the pivot table
        /// </summary>
        /// <value> The name of the table. </value>
        public string TableName
        {
            get
            {
                return _tableName;
            }

            internal set
            {
                _tableName = value;
            }
        }

        #endregion Public Properties
    }

    #endregion ChangePivotCellValueChanged
}
