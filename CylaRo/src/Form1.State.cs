using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security;
using System.Text;
using System.Windows.Forms;
using Fenladex.Common.AuditItems;
using Fenladex.Common.ExcelServices;
using Fenladex.Common.PasswordManager;
using Fenladex.Licensing;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using CylaRo.Properties;

namespace CylaRo
{
	/// <summary>
	/// Partial class holding the state of the main form, its construction and the licence check at start.
	/// </summary>
	public partial class Form1 : Form
	{
		#region Fields

		private readonly List<Color> itemColors = new List<Color>();
		private readonly Collection<string> passwordList = new Collection<string>();
		private IApplication excelApplication;
		private StatusForm statusForm;
		private LicenseManager licenseManager;
		private string fileFilter;

		/// <summary>The pass code the password manager asks of the programs that read its stored passwords.</summary>
		private const string PasswordManagerPassCode = "FenladexManage.cs";

		private OpenXmlDetails FirstWorkbook;
		private OpenXmlDetails SecondWorkbook;
		private int FirstSheetIndex;
		private int SecondSheetIndex;
		private GridControl FirstGrid;
		private GridControl SecondGrid;
		private string File1Path;
		private string File2Path;
		private string file1Name;
		private string file2Name;
		private string LeftSheetLabel;
		private string RightSheetLabel;

		private WorkbookComparison workbookComparison;
		private readonly List<AuditRecord> SourceRecords = new List<AuditRecord>();
		private readonly List<AuditRecord> auditRecords = new List<AuditRecord>();
		private int recordCount;
		private int activeColumn;
		private int activeRow;
		private bool IncludeFormulas;

		private int SystemGeneratedFormulaCount;
		private int SystemGeneratedFormulaWithErrorsCount;
		private int EnteredValueCount;
		private int StructuralCount;
		private int FormulaCount;
		private int NamedItemCount;
		private int SystemGeneratedNamedItemCount;
		private int SystemGeneratedNamedItemWithErrorsCount;
		private int CodeModuleCount;
		private int CalculatedValueCount;
		private int DataConnectionCount;

		#endregion Fields

		public Form1()
		{
			InitializeComponent();
			InitializeOptionRows();

			statusForm = new StatusForm();
			excelApplication = new IApplication(passwordList);
			fileFilter = "Excel Workbooks (*.xls;*.xlsx;*.xlsm)\0*.xls;*.xlsx;*.xlsm\0All Files (*.*)\0*.*\0\0";

			/*
			 * The two grids show the original and the modified worksheet, cell by cell, on the first page of their tab bar.
			 */
			FirstGrid = new GridControl();
			FirstGrid.QueryCellInfo += new GridQueryCellInfoEventHandler(LeftGridQueryCellInfo);
			FirstGrid.QueryRowCount += new GridRowColCountEventHandler(LeftGridRowCount);
			FirstGrid.QueryColCount += new GridRowColCountEventHandler(LeftGridColCount);
			SecondGrid = new GridControl();
			SecondGrid.QueryCellInfo += new GridQueryCellInfoEventHandler(RightGridQueryCellInfo);
			SecondGrid.QueryRowCount += new GridRowColCountEventHandler(RightGridRowCount);
			SecondGrid.QueryColCount += new GridRowColCountEventHandler(RightGridColCount);
			ConfigureGrid(FirstGrid, Resources.OriginalText);
			FirstTabBar.TabBarPages[0].Controls.Add(FirstGrid);
			ConfigureGrid(SecondGrid, Resources.ModifiedText);
			SecondTabBar.TabBarPages[0].Controls.Add(SecondGrid);
			UpdateTitle();

			/*
			 * The licence is checked when the window loads (see CheckLicense).
			 */
			SecureString key = new SecureString();
			foreach (char c in "PLACEHOLDER")
			{
				key.AppendChar(c);
			}
			licenseManager = new LicenseManager();
			licenseManager.InitLicenseManager(key, Settings.Default.LicenseServerUrl, Settings.Default.BuyLicenseUrl, "Fenladex", "CylaRo", 30);
			Load += new EventHandler(CheckLicense);
		}

		/// <summary>
		/// As the licence manager asks: go on only while the licence (or the trial) is valid, else say why and close.
		/// The licence menu items offer what fits the state: buy and activate in the trial, deactivate once activated.
		/// </summary>
		private void CheckLicense(object sender, EventArgs e)
		{
			string message = string.Empty;
			LicenseStatus state = LicenseStatus.LicenseNotFound;
			if (!licenseManager.IsLicenseActivated(ref message, ref state))
			{
				MessageBox.Show(message, Settings.Default.Title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				BeginInvoke(new MethodInvoker(Close));
				return;
			}

			bool trial = state == LicenseStatus.LicenseTrial;
			buyMenuItem.Visible = trial;
			activateMenuItem.Visible = trial;
			deactivateMenuItem.Visible = !trial;
		}

		private void ShowError(string message)
		{
			MessageBox.Show(message, Settings.Default.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Take the grid off whichever page of the tab bar holds it.
		/// </summary>
		private void RemoveGridFromTabs(TabBarSplitterControl tabBar, GridControl grid)
		{
			foreach (TabBarPage page in tabBar.TabBarPages)
			{
				page.Controls.Remove(grid);
			}
		}

		private void ConfigureExcelApplication(IApplication application)
		{
			application.RepairWorkbookOnOpen = true;
			application.TempPathRoot = Path.Combine(Path.GetTempPath(), "CylaRo");
			application.DeleteTempPathRootOnClose = true;
			foreach (string password in new ManagePasswords().GetAllPasswords(PasswordManagerPassCode))
			{
				if (!application.PasswordList.Contains(password))
				{
					application.PasswordList.Add(password);
				}
			}
		}

		/// <summary>
		/// Forget the differences of the last comparison.
		/// </summary>
		private void ResetResults()
		{
			SourceRecords.Clear();
			workbookComparison = null;
			ResetCounts();
			FillStats();
			RefreshResultList();
		}

		/// <summary>
		/// Show the grid with its title, asking again for the size and cells of its worksheet.
		/// </summary>
		private void ConfigureGrid(GridControl grid, string title)
		{
			grid.Text = title;
			grid.Dock = DockStyle.Fill;
			grid.Refresh();
		}

		private static string EscapeXmlText(string text)
		{
			return SecurityElement.Escape(text);
		}

		/// <summary>
		/// The opening of a SpreadsheetML workbook with the report's styles: s26 for headings, s27 for values.
		/// </summary>
		private static string BuildReportHeader(string sheetName, int rowCount, int columnCount)
		{
			StringBuilder header = new StringBuilder();
			header.Append("<?xml version=\"1.0\"?>\r\n");
			header.Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:x=\"urn:schemas-microsoft-com:office:excel\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\r\n");
			header.Append("\t<Styles>\r\n");
			header.Append("\t\t<Style ss:ID=\"s26\"><Font ss:Bold=\"1\"/><Interior ss:Color=\"#E3E9F2\" ss:Pattern=\"Solid\"/></Style>\r\n");
			header.Append("\t\t<Style ss:ID=\"s27\"><Alignment ss:Vertical=\"Top\" ss:WrapText=\"1\"/></Style>\r\n");
			header.Append("\t</Styles>\r\n");
			return header.ToString();
		}

		private static void CollectMemory()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		private static void ProbeMemory()
		{
			CollectMemory();
		}

		#region Event Handlers

		private void OnExitClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnAboutClick(object sender, EventArgs e)
		{
			MessageBox.Show(Resources.Title + " " + Assembly.GetExecutingAssembly().GetName().Version, Settings.Default.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void OnCellClickCommitEdit(object sender, DataGridViewCellEventArgs e)
		{
			OptionsGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void FormClosingEvent(object sender, FormClosingEventArgs e)
		{
			Settings.Default.File1 = File1Path ?? string.Empty;
			Settings.Default.File2 = File2Path ?? string.Empty;
			Settings.Default.Save();
		}

		/// <summary>
		/// Compare the two loaded workbooks: every change the engine finds becomes an audit record, then the counts,
		/// the chart, the list, the highlighted cells and the status bar follow.
		/// </summary>
		private void RunComparison()
		{
			if (FirstWorkbook == null || SecondWorkbook == null)
			{
				return;
			}

			ShowStatus(Resources.AboutToCompareStart + Path.GetFileName(File1Path) + Resources.AboutToCompareMiddle + Path.GetFileName(File2Path));
			SourceRecords.Clear();
			ResetCounts();
			bool failed = false;
			try
			{
				workbookComparison = excelApplication.WorkbookComparison;
				workbookComparison.OriginalWorkbookObject = FirstWorkbook;
				workbookComparison.ModifiedWorkbookObject = SecondWorkbook;
				using (ChangeRecordInfo changes = workbookComparison.Compare())
				{
					foreach (ChangeRecord change in changes.Changes)
					{
						AuditRecord record = BuildAuditRecord(change);
						if (record != null)
						{
							SourceRecords.Add(record);
							CountItemType(record);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ShowError(ex.Message);
				failed = true;
			}

			if (!failed && SourceRecords.Count == 0)
			{
				SourceRecords.Add(new AuditRecord(AuditItemType.None, string.Empty, 1, 1, string.Empty, string.Empty, string.Empty, Resources.FilesIdentical));
			}
			FillStats();
			RefreshResultList();
			FirstGrid.Refresh();
			SecondGrid.Refresh();
		}

		/// <summary>
		/// The audit record of a change, from the first builder that knows its kind (null for a kind none knows).
		/// </summary>
		private static AuditRecord BuildAuditRecord(ChangeRecord change)
		{
			Func<ChangeRecord, AuditRecord>[] builders =
			{
				BuildSheetAudit, BuildRowColumnAudit, BuildCellValueAudit, BuildCellFormulaAudit, BuildSystemGeneratedFormulaAudit,
				BuildSystemGeneratedErrorFormulaAudit, BuildPivotCellAudit, BuildNamedItemDeletedAudit, BuildNamedItemAddedAudit,
				BuildNamedItemChangedAudit, BuildSystemGeneratedNamedItemAudit, BuildSystemGeneratedErrorNamedItemAudit,
				BuildModuleDeclarationDeletedAudit, BuildModuleDeclarationAddedAudit, BuildModuleDeclarationChangedAudit,
				BuildModuleProcedureDeletedAudit, BuildModuleProcedureAddedAudit, BuildModuleProcedureChangedAudit,
				BuildDataConnectionDeletedAudit, BuildDataConnectionAddedAudit, CreateDataConnectionAudit, CreateRuleViolationAudit,
				CreateExternalLinkAudit, BuildKeyItemAudit
			};
			foreach (Func<ChangeRecord, AuditRecord> build in builders)
			{
				AuditRecord record = build(change);
				if (record != null)
				{
					return record;
				}
			}
			return null;
		}

		/// <summary>
		/// Show the old and the new value of the selected difference side by side in the external diff tool (setting DiffTool).
		/// </summary>
		private void LaunchExternalDiff()
		{
			if (DifferenceList.SelectedIndices.Count == 0)
			{
				return;
			}

			AuditRecord record = auditRecords[DifferenceList.SelectedIndices[0]];
			string folder = Path.Combine(Path.GetTempPath(), "CylaRo-diff");
			Directory.CreateDirectory(folder);
			string original = Path.Combine(folder, Resources.OriginalText + ".txt");
			string modified = Path.Combine(folder, Resources.ModifiedText + ".txt");
			File.WriteAllText(original, record.OldValue);
			File.WriteAllText(modified, record.NewValue);
			try
			{
				Process.Start(Settings.Default.DiffTool, "\"" + original + "\" \"" + modified + "\"");
			}
			catch (Exception ex)
			{
				ShowError(Settings.Default.DiffTool + ": " + ex.Message);
			}
		}

		/// <summary>
		/// Open the folder of the original workbook.
		/// </summary>
		private void OnOpenFolderClick(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(File1Path))
			{
				try
				{
					string folder = Path.GetDirectoryName(Path.GetFullPath(File1Path));
					if (Environment.OSVersion.Platform == PlatformID.Unix) // Mono's shell execute does not open folders
						Process.Start("xdg-open", "\"" + folder + "\"");
					else
						Process.Start(folder);
				}
				catch (Exception ex)
				{
					ShowError(ex.Message);
				}
			}
		}

		private void AutoFitGrids(object sender, EventArgs e)
		{
			FirstGrid.Refresh();
			SecondGrid.Refresh();
		}

		private void OnCompareClick(object sender, EventArgs e)
		{
			RunComparison();
			UpdateStatusBar();
		}

		private void FocusFirstGrid(object sender, EventArgs e)
		{
			FirstGrid.Focus();
		}

		private void FocusSecondGrid(object sender, EventArgs e)
		{
			SecondGrid.Focus();
		}

		private void OnOptionsGridCellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			OptionsGrid.InvalidateRow(e.RowIndex);
		}

		/// <summary>
		/// A ticked or cleared option row: the list, the counts and the cells of both grids follow it (not while
		/// InitializeOptionRows adds the rows, before the grids exist).
		/// </summary>
		private void OnOptionsGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (FirstGrid != null)
			{
				FillStats();
				RefreshResultList();
				FirstGrid.Refresh();
				SecondGrid.Refresh();
			}
		}

		private void FocusSelectionGrid(object sender, MouseEventArgs e)
		{
			OptionsGrid.Focus();
		}

		/// <summary>
		/// Show the worksheet of the chosen tab in the original grid; with the sync box ticked the modified side follows.
		/// </summary>
		private void OnFirstActivePageChanged(object sender, ControlEventArgs e)
		{
			ShowSheet(FirstTabBar, FirstGrid, ref FirstSheetIndex, SecondTabBar);
		}

		private void OnSecondActivePageChanged(object sender, ControlEventArgs e)
		{
			ShowSheet(SecondTabBar, SecondGrid, ref SecondSheetIndex, FirstTabBar);
		}

		private void ShowSheet(TabBarSplitterControl tabBar, GridControl grid, ref int sheetIndex, TabBarSplitterControl otherTabBar)
		{
			if (tabBar.ActivePageIndex < 0 || grid == null)
			{
				return;
			}

			sheetIndex = tabBar.ActivePageIndex;
			tabBar.TabBarPages[sheetIndex].Controls.Add(grid);
			grid.Refresh();
			if (SyncTabsCheckBox.Checked)
			{
				int index = FindTabIndex(otherTabBar, tabBar.TabBarPages[sheetIndex].Name);
				if (index < otherTabBar.TabBarPages.Count && index != otherTabBar.ActivePageIndex)
				{
					otherTabBar.ActivePageIndex = index;
				}
			}
		}

		#endregion Event Handlers
	}
}
