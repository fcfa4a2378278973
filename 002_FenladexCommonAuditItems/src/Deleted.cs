using System;

namespace Fenladex.Common.AuditItems {
    /// <summary>
    /// Enum to describe the type of audit items that are used in a file.
    /// </summary>

     [System.Runtime.Serialization.DataContract(Name = "AuditTrailColumn", Namespace = "http://fenladex.com/erm")]
    public enum AuditItemType
    {

        None = -1,
        ExcelStructural,
        ExcelFormula,
        ExcelSystemGeneratedFormula,
        ExcelSystemGeneratedFormulaWithErrors,
        ExcelEnteredValue,
        ExcelCalculatedValue,
        ExcelNamedItem,
        ExcelSystemGeneratedNamedItem,
        ExcelSystemGeneratedNamedItemWithErrors,
        ExcelCodeModule,
        ExcelDataConnection,
        ExcelRule,
        FileLevel,
        DatabaseTable,
        DatabaseQuery,
        DatabaseModule,
        DatabaseMacro,
        DatabaseReport,
        DatabaseForm,
        DatabasePage,
        WorkflowApproval,
        WorkflowRejection,
        WorkflowStart,
        WorkflowEnd,
        FileSaveAs,
        KeyItemAlways,
        KeyItemNoChange,
        KeyItemThreshold,
        ExcelCellFormatCode,
        GeneralConstants,
        GeneralDataformat,
        GeneralFormula,
        GeneralMetadata,
        GeneralName,
        GeneralRelatedContent,
        GeneralStyle,
        GeneralValue
    };

    /// <summary>
    /// Enum to describe the condition under which a key item is reported.
    /// </summary>
    public enum KeyItemCondition
    {
        Always,
        NoChange,
        Threshold
    }
}
