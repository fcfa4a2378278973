/*
 * Turns workbook change records into AuditRecord rows, with one static builder for each kind of
 * change. Each builder casts the incoming ChangeRecord to the type it handles. It returns a filled
 * AuditRecord, or null when the record is some other kind. Most builders also require the runtime
 * type name to equal the target type's name, so a derived type with a different name gets null.
 * The sheet, row/column and key-item builders skip that check, test several casts in turn, and let
 * the last match win. Changes that have no cell, such as named items, modules, connections and
 * sheets, are recorded at row 1, column 1.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;
using Fenladex.Common.ExcelServices;
using System.Xml.Serialization;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using DataView = System.Data.DataView;
using System.Xml.XPath;
using WinForms = System.Windows.Forms;
using System.Runtime;
using System.IO.Compression;
using Fenladex.Common.AuditItems;

namespace CylaRo
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Maps a system-generated formula change that was flagged with errors to an
        /// ExcelSystemGeneratedFormulaWithErrors record. The record carries the old and new formula
        /// at the changed cell, and the method returns null for any other record.
        /// </summary>
        private static AuditRecord BuildSystemGeneratedErrorFormulaAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeSystemGeneratedErrorCellFormulaChanged formulaChange = change as ChangeSystemGeneratedErrorCellFormulaChanged;

            // The as-cast alone would also accept subclasses. The ordinal name comparison narrows
            // the match to objects whose runtime type name is exactly
            // ChangeSystemGeneratedErrorCellFormulaChanged.
            if ((formulaChange != null) && string.CompareOrdinal(formulaChange.GetType().Name, typeof(ChangeSystemGeneratedErrorCellFormulaChanged).Name) == 0)
                audit = new AuditRecord(AuditItemType.ExcelSystemGeneratedFormulaWithErrors, formulaChange.SheetName,
               formulaChange.CellRow, formulaChange.CellColumn, formulaChange.CellAddress,
               formulaChange.OldFormula, formulaChange.NewFormula, Properties.Resources.SystemGeneratedFormulaChangeWithErrors);

            return audit;
        }

        /// <summary>
        /// Builds an ExcelFormula record for a user formula change at one cell. The description
        /// says added, deleted or changed, depending on which side of the change is empty.
        /// </summary>
        private static AuditRecord BuildCellFormulaAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeCellFormulaChanged formulaChange = change as ChangeCellFormulaChanged;

            if ((formulaChange != null) && string.CompareOrdinal(formulaChange.GetType().Name, typeof(ChangeCellFormulaChanged).Name) == 0)
            {
                // Changed is the default. The two checks below can override it, and they cannot
                // both hold. For example, old "" and new "=A1+1" gives FormulaAdded, old "=A1" and
                // new "" gives FormulaDeleted, and two empty formulas keep FormulaChanged.
                string description = Properties.Resources.FormulaChanged;

                if (string.IsNullOrEmpty(formulaChange.OldFormula) && (!string.IsNullOrEmpty(formulaChange.NewFormula)))
                {
                    description = Properties.Resources.FormulaAdded;
                }

                if ((!string.IsNullOrEmpty(formulaChange.OldFormula)) && string.IsNullOrEmpty(formulaChange.NewFormula))
                {
                    description = Properties.Resources.FormulaDeleted;
                }

                audit = new AuditRecord(AuditItemType.ExcelFormula, formulaChange.SheetName, formulaChange.CellRow,
                    formulaChange.CellColumn, formulaChange.CellAddress, formulaChange.OldFormula, formulaChange.NewFormula, description);
            }

            return audit;
        }

        /// <summary>
        /// Builds a record for a pivot table cell whose value changed. It is filed under the
        /// ExcelCalculatedValue item type, with a fixed PivotTableCellChanged description.
        /// </summary>
        private static AuditRecord BuildPivotCellAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangePivotCellValueChanged pivotChange = change as ChangePivotCellValueChanged;

            if ((pivotChange != null) && string.CompareOrdinal(pivotChange.GetType().Name, typeof(ChangePivotCellValueChanged).Name) == 0)
            {
                string oldVal = string.Empty;

                // Each side is shown as "display (raw)", for example "1,234 (1234)". When the
                // display text is empty or only whitespace, that side is left empty even if a raw
                // value exists.
                if (!string.IsNullOrEmpty(pivotChange.OldDisplayValue.Trim()))
                {
                    oldVal = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", pivotChange.OldDisplayValue, pivotChange.OldValue);
                }
                else
                {
                    oldVal = string.Empty;
                }

                string newVal = string.Empty;

                if (!string.IsNullOrEmpty(pivotChange.NewDisplayValue.Trim()))
                {
                    newVal = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", pivotChange.NewDisplayValue, pivotChange.NewValue);
                }
                else
                {
                    newVal = string.Empty;
                }

                // The composed display strings, not the raw values, go into the old and new slots.
                audit = new AuditRecord(AuditItemType.ExcelCalculatedValue, pivotChange.SheetName,
                   pivotChange.CellRow, pivotChange.CellColumn, pivotChange.CellAddress, oldVal, newVal, Properties.Resources.PivotTableCellChanged);
            }

            return audit;
        }

        /// <summary>
        /// Records a deleted named item. The item name goes in the address slot, its former
        /// RefersTo goes in the old slot, and the new slot is empty.
        /// </summary>
        private static AuditRecord BuildNamedItemDeletedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeNamedItemDeleted namedItemChange = change as ChangeNamedItemDeleted;

            if ((namedItemChange != null) && string.CompareOrdinal(namedItemChange.GetType().Name, typeof(ChangeNamedItemDeleted).Name) == 0)
                audit = new AuditRecord(AuditItemType.ExcelNamedItem, namedItemChange.SheetName, 1, 1,
                    namedItemChange.ItemName, namedItemChange.RefersTo, "", Properties.Resources.NamedItemDeleted);


            return audit;
        }

        /// <summary>
        /// Mirror of the deleted case: the RefersTo of the added item goes in the new slot and the
        /// old slot is empty.
        /// </summary>
        private static AuditRecord BuildNamedItemAddedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeNamedItemAdded namedItemChange = change as ChangeNamedItemAdded;

            if ((namedItemChange != null) && string.CompareOrdinal(namedItemChange.GetType().Name, typeof(ChangeNamedItemAdded).Name) == 0)
                audit = new AuditRecord(AuditItemType.ExcelNamedItem, namedItemChange.SheetName, 1, 1,
                    namedItemChange.ItemName, "", namedItemChange.RefersTo, Properties.Resources.NamedItemAdded);

            return audit;
        }

        /// <summary>
        /// Builds an ExcelSystemGeneratedNamedItem record holding the old and new RefersTo of a
        /// named item the system changed.
        /// </summary>
        private static AuditRecord BuildSystemGeneratedNamedItemAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeSystemGeneratedNamedItemChanged namedItemChange = change as ChangeSystemGeneratedNamedItemChanged;

            if ((namedItemChange != null) && string.CompareOrdinal(namedItemChange.GetType().Name, typeof(ChangeSystemGeneratedNamedItemChanged).Name) == 0)
            {
                // The resource string serves as a composite format string, and the item name is
                // its only argument. This means the description text names the item.
                audit = new AuditRecord(AuditItemType.ExcelSystemGeneratedNamedItem,
                    namedItemChange.SheetName, 1, 1,
                    namedItemChange.ItemName, namedItemChange.OldRefersTo, namedItemChange.NewRefersTo,
                    string.Format(CultureInfo.CurrentCulture, Properties.Resources.SystemGeneratedNamedItemChange, namedItemChange.ItemName));
            }

            return audit;
        }

        /// <summary>
        /// Same shape as the system-generated named item builder, but it matches the error-flagged
        /// change type and uses the WithErrors item type and resource.
        /// </summary>
        private static AuditRecord BuildSystemGeneratedErrorNamedItemAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeSystemGeneratedErrorNamedItemChanged namedItemChange = change as ChangeSystemGeneratedErrorNamedItemChanged;

            if ((namedItemChange != null) && string.CompareOrdinal(namedItemChange.GetType().Name, typeof(ChangeSystemGeneratedErrorNamedItemChanged).Name) == 0)
            {
                audit = new AuditRecord(AuditItemType.ExcelSystemGeneratedNamedItemWithErrors,
                    namedItemChange.SheetName, 1, 1,
                    namedItemChange.ItemName, namedItemChange.OldRefersTo, namedItemChange.NewRefersTo,
                    string.Format(CultureInfo.CurrentCulture, Properties.Resources.SystemGeneratedNamedItemChangeWithErrors, namedItemChange.ItemName));
            }

            return audit;
        }

        /// <summary>
        /// A user edit to a named item shares the ExcelNamedItem type with additions and deletions.
        /// Only the formatted description, which includes the item name, tells these records apart.
        /// </summary>
        private static AuditRecord BuildNamedItemChangedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeNamedItemChanged namedItemChange = change as ChangeNamedItemChanged;

            if ((namedItemChange != null) && string.CompareOrdinal(namedItemChange.GetType().Name, typeof(ChangeNamedItemChanged).Name) == 0)
            {
                audit = new AuditRecord(AuditItemType.ExcelNamedItem,
                    namedItemChange.SheetName, 1, 1,
                    namedItemChange.ItemName, namedItemChange.OldRefersTo, namedItemChange.NewRefersTo, string.Format(CultureInfo.CurrentCulture, Properties.Resources.NamedItemChanged, namedItemChange.ItemName));
            }

            return audit;
        }

        /// <summary>
        /// Records removed module declarations under ExcelCodeModule. The removed declaration text
        /// goes in the old slot, and the address slot is empty.
        /// </summary>
        private static AuditRecord BuildModuleDeclarationDeletedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeCodeModuleDeclarationDeleted moduleChange = change as ChangeCodeModuleDeclarationDeleted;

            if ((moduleChange != null) && string.CompareOrdinal(moduleChange.GetType().Name, typeof(ChangeCodeModuleDeclarationDeleted).Name) == 0)
            {
                // The sheet slot takes whatever FirstNonEmptyName returns for the sheet name and
                // module name pair, instead of the sheet name directly.
                audit = new AuditRecord(AuditItemType.ExcelCodeModule, FirstNonEmptyName(moduleChange.SheetName, moduleChange.ModuleName), 1, 1,
                    "", moduleChange.Declarations, "", Properties.Resources.ModuleDeclDeleted);
            }

            return audit;
        }

        /// <summary>
        /// Counterpart for added declarations: the new declaration text goes in the new slot and
        /// the old slot is empty.
        /// </summary>
        private static AuditRecord BuildModuleDeclarationAddedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeCodeModuleDeclarationAdded moduleChange = change as ChangeCodeModuleDeclarationAdded;

            if ((moduleChange != null) && string.CompareOrdinal(moduleChange.GetType().Name, typeof(ChangeCodeModuleDeclarationAdded).Name) == 0)
            {
                audit = new AuditRecord(AuditItemType.ExcelCodeModule,
                    FirstNonEmptyName(moduleChange.SheetName, moduleChange.ModuleName), 1, 1,
                    "", "", moduleChange.Declarations, Properties.Resources.ModuleDeclAdded);
            }

            return audit;
        }

        /// <summary>
        /// Changed declarations keep both the old and new declaration text, so the two sides can be
        /// compared in the record.
        /// </summary>
        private static AuditRecord BuildModuleDeclarationChangedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeCodeModuleDeclarationChanged moduleChange = change as ChangeCodeModuleDeclarationChanged;

            if ((moduleChange != null) && string.CompareOrdinal(moduleChange.GetType().Name, typeof(ChangeCodeModuleDeclarationChanged).Name) == 0)
            {
                audit = new AuditRecord(AuditItemType.ExcelCodeModule,
                    FirstNonEmptyName(moduleChange.SheetName, moduleChange.ModuleName), 1, 1,
                    "", moduleChange.OldDeclarations, moduleChange.NewDeclarations,
                    Properties.Resources.ModuleDeclChanged);
            }

            return audit;
        }

        /// <summary>
        /// Records a deleted procedure. The full procedure text goes in the old slot, and the
        /// procedure name is formatted into the description.
        /// </summary>
        private static AuditRecord BuildModuleProcedureDeletedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeCodeModuleProcedureDeleted procedureChange = change as ChangeCodeModuleProcedureDeleted;

            if ((procedureChange != null) && string.CompareOrdinal(procedureChange.GetType().Name, typeof(ChangeCodeModuleProcedureDeleted).Name) == 0)
            {
                audit = new AuditRecord(AuditItemType.ExcelCodeModule,
                    FirstNonEmptyName(procedureChange.SheetName, procedureChange.ModuleName), 1, 1,
                    "", procedureChange.ProcedureText, "", string.Format(CultureInfo.CurrentCulture, Properties.Resources.ModuleProcedureDeleted,
                    procedureChange.ProcedureName));
            }

            return audit;
        }

        /// <summary>
        /// Records an added procedure. Its text goes in the new slot, and the resource format
        /// receives the procedure name.
        /// </summary>
        private static AuditRecord BuildModuleProcedureAddedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeCodeModuleProcedureAdded procedureChange = change as ChangeCodeModuleProcedureAdded;

            if ((procedureChange != null) && string.CompareOrdinal(procedureChange.GetType().Name, typeof(ChangeCodeModuleProcedureAdded).Name) == 0)
            {
                audit = new AuditRecord(AuditItemType.ExcelCodeModule,
                    FirstNonEmptyName(procedureChange.SheetName, procedureChange.ModuleName), 1, 1,
                    "", "", procedureChange.ProcedureText, string.Format(CultureInfo.CurrentCulture, Properties.Resources.ModuleProcedureAdded,
                    procedureChange.ProcedureName));
            }
            return audit;
        }

        /// <summary>
        /// Records a changed procedure with its old and new text. The procedure name is formatted
        /// into the ModuleProcedureChanged description.
        /// </summary>
        private static AuditRecord BuildModuleProcedureChangedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeCodeModuleProcedureChanged procedureChange = change as ChangeCodeModuleProcedureChanged;

            if ((procedureChange != null) &&
                string.CompareOrdinal(procedureChange.GetType().Name, typeof(ChangeCodeModuleProcedureChanged).Name) == 0)
            {
                audit = new AuditRecord(AuditItemType.ExcelCodeModule,
                    FirstNonEmptyName(procedureChange.SheetName, procedureChange.ModuleName), 1, 1,
                    "", procedureChange.OldProcedureText, procedureChange.NewProcedureText, string.Format(CultureInfo.CurrentCulture, Properties.Resources.ModuleProcedureChanged,
                    procedureChange.ProcedureName));
            }

            return audit;
        }

        /// <summary>
        /// Records a deleted data connection. It builds a multi-line text block describing the
        /// connection and places that text in the old slot.
        /// </summary>
        private static AuditRecord BuildDataConnectionDeletedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeDataConnectionDeleted connectionChange = change as ChangeDataConnectionDeleted;

            if ((connectionChange != null) && string.CompareOrdinal(connectionChange.GetType().Name, typeof(ChangeDataConnectionDeleted).Name) == 0)
            {
                // Each line is a resource label followed by a connection property. Lines end with
                // either the NewLine resource or a literal CRLF.
                string desc = "";
                desc = desc + Properties.Resources.DataConnectionName + connectionChange.DataConnection.ConnectionName + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionDescription + connectionChange.DataConnection.ConnectionDescription + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionType + connectionChange.DataConnection.ConnectionType + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionSourceFile + connectionChange.DataConnection.SourceFile + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionWebPostData + connectionChange.DataConnection.WebPostData + "\r\n";
                // The delimited flag is turned to text with the current culture, so the word shown
                // depends on the user's locale settings.
                desc = desc + Properties.Resources.TextFileDelimited + connectionChange.DataConnection.TextFileDelimited.ToString(CultureInfo.CurrentCulture) + "\r\n";
                desc = desc + Properties.Resources.DataConnectionDatabaseConnection + connectionChange.DataConnection.DatabaseConnection + "\r\n";
                desc = desc + Properties.Resources.DataConnectionDatabaseCommand + connectionChange.DataConnection.DatabaseCommand + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionServerCommand + connectionChange.DataConnection.DatabaseServerCommand + "\r\n";

                // Each database parameter adds three lines: its type, its cell address and its
                // value. A connection with no parameters adds nothing here.
                foreach (Fenladex.Common.ExcelServices.DataConnectionParameter dcp in connectionChange.DataConnection.DatabaseParameters)
                {
                    desc = desc + Properties.Resources.IntegratedParameterType + dcp.ParameterType + Properties.Resources.NewLine;
                    desc = desc + Properties.Resources.OleDbValueRange + dcp.CellAddress + Properties.Resources.NewLine;
                    desc = desc + Properties.Resources.Value + dcp.Value + Properties.Resources.NewLine;
                }
                // Connections are workbook-level, so the sheet and address slots are empty and the
                // position is fixed at 1,1.
                audit = new AuditRecord(AuditItemType.ExcelDataConnection,
                    string.Empty, 1, 1,
                    string.Empty, desc, "", Properties.Resources.DataConnectionDeleted);
            }

            return audit;
        }

        /// <summary>
        /// Records an added data connection. It builds the same block as the deleted case, but the
        /// text goes in the new slot instead of the old.
        /// </summary>
        private static AuditRecord BuildDataConnectionAddedAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeDataConnectionAdded connectionChange = change as ChangeDataConnectionAdded;

            if ((connectionChange != null) && string.CompareOrdinal(connectionChange.GetType().Name, typeof(ChangeDataConnectionAdded).Name) == 0)
            {
                string desc = "";
                desc = desc + Properties.Resources.DataConnectionName + connectionChange.DataConnection.ConnectionName + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionDescription + connectionChange.DataConnection.ConnectionDescription + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionType + connectionChange.DataConnection.ConnectionType + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionSourceFile + connectionChange.DataConnection.SourceFile + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionWebPostData + connectionChange.DataConnection.WebPostData + "\r\n";
                desc = desc + Properties.Resources.TextFileDelimited + connectionChange.DataConnection.TextFileDelimited.ToString(CultureInfo.CurrentCulture) + "\r\n";
                desc = desc + Properties.Resources.DataConnectionDatabaseConnection + connectionChange.DataConnection.DatabaseConnection + "\r\n";
                desc = desc + Properties.Resources.DataConnectionDatabaseCommand + connectionChange.DataConnection.DatabaseCommand + Properties.Resources.NewLine;
                desc = desc + Properties.Resources.DataConnectionServerCommand + connectionChange.DataConnection.DatabaseServerCommand + "\r\n";

                foreach (Fenladex.Common.ExcelServices.DataConnectionParameter dcp in connectionChange.DataConnection.DatabaseParameters)
                {
                    desc = desc + Properties.Resources.IntegratedParameterType + dcp.ParameterType + Properties.Resources.NewLine;
                    desc = desc + Properties.Resources.OleDbValueRange + dcp.CellAddress + Properties.Resources.NewLine;
                    desc = desc + Properties.Resources.Value + dcp.Value + Properties.Resources.NewLine;
                }
                audit = new AuditRecord(AuditItemType.ExcelDataConnection,
                    string.Empty, 1, 1,
                    string.Empty, "", desc, Properties.Resources.DataConnectionAdded);
            }

            return audit;
        }

        /// <summary>
        /// Builds an ExcelStructural record for a sheet rename, deletion, addition or move. There
        /// is no exact-type check here, so derived types also match.
        /// </summary>
        private static AuditRecord BuildSheetAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            // All four casts are tried. If an object matches more than one, the later if
            // statements overwrite audit, so moved beats added, added beats deleted, and deleted
            // beats renamed.
            ChangeSheetRenamed renamed = change as ChangeSheetRenamed;
            ChangeSheetDeleted deleted = change as ChangeSheetDeleted;
            ChangeSheetAdded added = change as ChangeSheetAdded;
            ChangeSheetMoved moved = change as ChangeSheetMoved;

            // A renamed sheet is filed under its new name, with the old and new names in the value
            // slots.
            if (renamed != null)
                audit = new AuditRecord(AuditItemType.ExcelStructural, renamed.NewSheetName, 1, 1, string.Empty,
                    renamed.OldSheetName, renamed.NewSheetName, Properties.Resources.RenamedSheetAtPosition);

            // A deleted sheet stores its former position, as current-culture text, in the old
            // slot.
            if (deleted != null)
                audit = new AuditRecord(AuditItemType.ExcelStructural, deleted.SheetName, 1, 1, string.Empty,
                    deleted.OriginalPosition.ToString(CultureInfo.CurrentCulture), string.Empty, Properties.Resources.DeletedSheetFromPos);

            if (added != null)
                audit = new AuditRecord(AuditItemType.ExcelStructural, added.SheetName, 1, 1, string.Empty,
                    string.Empty, added.NewPosition.ToString(CultureInfo.CurrentCulture), Properties.Resources.AddedSheetAtPos);

            // A moved sheet keeps both positions, for example old "2" and new "5", so the move can
            // be read from the value slots alone.
            if (moved != null)
                audit = new AuditRecord(AuditItemType.ExcelStructural, moved.SheetName, 1, 1, string.Empty,
                    moved.OriginalPosition.ToString(CultureInfo.CurrentCulture), moved.NewPosition.ToString(CultureInfo.CurrentCulture), Properties.Resources.MovedSheetFromPos);

            return audit;
        }

        /// <summary>
        /// Builds an ExcelStructural record for inserted or removed row or column ranges. As in the
        /// sheet builder, the last matching cast wins.
        /// </summary>
        private static AuditRecord BuildRowColumnAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeRowRangeDeleted rowsDeleted = change as ChangeRowRangeDeleted;
            ChangeRowRangeAdded rowsAdded = change as ChangeRowRangeAdded;
            ChangeColumnRangeDeleted columnsDeleted = change as ChangeColumnRangeDeleted;
            ChangeColumnRangeAdded columnsAdded = change as ChangeColumnRangeAdded;

            // The address slot holds the range as "start:end". For example, StartRow 5 and EndRow
            // 5 give "5:5" with DeletedRow, while rows 5 to 8 give "5:8" with DeletedRows.
            if (rowsDeleted != null)
                audit = new AuditRecord(AuditItemType.ExcelStructural, rowsDeleted.SheetName, rowsDeleted.StartRow, 1,
                    rowsDeleted.StartRow + ":" + rowsDeleted.EndRow, string.Empty, string.Empty,
                    rowsDeleted.StartRow == rowsDeleted.EndRow ? Properties.Resources.DeletedRow : Properties.Resources.DeletedRows);

            // Added rows take the same approach: the record row is StartRow, and the singular or
            // plural description depends on whether StartRow equals EndRow.
            if (rowsAdded != null)
                audit = new AuditRecord(AuditItemType.ExcelStructural, rowsAdded.SheetName, rowsAdded.StartRow, 1,
                    rowsAdded.StartRow + ":" + rowsAdded.EndRow, string.Empty, string.Empty,
                    rowsAdded.StartRow == rowsAdded.EndRow ? Properties.Resources.AddedRow : Properties.Resources.AddedRows);

            // Column changes are placed at row 1, column 1. The column range exists only in the
            // "start:end" address text.
            if (columnsDeleted != null)
                audit = new AuditRecord(AuditItemType.ExcelStructural, columnsDeleted.SheetName, 1, 1,
                    columnsDeleted.StartColumn + ":" + columnsDeleted.EndColumn, string.Empty, string.Empty,
                    columnsDeleted.StartColumn == columnsDeleted.EndColumn ? Properties.Resources.DeletedColumn : Properties.Resources.DeletedColumns);

            // Added columns follow the same singular-or-plural rule as deleted columns.
            if (columnsAdded != null)
                audit = new AuditRecord(AuditItemType.ExcelStructural, columnsAdded.SheetName, 1, 1,
                    columnsAdded.StartColumn + ":" + columnsAdded.EndColumn, string.Empty, string.Empty,
                    columnsAdded.StartColumn == columnsAdded.EndColumn ? Properties.Resources.AddedColumn : Properties.Resources.AddedColumns);

            return audit;
        }

        /// <summary>
        /// Builds a record for a cell value change. It handles two runtime types, and the item type
        /// and description wording depend on which one matched.
        /// </summary>
        private static AuditRecord BuildCellValueAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeEnteredCellValueChanged valueChange = change as ChangeEnteredCellValueChanged;
            // The entered flag is true only when the object's runtime type name is exactly
            // ChangeEnteredCellValueChanged.
            bool entered = (valueChange != null) && string.CompareOrdinal(valueChange.GetType().Name, typeof(ChangeEnteredCellValueChanged).Name) == 0;

            // The calculated branch is reached only for an object that casts to
            // ChangeEnteredCellValueChanged but whose runtime type name is
            // ChangeCalculatedCellValueChanged. Any other record returns null.
            if (entered || ((valueChange != null) && string.CompareOrdinal(valueChange.GetType().Name, typeof(ChangeCalculatedCellValueChanged).Name) == 0))
            {
                // As with formulas, changed is the default, and an empty side switches it. For
                // example, old "" and new "42" on an entered cell gives EnteredValueAdded.
                string description = entered ? Properties.Resources.EnteredValueChanged : Properties.Resources.CalculatedValueChanged;

                if (string.IsNullOrEmpty(valueChange.OldValue) && (!string.IsNullOrEmpty(valueChange.NewValue)))
                {
                    description = entered ? Properties.Resources.EnteredValueAdded : Properties.Resources.CalculatedValueAdded;
                }

                if ((!string.IsNullOrEmpty(valueChange.OldValue)) && string.IsNullOrEmpty(valueChange.NewValue))
                {
                    description = entered ? Properties.Resources.EnteredValueDeleted : Properties.Resources.CalculatedValueDeleted;
                }

                // Entered values map to ExcelEnteredValue and calculated values map to
                // ExcelCalculatedValue, with cell coordinates taken from the change.
                audit = new AuditRecord(entered ? AuditItemType.ExcelEnteredValue : AuditItemType.ExcelCalculatedValue, valueChange.SheetName, valueChange.CellRow,
                    valueChange.CellColumn, valueChange.CellAddress, valueChange.OldValue, valueChange.NewValue, description);
            }

            return audit;
        }

        /// <summary>
        /// Records a formula the system rewrote, as an ExcelSystemGeneratedFormula item with a
        /// fixed description.
        /// </summary>
        private static AuditRecord BuildSystemGeneratedFormulaAudit(ChangeRecord change)
        {
            AuditRecord audit = null;

            ChangeSystemGeneratedCellFormulaChanged formulaChange = change as ChangeSystemGeneratedCellFormulaChanged;

            if ((formulaChange != null) && string.CompareOrdinal(formulaChange.GetType().Name, typeof(ChangeSystemGeneratedCellFormulaChanged).Name) == 0)
                audit = new AuditRecord(AuditItemType.ExcelSystemGeneratedFormula, formulaChange.SheetName,
                    formulaChange.CellRow, formulaChange.CellColumn, formulaChange.CellAddress,
                    formulaChange.OldFormula, formulaChange.NewFormula, Properties.Resources.SystemGeneratedFormulaChange);

            return audit;
        }

        /// <summary>
        /// A key item's alert: a status message, always listed whatever the option rows say.
        /// </summary>
        private static AuditRecord BuildKeyItemAudit(ChangeRecord change)
        {
            // The record keeps AuditItemType.None.
            AuditRecord audit = null;

            // The three key-item casts are tried in turn, and a later match overwrites an earlier
            // one, so threshold takes precedence.
            KeyItemAlwaysValue always = change as KeyItemAlwaysValue;
            KeyItemNoChangeValue noChange = change as KeyItemNoChangeValue;
            KeyItemThresholdValue threshold = change as KeyItemThresholdValue;

            if (always != null)
                audit = new AuditRecord(AuditItemType.None, always.SheetName, always.CellRow, always.CellColumn, always.CellAddress,
                    always.OldValue, always.NewValue, Properties.Resources.Alert);

            // A no-change alert has a single value, so that value fills both the old and new
            // slots.
            if (noChange != null)
                audit = new AuditRecord(AuditItemType.None, noChange.SheetName, noChange.CellRow, noChange.CellColumn, noChange.CellAddress,
                    noChange.Value, noChange.Value, Properties.Resources.Alert);

            // Threshold alerts append the threshold in parentheses. For example, a threshold of 10
            // gives the Alert text followed by " (10)".
            if (threshold != null)
                audit = new AuditRecord(AuditItemType.None, threshold.SheetName, threshold.CellRow, threshold.CellColumn, threshold.CellAddress,
                    threshold.OldValue, threshold.NewValue, Properties.Resources.Alert + " (" + threshold.Threshold + ")");

            return audit;
        }
    }
}
