/*
 * Writes the filtered audit trail and a summary of the compared files and report options to an
 * Excel workbook, and rebuilds that filtered list from the full set of source records.
 * FilterRecords fills auditRecords from SourceRecords using checkbox rows 4 through 14 of
 * OptionsGrid. ExportToExcel then reads auditRecords and writes it as spreadsheet-XML fragments,
 * sheet by sheet, through the IWritableWorkbook interface. Each fragment is wrapped by
 * BuildReportHeader and BuildSheetFooter. ExportToExcel also writes a second sheet that reads the
 * same OptionsGrid rows.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DataTable = System.Data.DataTable;
using Fenladex.Common.AuditItems;
using Fenladex.Common.ExcelServices;
using CylaRo.Properties;

namespace CylaRo
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Closes the Table, Worksheet and Workbook elements, so each fragment made of
		/// BuildReportHeader, rows and this footer forms a complete document.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string BuildSheetFooter()
		{
			StringBuilder footer = new StringBuilder();
			footer.Append("\t\t\t\t</Table>\r\n");
			footer.Append("\t\t\t</Worksheet>\r\n");
			footer.Append("\t\t</Workbook>");
			return footer.ToString();
		}

		/// <summary>
		/// Asks for a target file, writes the audit records in blocks, adds an "Excel Documents"
		/// summary sheet, deletes the sheet at index 0 and saves; any exception during writing is
		/// shown in a message box instead of propagating.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions"), MethodImpl(MethodImplOptions.NoInlining), SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode"), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "type"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void ExportToExcel()
		{
			// The using block disposes the application object on every path, including the early
			// return when the dialog is cancelled.
			using (IApplication application = new IApplication())
			{
				int maximumRows = application.MaximumRows;
				SaveDialog.FileName = "";
				SaveDialog.AddExtension = true;
				// A row limit above 65536 selects the xlsx default extension; otherwise xls is
				// used.
				if (maximumRows > 65536)
				{
					SaveDialog.DefaultExt = "xlsx";
				}
				else
				{
					SaveDialog.DefaultExt = "xls";
				}
				SaveDialog.Filter = "Excel Files (*.xls;*.xlsx)|*.xls;*.xlsx";
				// Cancelling returns from inside the using block, so ProbeMemory and
				// UpdateStatusBar at the end are skipped.
				if (SaveDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				string fileName = SaveDialog.FileName;
				try
				{
					IWritableWorkbook writableWorkbook = application.CreateWorkbook(fileName);
					writableWorkbook.Title = "Spreadsheet Compare Report";
					// Rows are flushed to the workbook in blocks rather than as one string, so the
					// StringBuilder stays bounded for large audit trails.
					int rowsPerBlock = 2500;
					int blockStartRow;
					int rowCount = 0;
					ShowStatus("Writing " + fileName);
					rowCount = 0;
					int columnCount = 5;
					int sheetIndex = 0;
					int sheetNumber = 1;
					bool startNewSheet = true;
					blockStartRow = 0;
					StringBuilder rowXml = new StringBuilder();
					CollectMemory();
					// With no audit records this loop does not run and no Audit Trail sheet is
					// added; only the summary sheet is written.
					for (int i = 0; i < auditRecords.Count; i++)
					{
						// A new sheet starts with a Names element and a heading row, which counts
						// as row 0 of the sheet.
						if (startNewSheet)
						{
							blockStartRow = 0;
							rowCount = 0;
							startNewSheet = false;
							rowXml.Append("<Worksheet ss:Name=\"Audit Trail\">\r\n");
							// The hidden filter range covers row 1 from column 1 to columnCount -
							// 1, so with five columns it refers to R1C1:R1C4.
							rowXml.Append("\t\t\t\t<Names>\r\n" + "\t\t\t\t\t<NamedRange ss:Name=\"_FilterDatabase\" ss:RefersTo=\"=\'Audit Trail\'!R1C1:R1C" + (columnCount - 1).ToString(CultureInfo.InvariantCulture) + "\" ss:Hidden=\"1\"/>\r\n");
							rowXml.Append("\t\t\t\t</Names>\r\n\t\t\t\t<Table>\r\n");
							rowXml.Append("\t\t\t\t<Row ss:AutoFitHeight=\"1\">\r\n");
							rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s26\"><Data ss:Type=\"String\">Name</Data></Cell>\r\n");
							rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s26\"><Data ss:Type=\"String\">Item</Data></Cell>\r\n");
							rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s26\"><Data ss:Type=\"String\">Old Value</Data></Cell>\r\n");
							rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s26\"><Data ss:Type=\"String\">New Value</Data></Cell>\r\n");
							rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s26\"><Data ss:Type=\"String\">Description</Data></Cell>\r\n");
							rowXml.Append("\t\t\t\t</Row>\r\n");
							rowCount++;
						}
						// Old and new values are cut to at most 1023 characters before any
						// replacement, so a value of 1500 characters keeps only its first 1023.
						int length = auditRecords[i].OldValue.Length;
						if (length > 1023)
						{
							length = 1023;
						}
						// Bell characters become asterisks, and every equals sign gets an
						// apostrophe in front, so "=A1+B1" becomes "'=A1+B1" and "a=b" becomes
						// "a'=b".
						string oldValue = auditRecords[i].OldValue.Substring(0, length).Replace("\a", "*").Replace("=", "'=");
						length = auditRecords[i].NewValue.Length;
						if (length > 1023)
						{
							length = 1023;
						}
						string newValue = auditRecords[i].NewValue.Substring(0, length).Replace("\a", "*").Replace("=", "'=");
						string name = auditRecords[i].Name;
						// Null or empty names are written as the literal text "<blank>", which
						// then passes through EscapeXmlText like the other cell text.
						if (string.IsNullOrEmpty(name))
						{
							name = "<blank>";
						}
						rowXml.Append("\t\t\t\t<Row>\r\n");
						rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + EscapeXmlText(name) + "</Data></Cell>\r\n");
						rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + EscapeXmlText(auditRecords[i].Item) + "</Data></Cell>\r\n");
						rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + EscapeXmlText(oldValue) + "</Data></Cell>\r\n");
						rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + EscapeXmlText(newValue) + "</Data></Cell>\r\n");
						rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + EscapeXmlText(auditRecords[i].Description) + "</Data></Cell>\r\n");
						rowXml.Append("\t\t\t\t</Row>\r\n");
						rowCount++;
						// The loop keeps collecting while the block holds at most 2500 rows past
						// blockStartRow, the sheet is under the row limit and this is not the last
						// record. Example: the heading row makes rowCount 1, so the first flush
						// happens at rowCount 2501, covering rows 0 to 2500.
						if (rowCount - blockStartRow <= rowsPerBlock && rowCount < maximumRows && i != auditRecords.Count - 1)
						{
							continue;
						}
						// The header is built with rowCount, the running row total for the sheet,
						// and not with the size of the current block.
						string sheetXml = BuildReportHeader("Audit Trail", rowCount, columnCount);
						sheetXml += rowXml.ToString();
						sheetXml += BuildSheetFooter();
						// A sheet is added only when the first block of a sheet is written. Later
						// sheets are named "Audit Trail2", "Audit Trail3" and so on, because
						// sheetNumber counts sheets added.
						if (blockStartRow == 0)
						{
							if (sheetNumber == 1)
							{
								sheetIndex = writableWorkbook.AddSheet("Audit Trail");
							}
							else
							{
								sheetIndex = writableWorkbook.AddSheet("Audit Trail" + sheetNumber.ToString(CultureInfo.InvariantCulture));
							}
							sheetNumber++;
						}
						// Reaching the row limit or the last record closes the current sheet, so
						// the next record starts a fresh sheet with its own heading row.
						if (rowCount >= maximumRows || i == auditRecords.Count - 1)
						{
							startNewSheet = true;
						}
						// The block is written into rows blockStartRow through rowCount - 1 and
						// columns 0 through 4 of the current sheet. Example: the second block of a
						// sheet covers rows 2501 to 5001.
						writableWorkbook.SetSheetXmlData(sheetIndex, blockStartRow, 0, rowCount - 1, columnCount - 1, sheetXml);
						writableWorkbook.AutoFitRows(sheetIndex, blockStartRow, rowCount - 1);
						// The next block starts where this one ended, so blocks on the same sheet
						// never overlap.
						blockStartRow = rowCount;
						// A block that continues the same sheet starts with the Worksheet and
						// Table open tags but no Names element or heading row. A new sheet starts
						// empty, because the loop adds its opening at the top.
						rowXml = new StringBuilder(startNewSheet ? "" : "<Worksheet ss:Name=\"Audit Trail\">\r\n\t\t\t\t<Table>\r\n");
						CollectMemory();
					}
					// The same counters are reset and reused for the two-column summary sheet,
					// which is written as a single block.
					rowCount = 0;
					columnCount = 2;
					sheetIndex = 0;
					sheetNumber = 1;
					startNewSheet = true;
					blockStartRow = 0;
					rowXml = new StringBuilder();
					CollectMemory();
					rowCount = 0;
					startNewSheet = false;
					rowXml.Append("<Worksheet ss:Name=\"Excel Documents\">\r\n");
					rowXml.Append("\t\t\t\t<Names>\r\n" + "\t\t\t\t\t<NamedRange ss:Name=\"_FilterDatabase\" ss:RefersTo=\"=\'Excel Documents\'!R1C1:R1C" + (columnCount - 1).ToString(CultureInfo.InvariantCulture) + "\" ss:Hidden=\"1\"/>\r\n");
					rowXml.Append("\t\t\t\t</Names>\r\n\t\t\t\t<Table>\r\n");
					rowXml.Append("\t\t\t\t<Row ss:AutoFitHeight=\"1\">\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s26\"><Data ss:Type=\"String\">Item</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s26\"><Data ss:Type=\"String\">Value</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					// These are the same OptionsGrid rows 4 to 14 that FilterRecords reads; a null
					// cell value converts to false.
					bool reportMode = Convert.ToBoolean(OptionsGrid.Rows[4].Cells[0].Value, CultureInfo.InvariantCulture);
					bool tableFormat = Convert.ToBoolean(OptionsGrid.Rows[5].Cells[0].Value, CultureInfo.InvariantCulture);
					bool protectionChanges = Convert.ToBoolean(OptionsGrid.Rows[6].Cells[0].Value, CultureInfo.InvariantCulture);
					bool displayableChanges = Convert.ToBoolean(OptionsGrid.Rows[7].Cells[0].Value, CultureInfo.InvariantCulture);
					bool otherChanges = Convert.ToBoolean(OptionsGrid.Rows[8].Cells[0].Value, CultureInfo.InvariantCulture);
					bool printSettings = Convert.ToBoolean(OptionsGrid.Rows[9].Cells[0].Value, CultureInfo.InvariantCulture);
					bool cellComments = Convert.ToBoolean(OptionsGrid.Rows[10].Cells[0].Value, CultureInfo.InvariantCulture);
					bool cellFormatting = Convert.ToBoolean(OptionsGrid.Rows[11].Cells[0].Value, CultureInfo.InvariantCulture);
					bool cellFormulas = Convert.ToBoolean(OptionsGrid.Rows[12].Cells[0].Value, CultureInfo.InvariantCulture);
					bool cellHyperlinks = Convert.ToBoolean(OptionsGrid.Rows[13].Cells[0].Value, CultureInfo.InvariantCulture);
					bool cellMerging = Convert.ToBoolean(OptionsGrid.Rows[14].Cells[0].Value, CultureInfo.InvariantCulture);
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Report</Data></Cell>\r\n");
					// The report path is prefixed with its sheet label only when that label is
					// non-empty.
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + EscapeXmlText((!string.IsNullOrEmpty(LeftSheetLabel)) ? (LeftSheetLabel + ": " + File1Path) : File1Path) + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Report</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + EscapeXmlText((!string.IsNullOrEmpty(RightSheetLabel)) ? (RightSheetLabel + ": " + File2Path) : File2Path) + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Date Created</Data></Cell>\r\n");
					// Unlike the surrounding text, the current time and the boolean option values
					// are written without EscapeXmlText, using the current culture's date format.
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + DateTime.Now.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Exported By</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + EscapeXmlText(WindowsIdentity.GetCurrent().Name) + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Password Protected</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + IncludeFormulas.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Report Mode</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + reportMode.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Table Format</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + tableFormat.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Include Protection Changes</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + protectionChanges.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Include Displayable Changes</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + displayableChanges.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Include All Other Changes</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + otherChanges.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Include Print Settings</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + printSettings.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Include Cell Comments</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + cellComments.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Include Cell Formatting</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + cellFormatting.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Include Cell Formulas</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + cellFormulas.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Include Cell Hyperlinks</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + cellHyperlinks.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					rowXml.Append("\t\t\t\t<Row>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">Audit Trail Include Cell Merging</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t\t<Cell ss:StyleID=\"s27\"><Data ss:Type=\"String\">" + cellMerging.ToString() + "</Data></Cell>\r\n");
					rowXml.Append("\t\t\t\t</Row>\r\n");
					rowCount++;
					// The summary sheet holds 17 rows: the heading, two report paths, date, user,
					// the protection row and eleven option rows. It is therefore written as rows 0
					// to 16 and columns 0 to 1, starting at row 0 because blockStartRow was reset.
					string documentSheetXml = BuildReportHeader("Excel Documents", rowCount, columnCount);
					documentSheetXml += rowXml.ToString();
					documentSheetXml += BuildSheetFooter();
					sheetIndex = writableWorkbook.AddSheet("Excel Documents");
					writableWorkbook.SetSheetXmlData(sheetIndex, blockStartRow, 0, rowCount - 1, columnCount - 1, documentSheetXml);
					writableWorkbook.AutoFitRows(sheetIndex, blockStartRow, rowCount - 1);
					// Only the summary sheet gets its column widths auto-fitted; audit sheets only
					// get their row heights fitted per block.
					writableWorkbook.AutoFitColumns(sheetIndex, 0, columnCount - 1);
					ShowStatus("File saved.");
					// The sheet at index 0 is removed after all report sheets have been added, and
					// only then is the workbook saved.
					writableWorkbook.DeleteSheet(0);
					writableWorkbook.Save();
				}
				catch (Exception ex)
				{
					// The message shows only the exception message, under the application title
					// from settings.
					MessageBox.Show("Error saving excel file: " + ex.Message, Settings.Default.Title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			// ProbeMemory and UpdateStatusBar run after the application object is disposed,
			// whether the save succeeded or failed.
			ProbeMemory();
			UpdateStatusBar();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnExportClicked(object sender, EventArgs e)
		{
			ExportToExcel();
		}

		/// <summary>
		/// Rebuilds auditRecords from SourceRecords and returns how many records passed. Items of
		/// type None always pass; every other listed type passes only when its OptionsGrid checkbox
		/// is set, and a type missing from the condition never passes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int FilterRecords()
		{
			// Clearing first means the result reflects only the current options, and repeated
			// calls do not add duplicates.
			auditRecords.Clear();
			for (int i = 0; i < SourceRecords.Count; i++)
			{
				// The options are read again for every record, so the grid must keep at least 15
				// rows while records remain.
				bool showStructural = Convert.ToBoolean(OptionsGrid.Rows[4].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showFormula = Convert.ToBoolean(OptionsGrid.Rows[5].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showSystemGeneratedFormula = Convert.ToBoolean(OptionsGrid.Rows[6].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showSystemGeneratedFormulaWithErrors = Convert.ToBoolean(OptionsGrid.Rows[7].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showEnteredValue = Convert.ToBoolean(OptionsGrid.Rows[8].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showCalculatedValue = Convert.ToBoolean(OptionsGrid.Rows[9].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showNamedItem = Convert.ToBoolean(OptionsGrid.Rows[10].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showSystemGeneratedNamedItem = Convert.ToBoolean(OptionsGrid.Rows[11].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showSystemGeneratedNamedItemWithErrors = Convert.ToBoolean(OptionsGrid.Rows[12].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showCodeModule = Convert.ToBoolean(OptionsGrid.Rows[13].Cells[0].Value, CultureInfo.InvariantCulture);
				bool showDataConnection = Convert.ToBoolean(OptionsGrid.Rows[14].Cells[0].Value, CultureInfo.InvariantCulture);
				AuditItemType itemType = SourceRecords[i].ItemType;
				// Each type is tied to one grid row, from structural items at row 4 to data
				// connections at row 14; the order of SourceRecords is kept in auditRecords.
				if (itemType == AuditItemType.None || (itemType == AuditItemType.ExcelStructural && showStructural) || (itemType == AuditItemType.ExcelFormula && showFormula) || (itemType == AuditItemType.ExcelSystemGeneratedFormula && showSystemGeneratedFormula) || (itemType == AuditItemType.ExcelSystemGeneratedFormulaWithErrors && showSystemGeneratedFormulaWithErrors) || (itemType == AuditItemType.ExcelEnteredValue && showEnteredValue) || (itemType == AuditItemType.ExcelCalculatedValue && showCalculatedValue) || (itemType == AuditItemType.ExcelNamedItem && showNamedItem) || (itemType == AuditItemType.ExcelSystemGeneratedNamedItem && showSystemGeneratedNamedItem) || (itemType == AuditItemType.ExcelSystemGeneratedNamedItemWithErrors && showSystemGeneratedNamedItemWithErrors) || (itemType == AuditItemType.ExcelCodeModule && showCodeModule) || (itemType == AuditItemType.ExcelDataConnection && showDataConnection))
				{
					auditRecords.Add(SourceRecords[i]);
				}
			}
			// Returns zero when SourceRecords is empty or no record's type is enabled;
			// ExportToExcel then writes no Audit Trail sheet.
			return auditRecords.Count;
		}
	}
}
