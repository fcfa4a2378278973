/*
 * Builds audit records from change records for data connections, rule violations and external
 * links, and keeps per-type tallies of audit records. The tallies are shared fields: ResetCounts
 * zeroes them, CountItemType adds one per record, and FillStats reads them, so counting must start
 * after a reset or earlier totals carry over. Option grid rows 4 to 14 act as per-type switches:
 * FillStats reads them to zero out disabled tallies, and CopyReportToClipboard reads them before
 * building its report. RefreshResultList resizes the virtual difference list to the filtered
 * record count, and CopyReportToClipboard writes every audit record as text to the clipboard.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Fenladex.Common.AuditItems;
using Fenladex.Common.ExcelServices;

namespace CylaRo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns a data connection audit record whose old and new strings list every connection
        /// field and parameter, or null when the change is not a ChangeDataConnectionChanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AuditRecord CreateDataConnectionAudit(ChangeRecord change)
        {
            AuditRecord auditRecord = null;
            ChangeDataConnectionChanged recDC = change as ChangeDataConnectionChanged;
            if (recDC != null)
            {
                // The cast above also accepts derived types; comparing the runtime type name with
                // the exact class name means a subclass with a different name yields null.
                if (string.CompareOrdinal(recDC.GetType().Name, typeof(ChangeDataConnectionChanged).Name) == 0)
                {
                    // Each field is appended as a "Label: value, " pair, so the finished string
                    // always ends with a trailing ", ".
                    string auditDCOld = string.Empty;
                    auditDCOld += "ConnectionName: " + recDC.OldDataConnection.ConnectionName + ", ";
                    auditDCOld += "ConnectionDescription: " + recDC.OldDataConnection.ConnectionDescription + ", ";
                    auditDCOld += "ConnectionType: " + recDC.OldDataConnection.ConnectionType + ", ";
                    auditDCOld += "SourceFile: " + recDC.OldDataConnection.SourceFile + ", ";
                    auditDCOld += "WebPostData: " + recDC.OldDataConnection.WebPostData + ", ";
                    // Unlike the other fields, this value is formatted with the current culture,
                    // so its text can differ between machines.
                    auditDCOld += "TextFileDelimited: " + recDC.OldDataConnection.TextFileDelimited.ToString(CultureInfo.CurrentCulture) + ", ";
                    auditDCOld += "DatabaseConnection: " + recDC.OldDataConnection.DatabaseConnection + ", ";
                    auditDCOld += "DatabaseCommand: " + recDC.OldDataConnection.DatabaseCommand + ", ";
                    auditDCOld += "DatabaseServerCommand: " + recDC.OldDataConnection.DatabaseServerCommand + ", ";

                    // Each parameter adds three more pairs; for example, two parameters add six
                    // pairs after DatabaseServerCommand, and an empty collection adds none.
                    foreach (DataConnectionParameter dcParam in recDC.OldDataConnection.DatabaseParameters)
                    {
                        auditDCOld += "ParameterType: " + dcParam.ParameterType + ", ";
                        auditDCOld += "CellAddress: " + dcParam.CellAddress + ", ";
                        auditDCOld += "Value: " + dcParam.Value + ", ";
                    }

                    string auditDCNew = string.Empty;
                    auditDCNew += "ConnectionName: " + recDC.NewDataConnection.ConnectionName + ", ";
                    auditDCNew += "ConnectionDescription: " + recDC.NewDataConnection.ConnectionDescription + ", ";
                    auditDCNew += "ConnectionType: " + recDC.NewDataConnection.ConnectionType + ", ";
                    auditDCNew += "SourceFile: " + recDC.NewDataConnection.SourceFile + ", ";
                    auditDCNew += "WebPostData: " + recDC.NewDataConnection.WebPostData + ", ";
                    auditDCNew += "TextFileDelimited: " + recDC.NewDataConnection.TextFileDelimited.ToString(CultureInfo.CurrentCulture) + ", ";
                    auditDCNew += "DatabaseConnection: " + recDC.NewDataConnection.DatabaseConnection + ", ";
                    auditDCNew += "DatabaseCommand: " + recDC.NewDataConnection.DatabaseCommand + ", ";
                    auditDCNew += "DatabaseServerCommand: " + recDC.NewDataConnection.DatabaseServerCommand + ", ";

                    foreach (DataConnectionParameter dcParam in recDC.NewDataConnection.DatabaseParameters)
                    {
                        auditDCNew += "ParameterType: " + dcParam.ParameterType + ", ";
                        auditDCNew += "CellAddress: " + dcParam.CellAddress + ", ";
                        auditDCNew += "Value: " + dcParam.Value + ", ";
                    }

                    // The ExcelDataConnection item type means CountItemType tallies this record
                    // under DataConnectionCount.
                    auditRecord = new AuditRecord(AuditItemType.ExcelDataConnection, string.Empty, 1, 1, string.Empty, auditDCOld, auditDCNew, Properties.Resources.DataConnectionChanged);
                }
            }

            return auditRecord;
        }

        /// <summary>
        /// Returns an ExcelRule audit record carrying the rule text, with empty old and new values,
        /// or null for any other change type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AuditRecord CreateRuleViolationAudit(ChangeRecord change)
        {
            AuditRecord auditRecord = null;
            ChangeRuleViolation ruleViolation = change as ChangeRuleViolation;
            if (ruleViolation != null)
            {
                if (string.CompareOrdinal(ruleViolation.GetType().Name, typeof(ChangeRuleViolation).Name) == 0)
                {
                    // CountItemType has no ExcelRule case, so records built here never change any
                    // tally.
                    auditRecord = new AuditRecord(AuditItemType.ExcelRule, ruleViolation.RuleText, 1, 1, string.Empty, string.Empty, string.Empty, Properties.Resources.RuleVioaltion);
                }
            }

            return auditRecord;
        }

        /// <summary>
        /// Returns an audit record holding the old and new external link, or null when the change
        /// is of another type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AuditRecord CreateExternalLinkAudit(ChangeRecord change)
        {
            AuditRecord auditRecord = null;
            ChangeExternalLinkChanged recExternalLinkChanged = change as ChangeExternalLinkChanged;
            if (recExternalLinkChanged != null)
            {
                if (string.CompareOrdinal(recExternalLinkChanged.GetType().Name, typeof(ChangeExternalLinkChanged).Name) == 0)
                {
                    // The record is typed as ExcelCalculatedValue, so external link changes are
                    // tallied in CalculatedValueCount and shown under the calculated value column.
                    auditRecord = new AuditRecord(AuditItemType.ExcelCalculatedValue, string.Empty, 1, 1, string.Empty, recExternalLinkChanged.OldExternalLink, recExternalLinkChanged.NewExternalLink, Properties.Resources.ExternalLinkChange);
                }
            }

            return auditRecord;
        }

        /// <summary>
        /// Picks a display name: the first argument if it is neither null nor empty, otherwise the
        /// second, otherwise the Workbook resource string. For example, (null, "Sheet1") gives
        /// "Sheet1", and ("", null) gives the resource.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string FirstNonEmptyName(string first, string second)
        {
            if (!string.IsNullOrEmpty(first))
            {
                return first;
            }

            if (!string.IsNullOrEmpty(second))
            {
                return second;
            }

            return Properties.Resources.Workbook;
        }

        /// <summary>
        /// Zeroes all eleven per-type counters in one chained assignment; run it before tallying a
        /// new set of records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions")]
        private void ResetCounts()
        {
            StructuralCount = FormulaCount = SystemGeneratedFormulaCount =
     SystemGeneratedFormulaWithErrorsCount = EnteredValueCount = CalculatedValueCount =
     NamedItemCount = SystemGeneratedNamedItemCount = SystemGeneratedNamedItemWithErrorsCount = CodeModuleCount = DataConnectionCount = 0;
        }

        /// <summary>
        /// Adds one to the counter that matches the record's item type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CountItemType(AuditRecord rec)
        {
            // Item types with no case here, such as ExcelRule, leave every counter unchanged.
            switch (rec.ItemType)
            {
                case AuditItemType.ExcelNamedItem: NamedItemCount++; break;
                case AuditItemType.ExcelSystemGeneratedFormulaWithErrors: SystemGeneratedFormulaWithErrorsCount++; break;
                case AuditItemType.ExcelEnteredValue: EnteredValueCount++; break;
                case AuditItemType.ExcelSystemGeneratedNamedItem: SystemGeneratedNamedItemCount++; break;
                case AuditItemType.ExcelSystemGeneratedFormula: SystemGeneratedFormulaCount++; break;
                case AuditItemType.ExcelSystemGeneratedNamedItemWithErrors: SystemGeneratedNamedItemWithErrorsCount++; break;
                case AuditItemType.ExcelStructural: StructuralCount++; break;
                case AuditItemType.ExcelFormula: FormulaCount++; break;
                case AuditItemType.ExcelCodeModule: CodeModuleCount++; break;
                case AuditItemType.ExcelDataConnection: DataConnectionCount++; break;
                case AuditItemType.ExcelCalculatedValue: CalculatedValueCount++; break;
            }
        }

        /// <summary>
        /// Replaces the stats table contents with a single row of eleven tallies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillStats()
        {
            // Populate Stats
            StatsDataSet.Stats.Clear();
            // Columns follow option rows 4 to 14 in order. A counter is written only when its
            // row's checkbox converts to true; a null cell converts to false and gives 0. For
            // example, with row 5 unchecked and FormulaCount at 7, the second column holds 0.
            StatsDataSet.Stats.Rows.Add(Convert.ToBoolean(OptionsGrid.Rows[4].Cells[0].Value, CultureInfo.InvariantCulture) ? StructuralCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[5].Cells[0].Value, CultureInfo.InvariantCulture) ? FormulaCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[6].Cells[0].Value, CultureInfo.InvariantCulture) ? SystemGeneratedFormulaCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[7].Cells[0].Value, CultureInfo.InvariantCulture) ? SystemGeneratedFormulaWithErrorsCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[8].Cells[0].Value, CultureInfo.InvariantCulture) ? EnteredValueCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[9].Cells[0].Value, CultureInfo.InvariantCulture) ? CalculatedValueCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[10].Cells[0].Value, CultureInfo.InvariantCulture) ? NamedItemCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[11].Cells[0].Value, CultureInfo.InvariantCulture) ? SystemGeneratedNamedItemCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[12].Cells[0].Value, CultureInfo.InvariantCulture) ? SystemGeneratedNamedItemWithErrorsCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[13].Cells[0].Value, CultureInfo.InvariantCulture) ? CodeModuleCount : 0,
                Convert.ToBoolean(OptionsGrid.Rows[14].Cells[0].Value, CultureInfo.InvariantCulture) ? DataConnectionCount : 0);
        }

        /// <summary>
        /// Re-applies filtering and resizes the virtual list to match the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshResultList()
        {
            // The list is in virtual mode and requests items by index up to VirtualListSize - 1,
            // so its size is taken from the filtered count.
            recordCount = FilterRecords();
            // The size is set before Refresh so the repaint uses the new item count.
            DifferenceList.VirtualListSize = recordCount;
            DifferenceList.Refresh();
            UpdateStatusBar();
        }

        /// <summary>
        /// Builds a plain-text report of every audit record, one line each under a header line, and
        /// places it on the clipboard.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bCalculatedValue")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bCodeModules")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bDataConnection")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "type")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bSysGenFormula")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bSysGenFormulaWithErrors")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bStructural")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bSysGenNamedItem")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bSysGenNamedItemWithErrors")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bEnteredValue")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bFormula")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "bNamedItem")]
        private void CopyReportToClipboard()
        {
            bool bStructural = Convert.ToBoolean(OptionsGrid.Rows[4].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bFormula = Convert.ToBoolean(OptionsGrid.Rows[5].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bSysGenFormula = Convert.ToBoolean(OptionsGrid.Rows[6].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bSysGenFormulaWithErrors = Convert.ToBoolean(OptionsGrid.Rows[7].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bEnteredValue = Convert.ToBoolean(OptionsGrid.Rows[8].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bCalculatedValue = Convert.ToBoolean(OptionsGrid.Rows[9].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bNamedItem = Convert.ToBoolean(OptionsGrid.Rows[10].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bSysGenNamedItem = Convert.ToBoolean(OptionsGrid.Rows[11].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bSysGenNamedItemWithErrors = Convert.ToBoolean(OptionsGrid.Rows[12].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bCodeModules = Convert.ToBoolean(OptionsGrid.Rows[13].Cells[0].Value, CultureInfo.InvariantCulture);
            bool bDataConnection = Convert.ToBoolean(OptionsGrid.Rows[14].Cells[0].Value, CultureInfo.InvariantCulture);

            string line;
            string name;
            string newValue;
            string oldValue;
            string separator = " ";
            string report = string.Empty;

            // The header uses single spaces as separators and ends with CRLF, like every record
            // line.
            report = report + ("Item" + separator + "Description" + separator + "Left Excel Value" + separator + "Right Excel Value" + "\r\n");

            for (int i = 0; i < auditRecords.Count; i++)
            {
                AuditItemType itemType = auditRecords[i].ItemType;
                // Old and new values are cut to at most 1023 characters. For example, a
                // 5000-character value keeps its first 1023 characters. Because len never exceeds
                // Length, Substring(0, len) stays in range.
                int len = auditRecords[i].OldValue.Length;
                if (len > 1023) { len = 1023; }

                oldValue = auditRecords[i].OldValue.Substring(0, len);
                len = auditRecords[i].NewValue.Length;
                if (len > 1023) { len = 1023; }

                newValue = auditRecords[i].NewValue.Substring(0, len);
                name = auditRecords[i].Name;
                // A null or empty name becomes the literal "Workbook", not the Workbook resource
                // used by FirstNonEmptyName.
                if (string.IsNullOrEmpty(name)) { name = "Workbook"; }

                // Line layout: name, item, then the old value, the new value and the description,
                // each behind its label.
                line = name + separator + auditRecords[i].Item + separator + "Left Excel Value: " + oldValue + " Right" + separator + "Excel Value: " + newValue + " Description:" + separator + auditRecords[i].Description;
                report += line + "\r\n";
            }

            // The header guarantees a non-empty string, which Clipboard.SetText requires. The call
            // must run on an STA thread, as the WinForms UI thread is.
            Clipboard.SetText(report);
        }
    }
}
