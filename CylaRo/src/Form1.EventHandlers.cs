/*
 * Handles the main form's events for comparing two workbooks: it fills a virtual list of
 * differences from audit records, loads the left and right workbooks into tabbed grids, runs the
 * comparison, moves both grids to a chosen difference, and switches the license menu items. The
 * two load paths share the form's file path and sheet label state and clear the labels first. Each
 * path tries the left workbook and then the right one. The comparison runs only after both load
 * attempts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fenladex.Common.ExcelServices;

namespace CylaRo
{
	public partial class Form1 : Form
	{
		#region Event Handlers

		/// <summary>
		/// Virtual-mode list callback. Indexes at or beyond recordCount leave e.Item unset. Records
		/// with an empty name show a resource string instead, and the text color follows the
		/// record's item type.
		/// </summary>
		private void OnRetrieveRecordItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			if (e.ItemIndex < recordCount)
			{
				string name = auditRecords[e.ItemIndex].Name;
				if (string.IsNullOrEmpty(name))
				{
					name = ResourceStrings.StringTable.GetString(21204);
				}
				e.Item = new ListViewItem(name);
				e.Item.ForeColor = GetItemTypeColor(auditRecords[e.ItemIndex].ItemType);
				e.Item.SubItems.Add(auditRecords[e.ItemIndex].Item);
				e.Item.SubItems.Add(auditRecords[e.ItemIndex].OldValue);
				e.Item.SubItems.Add(auditRecords[e.ItemIndex].NewValue);
				e.Item.SubItems.Add(auditRecords[e.ItemIndex].Description);
			}
		}

		private void OnDifferenceDoubleClick(object sender, EventArgs e)
		{
			this.LaunchExternalDiff();
		}

		/// <summary>
		/// Turns off sorting for the grid column named in the event.
		/// </summary>
		private void DisableColumnSort(object sender, DataGridViewColumnEventArgs e)
		{
			OptionsGrid.Columns[e.Column.Index].SortMode = DataGridViewColumnSortMode.NotSortable;
		}

		/// <summary>
		/// Reopens the file pair stored in settings. It loads the workbooks but does not run a
		/// comparison.
		/// </summary>
		private void LoadLastComparison(object sender, EventArgs e)
		{
			LeftSheetLabel = string.Empty;
			RightSheetLabel = string.Empty;

			File1Path = file1Name = Properties.Settings.Default.File1;
			File2Path = file2Name = Properties.Settings.Default.File2;
			if (LoadLeftWorkbook())
			{
				ConfigureGrid(FirstGrid, ResourceStrings.StringTable.GetString(21228));
				FirstTabBar.TabBarPages[0].Controls.Add(FirstGrid);
				FirstTabBar.ActivePageIndex = 0;
				UpdateTitle();
			}
			if (LoadRightWorkbook())
			{
				ConfigureGrid(SecondGrid, ResourceStrings.StringTable.GetString(21256));
				SecondTabBar.TabBarPages[0].Controls.Add(SecondGrid);
				SecondTabBar.ActivePageIndex = 0;
				UpdateTitle();
			}
			UpdateStatusBar();
		}

		private void OnOptionsClick(object sender, EventArgs e)
		{
			using (var co = new CompareOptions())
			{
				co.ShowDialog();
			}
		}

		private void OnCopyReportClick(object sender, EventArgs e)
		{
			this.CopyReportToClipboard();
		}

		/// <summary>
		/// Each dialog result takes its own path. Cancel disposes the dialog and changes nothing.
		/// OK and Yes both load the workbooks and then compare, with Yes also including formulas.
		/// Any other result loads the workbooks but runs no comparison.
		/// </summary>
		private void OnOpenComparisonClick(object sender, EventArgs e)
		{
			var cf = new CompareFiles();
			var res = cf.ShowDialog();

			if (res == DialogResult.Cancel)
			{
				cf.Dispose();
				return;
			}

			LeftSheetLabel = string.Empty;
			RightSheetLabel = string.Empty;

			// The paths are copied out before the dialog is disposed on the line below.
			File1Path = file1Name = cf.File1;
			File2Path = file2Name = cf.File2;
			cf.Dispose();
			if (LoadLeftWorkbook())
			{
				ConfigureGrid(FirstGrid, ResourceStrings.StringTable.GetString(21284));
				FirstTabBar.TabBarPages[0].Controls.Add(FirstGrid);
				FirstTabBar.ActivePageIndex = 0;
				UpdateTitle();
			}
			if (LoadRightWorkbook())
			{
				ConfigureGrid(SecondGrid, ResourceStrings.StringTable.GetString(21312));
				SecondTabBar.TabBarPages[0].Controls.Add(SecondGrid);
				SecondTabBar.ActivePageIndex = 0;
				UpdateTitle();
			}

			switch (res)
			{
				case DialogResult.OK:
					IncludeFormulas = false;
					this.RunComparison();
					break;

				case DialogResult.Yes:
					IncludeFormulas = true;
					this.RunComparison();
					break;
			}

			UpdateStatusBar();
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void OnSelectedRecordChanged(object sender, EventArgs e)
		{
			// Only the first selected row is used.
			if (DifferenceList.SelectedIndices.Count > 0)
			{
				int selectedIndex = DifferenceList.SelectedIndices[0];

				// Rows with an empty name, or whose name contains the resource string, have no
				// cell to move to and are skipped.
				if (!string.IsNullOrEmpty(auditRecords[selectedIndex].Name) && !auditRecords[selectedIndex].Name.Contains(ResourceStrings.StringTable.GetString(21340)))
				{
					// Any exception from parsing, tab lookup or cell activation is swallowed. The
					// grids may then be only partly moved.
					try
					{
						string modifiedSheetName = auditRecords[selectedIndex].Name;
						string cell = auditRecords[selectedIndex].Item;

						Point p = ExcelFormulaParser.A1RefToPoint(ExcelFormulaParser.FileType.Type2003AndXP, cell);

						activeColumn = p.X;
						activeRow = p.Y;

						// The second grid shows the modified sheet. The first grid then finds its
						// tab by the same sheet name.
						SecondTabBar.ActivePageIndex = FindTabIndex(SecondTabBar, modifiedSheetName);

						SecondGrid.CurrentCell.Deactivate(true);
						SecondGrid.CurrentCell.Activate(activeRow, activeColumn);
						SecondGrid.CurrentCell.ScrollInView();

						FirstTabBar.ActivePageIndex = FindTabIndex(FirstTabBar, modifiedSheetName);

						// map the cell address back into the other workbook
						p = workbookComparison.GetAdjustedAddressFromModified(modifiedSheetName, new Point(p.X - 1, p.Y - 1)) + new Size(1, 1);

						// The address mapping works in zero-based points, so the point is shifted
						// down one before the call and back up after. For example, grid point
						// (5,7) is passed as (4,6), and a mapped result of (4,8) becomes (5,9).
						activeColumn = p.X;
						activeRow = p.Y;

						FirstGrid.CurrentCell.Deactivate(true);
						FirstGrid.CurrentCell.Activate(activeRow, activeColumn);
						FirstGrid.CurrentCell.ScrollInView();
					}
					catch
					{
					}
				}
			}
		}

		private void OnBuyClick(object sender, EventArgs e)
		{
			licenseManager.Buy();
		}

		private void OnActivateClick(object sender, EventArgs e)
		{
			if (licenseManager.ActivateLicense())
			{
				buyMenuItem.Visible = false;
				activateMenuItem.Visible = false;
				deactivateMenuItem.Visible = true;
			}
		}

		private void OnDeactivateClick(object sender, EventArgs e)
		{
			// A return of zero counts as success and restores the menu items to their unlicensed
			// state.
			if (0 == licenseManager.DeactivateLicense(licenseManager.SerialNumber))
			{
				buyMenuItem.Visible = true;
				activateMenuItem.Visible = true;
				deactivateMenuItem.Visible = false;
			}
		}
		#endregion Event Handlers

		protected override void Dispose(bool disposing)
		{
			// The license manager and the Excel application are disposed only when components is
			// not null.
			if (disposing && (components != null))
			{
				licenseManager.Dispose();
				components.Dispose();
				excelApplication.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
