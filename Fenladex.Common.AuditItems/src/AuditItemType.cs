/*
 * Defines the kinds of item an audit trail records, across spreadsheet, database, workflow, file,
 * key-item and general groups, plus the conditions for reporting a key item. Only AuditItemType is
 * marked for DataContractSerializer, under the contract name AuditTrailColumn instead of its type
 * name.
 */
using System;
using System.Runtime.Serialization;

namespace Fenladex.Common.AuditItems {
    /// <summary>
    /// Enum to describe the type of audit items that are used in a file.
    /// </summary>

     [System.Runtime.Serialization.DataContract(Name = "AuditTrailColumn", Namespace = "http://fenladex.com/erm")]
    public enum AuditItemType
    {

        /// <summary>
        /// None is pinned to -1, so default(AuditItemType) is ExcelStructural at 0. Each later
        /// member counts up by one, ending with GeneralValue at 36. EnumMember makes the serializer
        /// write member names, so renaming a member changes serialized data.
        /// </summary>
        [EnumMember]
        None = -1,
        [EnumMember]
        ExcelStructural,
        [EnumMember]
        ExcelFormula,
        [EnumMember]
        ExcelSystemGeneratedFormula,
        [EnumMember]
        ExcelSystemGeneratedFormulaWithErrors,
        [EnumMember]
        ExcelEnteredValue,
        [EnumMember]
        ExcelCalculatedValue,
        [EnumMember]
        ExcelNamedItem,
        [EnumMember]
        ExcelSystemGeneratedNamedItem,
        [EnumMember]
        ExcelSystemGeneratedNamedItemWithErrors,
        [EnumMember]
        ExcelCodeModule,
        [EnumMember]
        ExcelDataConnection,
        [EnumMember]
        ExcelRule,
        [EnumMember]
        FileLevel,
        [EnumMember]
        DatabaseTable,
        [EnumMember]
        DatabaseQuery,
        [EnumMember]
        DatabaseModule,
        [EnumMember]
        DatabaseMacro,
        [EnumMember]
        DatabaseReport,
        [EnumMember]
        DatabaseForm,
        [EnumMember]
        DatabasePage,
        [EnumMember]
        WorkflowApproval,
        [EnumMember]
        WorkflowRejection,
        [EnumMember]
        WorkflowStart,
        [EnumMember]
        WorkflowEnd,
        [EnumMember]
        FileSaveAs,
        /// <summary>
        /// The KeyItem members hold 25, 26 and 27, while KeyItemCondition numbers its matching
        /// members 0, 1 and 2, so a plain cast between the enums does not pair them.
        /// </summary>
        [EnumMember]
        KeyItemAlways,
        [EnumMember]
        KeyItemNoChange,
        [EnumMember]
        KeyItemThreshold,
        [EnumMember]
        ExcelCellFormatCode,
        [EnumMember]
        GeneralConstants,
        [EnumMember]
        GeneralDataformat,
        [EnumMember]
        GeneralFormula,
        [EnumMember]
        GeneralMetadata,
        [EnumMember]
        GeneralName,
        [EnumMember]
        GeneralRelatedContent,
        [EnumMember]
        GeneralStyle,
        [EnumMember]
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
