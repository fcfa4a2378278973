/*
 * Defines the change records that describe differences found in a workbook: cell-level key items,
 * named items and code module declarations, each a ChangeRecord subclass. Every constructor is
 * internal, so only code in this assembly can build them. The key-item properties have internal
 * setters, and the other classes expose getters only. The key-item classes keep raw value strings
 * plus their data types and a 1904-date flag. They resolve these through ConvertFromSerialDate on
 * every read instead of at construction. Cell row and column are likewise recomputed from the
 * stored address each time rather than cached.
 */
using System;
using System.Web.Services;
using System.Xml.Serialization;
using FormulaParsing;

namespace Fenladex.Common.ExcelServices
{
    #region ChangeItem_Classes

    #region 1. KeyItem-Value
    /// <summary>
    /// Records a key cell that carries both its old and new contents, together with their display
    /// strings, data types and an auxiliary string. Values stay as the raw strings passed in, and
    /// conversion happens only when OldValue or NewValue is read.
    /// </summary>
    public class KeyItemAlwaysValue : ChangeRecord
    {
        #region Private_Attributes

        /// <summary>
        /// Raw stored old value. The empty-string initializer is always replaced by the constructor
        /// argument, which may itself be null.
        /// </summary>
        private String m_OldValue = "";
        private String m_NewValue = "";
        /// <summary>
        /// Chooses the date system passed to ConvertFromSerialDate. It has no property and is set
        /// only by the constructor, so it cannot change after creation.
        /// </summary>
        private bool m_Date1904;
        private String m_SheetName;
        private String m_CellAddress;
        private String m_OldDisplayValue;
        private String m_NewDisplayValue;
        private String m_OldValueDataType;
        private String m_NewValueDataType;
        private String m_AuxData;
        #endregion

        #region Properties

        public String SheetName { get { return m_SheetName; } internal set { m_SheetName = value; } }
        public String CellAddress { get { return m_CellAddress; } internal set { m_CellAddress = value; } }
        /// <summary>
        /// Parses CellAddress on every access, taking Y of the parsed reference as the row and X as
        /// the column. A caller that reads both CellRow and CellColumn therefore parses the address
        /// twice.
        /// </summary>
        public int CellRow { get { return CellReferenceParser.ParseCellReference(CellAddress).Y; } }
        public int CellColumn { get { return CellReferenceParser.ParseCellReference(CellAddress).X; } }

        public String OldValue
        {
            // Returns ConvertFromSerialDate applied to the raw string with the current
            // OldValueDataType and the date flag, not the string that was assigned. Changing
            // OldValueDataType later therefore changes what this getter returns.
            get { return ConvertFromSerialDate(m_OldValue, OldValueDataType, m_Date1904); }
            internal set { m_OldValue = value; }
        }
        
        public String NewValue
        {
            get { return ConvertFromSerialDate(m_NewValue, NewValueDataType, m_Date1904); }
            internal set { m_NewValue = value; }
        }
        public String OldDisplayValue { get { return m_OldDisplayValue; } internal set { m_OldDisplayValue = value; } }
        public String NewDisplayValue { get { return m_NewDisplayValue; } internal set { m_NewDisplayValue = value; } }
        public String OldValueDataType { get { return m_OldValueDataType; } internal set { m_OldValueDataType = value; } }
        public String NewValueDataType { get { return m_NewValueDataType; } internal set { m_NewValueDataType = value; } }
        public String AuxData { get { return m_AuxData; } internal set { m_AuxData = value; } }

        #endregion

        #region Public_Methods
        /// <summary>
        /// Assigns each value before its data type. This order is harmless because the setters only
        /// store strings, and the data type and m_Date1904 are consulted only when a value getter
        /// runs.
        /// </summary>
        internal KeyItemAlwaysValue(String sheetName, String cellAddress, String oldValue, String newValue,
            String oldValueDataType, String newValueDataType, String oldDisplayValue, String newDisplayValue, bool date1904, String auxData)
        {
            SheetName = sheetName;
            CellAddress = cellAddress;
            OldValue = oldValue;
            NewValue = newValue;
            OldValueDataType = oldValueDataType;
            NewValueDataType = newValueDataType;
            OldDisplayValue = oldDisplayValue;
            NewDisplayValue = newDisplayValue;
            AuxData = auxData;
            m_Date1904 = date1904;
        }

        #endregion
    }

    /// <summary>
    /// Records a key cell that carries a single value instead of an old/new pair, with one display
    /// string, data type and auxiliary string. It follows the same on-read conversion and address
    /// parsing as KeyItemAlwaysValue.
    /// </summary>
    public class KeyItemNoChangeValue : ChangeRecord
    {
        #region Private_Attributes
        private String m_Value = "";
        private bool m_Date1904;
        private String m_SheetName;
        private String m_CellAddress;
        private String m_DisplayValue;
        private String m_ValueDataType;
        private String m_AuxData;
        #endregion

        #region Properties

        public String SheetName { get { return m_SheetName; } internal set { m_SheetName = value; } }
        public String CellAddress { get { return m_CellAddress; } internal set { m_CellAddress = value; } }
        public int CellRow { get { return CellReferenceParser.ParseCellReference(CellAddress).Y; } }
        public int CellColumn { get { return CellReferenceParser.ParseCellReference(CellAddress).X; } }
        
        public String Value
        {
            // Converts on read using ValueDataType and m_Date1904, so the result depends on their
            // values at call time, not at assignment.
            get { return ConvertFromSerialDate(m_Value, ValueDataType, m_Date1904); }
            internal set { m_Value = value; }
        }
        public String DisplayValue { get { return m_DisplayValue; } internal set { m_DisplayValue = value; } }
        public String ValueDataType { get { return m_ValueDataType; } internal set { m_ValueDataType = value; } }
        public String AuxData { get { return m_AuxData; } internal set { m_AuxData = value; } }

        #endregion

        #region Public_Methods
        internal KeyItemNoChangeValue(String sheetName, String cellAddress, String value, String valueDataType,
            String displayValue, bool date1904, String auxData)
        {
            SheetName = sheetName;
            CellAddress = cellAddress;
            Value = value;
            ValueDataType = valueDataType;
            DisplayValue = displayValue;
            AuxData = auxData;
            m_Date1904 = date1904;
        }

        #endregion
    }

    /// <summary>
    /// Same old/new layout as KeyItemAlwaysValue plus a Threshold string. Nothing in this class
    /// compares the values against the threshold.
    /// </summary>
    public class KeyItemThresholdValue : ChangeRecord
    {
        #region Private_Attributes

        private String m_OldValue = "";
        private String m_NewValue = "";
        private bool m_Date1904;
        /// <summary>
        /// Kept as an unparsed string; no numeric form is derived from it in this class.
        /// </summary>
        private String m_Threshold;
        private String m_SheetName;
        private String m_CellAddress;
        private String m_OldDisplayValue;
        private String m_NewDisplayValue;
        private String m_OldValueDataType;
        private String m_NewValueDataType;
        private String m_AuxData;
        #endregion

        #region Properties

        public String Threshold { get { return m_Threshold; } internal set { m_Threshold = value; } }
        public String SheetName { get { return m_SheetName; } internal set { m_SheetName = value; } }
        public String CellAddress { get { return m_CellAddress; } internal set { m_CellAddress = value; } }
        public int CellRow { get { return CellReferenceParser.ParseCellReference(CellAddress).Y; } }
        public int CellColumn { get { return CellReferenceParser.ParseCellReference(CellAddress).X; } }

        public String OldValue
        {
            get { return ConvertFromSerialDate(m_OldValue, OldValueDataType, m_Date1904); }
            internal set { m_OldValue = value; }
        }
        public String NewValue
        {
            get { return ConvertFromSerialDate(m_NewValue, NewValueDataType, m_Date1904); }
            internal set { m_NewValue = value; }
        }
        public String OldDisplayValue { get { return m_OldDisplayValue; } internal set { m_OldDisplayValue = value; } }
        public String NewDisplayValue { get { return m_NewDisplayValue; } internal set { m_NewDisplayValue = value; } }
        public String OldValueDataType { get { return m_OldValueDataType; } internal set { m_OldValueDataType = value; } }
        public String NewValueDataType { get { return m_NewValueDataType; } internal set { m_NewValueDataType = value; } }
        public String AuxData { get { return m_AuxData; } internal set { m_AuxData = value; } }

        #endregion

        #region Public_Methods
        /// <summary>
        /// Threshold comes first in the parameter list, ahead of the sheet and cell arguments
        /// shared with KeyItemAlwaysValue. Callers switching between the two constructors must
        /// shift their arguments by one.
        /// </summary>
        internal KeyItemThresholdValue(String threshold, String sheetName, String cellAddress, String oldValue, String newValue,
            String oldValueDataType, String newValueDataType, String oldDisplayValue, String newDisplayValue, bool date1904,
            String auxData)
        {
            Threshold = threshold;
            SheetName = sheetName;
            CellAddress = cellAddress;
            OldValue = oldValue;
            NewValue = newValue;
            OldValueDataType = oldValueDataType;
            NewValueDataType = newValueDataType;
            OldDisplayValue = oldDisplayValue;
            NewDisplayValue = newDisplayValue;
            AuxData = auxData;
            m_Date1904 = date1904;
        }
        #endregion
    }

    #endregion

    #region 2. NamedItem
    /// <summary>
    /// Describes a named item that was removed, keeping its sheet, name and refers-to text. The
    /// fields are written only by the constructor and exposed through getters alone, so the record
    /// is fixed once built.
    /// </summary>
    public class ChangeNamedItemDeleted : ChangeRecord
    {
        #region Public_Methods
        internal ChangeNamedItemDeleted(String sheetName, String itemName, String refersTo)
        {
            m_SheetName = sheetName;
            m_ItemName = itemName;
            m_RefersTo = refersTo;
        }

        #endregion
        #region Private_Attributes
        private String m_SheetName;
        private String m_ItemName;
        private String m_RefersTo;
        #endregion
        #region Properties
        public String SheetName { get { return m_SheetName; } }
        public String ItemName { get { return m_ItemName; } }
        public String RefersTo { get { return m_RefersTo; } }
        #endregion
    }

    /// <summary>
    /// Mirror of ChangeNamedItemDeleted for a named item that was added. The two share the same
    /// fields but no base beyond ChangeRecord, so only the record's type tells them apart.
    /// </summary>
    public class ChangeNamedItemAdded : ChangeRecord
    {
        #region Public_Methods
        internal ChangeNamedItemAdded(String sheetName, String itemName, String refersTo)
        {
            m_SheetName = sheetName;
            m_ItemName = itemName;
            m_RefersTo = refersTo;
        }

        #endregion
        #region Private_Attributes
        private String m_SheetName;
        private String m_ItemName;
        private String m_RefersTo;
        #endregion
        #region Properties
        public String SheetName { get { return m_SheetName; } }
        public String ItemName { get { return m_ItemName; } }
        public String RefersTo { get { return m_RefersTo; } }
        #endregion
    }

    /// <summary>
    /// Holds both refers-to strings of a named item whose target text differs, and is the base of
    /// the two system-generated variants below.
    /// </summary>
    public class ChangeNamedItemChanged : ChangeRecord
    {
        #region Public_Methods
        internal ChangeNamedItemChanged(String sheetName, String itemName, String oldRefersTo, String newRefersTo)
        {
            m_SheetName = sheetName;
            m_ItemName = itemName;
            m_OldRefersTo = oldRefersTo;
            m_NewRefersTo = newRefersTo;
        }

        #endregion
        #region Private_Attributes
        private String m_SheetName;
        private String m_ItemName;
        private String m_OldRefersTo;
        private String m_NewRefersTo;
        #endregion
        #region Properties
        public String SheetName { get { return m_SheetName; } }
        public String ItemName { get { return m_ItemName; } }
        public String OldRefersTo { get { return m_OldRefersTo; } }
        public String NewRefersTo { get { return m_NewRefersTo; } }

        #endregion
    }

    /// <summary>
    /// Adds no members and passes everything to ChangeNamedItemChanged, so consumers can
    /// distinguish it only by its runtime type. A check for ChangeNamedItemChanged also matches
    /// instances of this class.
    /// </summary>
    public class ChangeSystemGeneratedNamedItemChanged : ChangeNamedItemChanged
    {
        #region Public_Methods
        internal ChangeSystemGeneratedNamedItemChanged(String sheetName, String itemName, String oldRefersTo, String newRefersTo)
            : base(sheetName, itemName, oldRefersTo, newRefersTo) { }
        #endregion
    }

    /// <summary>
    /// Same shape as the previous subclass. Because both derive from ChangeNamedItemChanged, code
    /// that tests for the more specific types must do so before testing for the base.
    /// </summary>
    public class ChangeSystemGeneratedErrorNamedItemChanged : ChangeNamedItemChanged
    {
        #region Public_Methods
        internal ChangeSystemGeneratedErrorNamedItemChanged(String sheetName, String itemName, String oldRefersTo, String newRefersTo)
            : base(sheetName, itemName, oldRefersTo, newRefersTo) { }
        #endregion
    }
    #endregion

    #region 4. CodeModuleDeclaration
    /// <summary>
    /// Records a code module declaration section that was removed, keeping the module name, sheet
    /// name and declarations text. Like the named-item records, it is read-only after construction.
    /// </summary>
    public class ChangeCodeModuleDeclarationDeleted : ChangeRecord
    {
        #region Public_Methods
        internal ChangeCodeModuleDeclarationDeleted(String moduleName, String sheetName, String declarations)
        {
            m_ModuleName = moduleName;
            m_SheetName = sheetName;
            m_Declarations = declarations;
        }

        #endregion
        #region Private_Attributes
        private String m_ModuleName;
        private String m_SheetName;
        private String m_Declarations;
        #endregion
        #region Properties
        public String ModuleName { get { return m_ModuleName; } }
        public String SheetName { get { return m_SheetName; } }
        public String Declarations { get { return m_Declarations; } }
        #endregion
    }
    

    #endregion

    #endregion
}
