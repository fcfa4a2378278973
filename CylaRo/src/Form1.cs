namespace CylaRo {
    /// <summary>
    /// Partial class containing the methods of the main form that set up the options grid,
    /// open the workbooks and display them in the grids.
    /// </summary>
    partial class Form1 {
        /// <summary>
        /// Fill the list of highlight colours and add the rows of the options grid.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeOptionRows() {
            this.itemColors.Add(global::System.Drawing.Color.Green);
            this.itemColors.Add(global::System.Drawing.Color.LightSeaGreen);
            this.itemColors.Add(global::System.Drawing.Color.SlateBlue);
            this.itemColors.Add(global::System.Drawing.Color.RoyalBlue);
            this.itemColors.Add(global::System.Drawing.Color.SkyBlue);
            this.itemColors.Add(global::System.Drawing.Color.Red);
            this.itemColors.Add(global::System.Drawing.Color.DarkKhaki);
            this.itemColors.Add(global::System.Drawing.Color.Salmon);
            this.itemColors.Add(global::System.Drawing.Color.DarkOrange);
            this.itemColors.Add(global::System.Drawing.Color.Purple);
            this.itemColors.Add(global::System.Drawing.Color.Brown);
            this.OptionsGrid.Rows.Add(new object[2] { false, CylaRo.Properties.Resources.Formula });
            this.OptionsGrid.Rows.Add(new object[2] { false, CylaRo.Properties.Resources.FontStyle });
            this.OptionsGrid.Rows.Add(new object[2] { false, CylaRo.Properties.Resources.AllChanges });
            this.OptionsGrid.Rows.Add(new object[2] { true, CylaRo.Properties.Resources.AllAppChanges });

            int colorIndex = 0;

            int row4 = this.OptionsGrid.Rows.Add(new object[2] { true, CylaRo.Properties.Resources.FunctionChanged });
            this.OptionsGrid.Rows[row4].Cells[1].Style.BackColor = this.itemColors[colorIndex++];
            this.OptionsGrid.Rows[row4].Cells[1].Style.ForeColor = global::System.Drawing.Color.White;

            int row5 = this.OptionsGrid.Rows.Add(new object[2] { true, CylaRo.Properties.Resources.DataTableChanges });
            this.OptionsGrid.Rows[row5].Cells[1].Style.BackColor = this.itemColors[colorIndex++];
            this.OptionsGrid.Rows[row5].Cells[1].Style.ForeColor = global::System.Drawing.Color.White;

            int row6 = this.OptionsGrid.Rows.Add(new object[2] { true, CylaRo.Properties.Resources.ExcelFormatChanges });
            this.OptionsGrid.Rows[row6].Cells[1].Style.BackColor = this.itemColors[colorIndex++];
            this.OptionsGrid.Rows[row6].Cells[1].Style.ForeColor = global::System.Drawing.Color.White;

            int row7 = this.OptionsGrid.Rows.Add(new object[2] { false, CylaRo.Properties.Resources.PivotTableChanges });
            this.OptionsGrid.Rows[row7].Cells[1].Style.BackColor = this.itemColors[colorIndex++];
            this.OptionsGrid.Rows[row7].Cells[1].Style.ForeColor = global::System.Drawing.Color.White;

            int row8 = this.OptionsGrid.Rows.Add(new object[2] { false, CylaRo.Properties.Resources.FilterChanges });
            this.OptionsGrid.Rows[row8].Cells[1].Style.BackColor = this.itemColors[colorIndex++];

            int row9 = this.OptionsGrid.Rows.Add(new object[2] { true, CylaRo.Properties.Resources.SortingChanged });
            this.OptionsGrid.Rows[row9].Cells[1].Style.BackColor = this.itemColors[colorIndex++];

            int row10 = this.OptionsGrid.Rows.Add(new object[2] { true, CylaRo.Properties.Resources.SheetStyleChanges });
            this.OptionsGrid.Rows[row10].Cells[1].Style.BackColor = this.itemColors[colorIndex++];

            int row11 = this.OptionsGrid.Rows.Add(new object[2] { false, CylaRo.Properties.Resources.CustomisationChanges });
            this.OptionsGrid.Rows[row11].Cells[1].Style.BackColor = this.itemColors[colorIndex++];

            int row12 = this.OptionsGrid.Rows.Add(new object[2] { false, CylaRo.Properties.Resources.ConnectionsChanges });
            this.OptionsGrid.Rows[row12].Cells[1].Style.BackColor = this.itemColors[colorIndex++];

            int row13 = this.OptionsGrid.Rows.Add(new object[2] { true, CylaRo.Properties.Resources.DataValidationChanges });
            this.OptionsGrid.Rows[row13].Cells[1].Style.BackColor = this.itemColors[colorIndex++];
            this.OptionsGrid.Rows[row13].Cells[1].Style.ForeColor = global::System.Drawing.Color.White;

            int row14 = this.OptionsGrid.Rows.Add(new object[2] { true, CylaRo.Properties.Resources.DefinedNamesChanged });
            this.OptionsGrid.Rows[row14].Cells[1].Style.BackColor = this.itemColors[colorIndex++];
            this.OptionsGrid.Rows[row14].Cells[1].Style.ForeColor = global::System.Drawing.Color.White;
        }

#pragma warning disable 1587
        /// <summary>
        /// Load a workbook file and populate the grid associated with it.
        /// </summary>
        /// <param name="details">A reference to the workbook details record (this is where the loaded workbook will be stored).</param>
        /// <param name="fileName">The path of the workbook file to load.</param>
        /// <param name="sheetIndex">A reference to the variable holding the index of the selected worksheet.</param>
        /// <param name="tabBar">The Syncfusion splitter control in which we will display the worksheets.</param>
        /// <param name="grid">The UI control for the grid we will populate with the workbook.</param>
        /// <param name="label">An optional display name to show instead of the file name.</param>
        /// <returns>TRUE if the file was loaded successfully, FALSE otherwise.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool LoadWorkbook(ref global::Fenladex.Common.ExcelServices.OpenXmlDetails details, string fileName, ref int sheetIndex, global::Syncfusion.Windows.Forms.TabBarSplitterControl tabBar, global::Syncfusion.Windows.Forms.Grid.GridControl grid, string label) {
            if (string.IsNullOrEmpty(fileName)) {
                return false;
            } else {
                this.ShowStatus(CylaRo.Properties.Resources.Loading + (!string.IsNullOrEmpty(label) ? label : global::System.IO.Path.GetFileName(fileName)));
            }

            bool loaded = false;
            try {

                /*
                 * Set the selected worksheet to position 0 in the worksheet collection and release any resources
                 * associated with the previous workbook.
                 */
                sheetIndex = 0;
                if (details != null) {
                    details.Dispose();
                    details = null;
                    this.RemoveGridFromTabs(tabBar, grid);
                }

                if (global::Fenladex.Common.FileUtils.FileUtility.FileExists(fileName)) {

                    /*
                     * Open the file with the Excel application and get the workbook details.
                     */
                    try {
                        this.ConfigureExcelApplication(this.excelApplication);
                        details = this.excelApplication.GetWorkbookDetails(fileName);
                    } catch (global::System.Exception ex) {

                        /*
                         * If our attempt to open the Excel file failed, see if we can open it with a password.
                         */
                        this.ShowError(ex.Message);
                        Password pw = new Password(fileName);
                        if (pw.ShowDialog() == global::System.Windows.Forms.DialogResult.OK) {

                            /*
                             * Open the Excel file with the specified password and then add it to the
                             * application-global list of passwords.
                             */
                            this.excelApplication.PasswordList.Add(pw.NewPassword);
                            this.passwordList.Add(pw.NewPassword);
                            pw.Dispose();
                            details = this.excelApplication.GetWorkbookDetails(fileName);
                        } else {
                            pw.Dispose();
                            details = null;
                            loaded = false;
                        }
                    }
                }
            } catch (global::System.Exception ex) {

                /*
                 * Wrap up any unexpected exception that happens and display its message.
                 */
                this.ShowError(CylaRo.Properties.Resources.ErrorOpeningXmlString + ex.Message);
                details = null;
                loaded = false;
            } finally {
                /*
                 * If the Excel file was successfully opened, add a tab for each worksheet.
                 */
                if (details != null) {
                    loaded = true;

                    BuildSheetTabs(details, tabBar);

                    sheetIndex = 0;
                    this.ResetResults();
                }
            }

            return loaded;
        }
#pragma warning restore 1587

        /// <summary>
        /// Call the method to load the old version of the spreadsheet.
        /// </summary>
        /// <returns>TRUE if the file was loaded properly, FALSE otherwise.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool LoadLeftWorkbook() {
            return this.LoadWorkbook(ref this.FirstWorkbook, this.File1Path, ref this.FirstSheetIndex, this.FirstTabBar, this.FirstGrid, this.LeftSheetLabel);
        }

        /// <summary>
        /// Call the method to load the new version of the spreadsheet.
        /// </summary>
        /// <returns>TRUE if the file was loaded properly, FALSE otherwise.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool LoadRightWorkbook() {
            return this.LoadWorkbook(ref this.SecondWorkbook, this.File2Path, ref this.SecondSheetIndex, this.SecondTabBar, this.SecondGrid, this.RightSheetLabel);
        }

#pragma warning disable 1587
        /// <summary>
        /// Add the tabs in the splitter control for each of the worksheets.
        /// </summary>
        /// <param name="details">A reference to the record holding the workbook details.</param>
        /// <param name="tabBar">The Syncfusion control in which to add the tabs.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void BuildSheetTabs(
            global::Fenladex.Common.ExcelServices.OpenXmlDetails details,
            global::Syncfusion.Windows.Forms.TabBarSplitterControl tabBar
        ) {
            /*
             * Remove the existing tabs and add one tab for each worksheet, named after
             * the worksheet it represents.
             */
            tabBar.TabBarPages.Clear();
            for (int i = 0; i < details.Worksheets.Count; ++i) {
                string sheetName = details.Worksheets[i].SheetName;
                global::Syncfusion.Windows.Forms.TabBarPage page = new global::Syncfusion.Windows.Forms.TabBarPage();
                page.Name = sheetName;
                page.Location = new global::System.Drawing.Point(0, 0);
                page.Name = sheetName;
                page.SplitBars = global::Syncfusion.Windows.Forms.DynamicSplitBars.Horizontal | global::Syncfusion.Windows.Forms.DynamicSplitBars.Vertical;
                page.TabBackColor = global::System.Drawing.SystemColors.Control;
                page.Text = sheetName;
                page.ThemesEnabled = false;
                tabBar.TabBarPages.Add(page);
            }
        }
#pragma warning restore 1587

        /// <summary>
        /// Get the colour to use when highlighting changed cells in spreadsheets
        /// depending on how the change has been classified.
        /// </summary>
        /// <param name="itemType">The audit item type we wish to get the colour to use.</param>
        /// <returns>The colour associated with the specified item type.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private global::System.Drawing.Color GetItemTypeColor(global::Fenladex.Common.AuditItems.AuditItemType itemType) {

            global::System.Drawing.Color color = global::System.Drawing.Color.Transparent;

            switch (itemType) {

            case global::Fenladex.Common.AuditItems.AuditItemType.None:
                color = global::System.Drawing.Color.Black;
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelStructural:
                color = this.itemColors[0]; // See list in InitializeOptionRows().
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelFormula:
                color = this.itemColors[1];
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelSystemGeneratedFormula:
                color = this.itemColors[2];
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelSystemGeneratedFormulaWithErrors:
                color = this.itemColors[3];
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelEnteredValue:
                color = this.itemColors[4];
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelCalculatedValue:
                color = this.itemColors[5];
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelNamedItem:
                color = this.itemColors[6];
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelSystemGeneratedNamedItem:
                color = this.itemColors[7];
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelSystemGeneratedNamedItemWithErrors:
                color = this.itemColors[8];
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelCodeModule:
                color = this.itemColors[9];
                break;

            case global::Fenladex.Common.AuditItems.AuditItemType.ExcelDataConnection:
                color = this.itemColors[10];
                break;
            }

            return color;
        }

        /// <summary>
        /// For a given cell, see if it has been modified in any of the audit records and find the colour to highlight it with.
        /// </summary>
        /// <param name="sheetName">The worksheet we're dealing with.</param>
        /// <param name="cellReference">The cell reference in A1 format.</param>
        /// <returns>The <see cref="System.Drawing.Color"/> that indicates the change made to the specified location if it is to be highlighted.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private global::System.Drawing.Color FindDifferenceColor(string sheetName, string cellReference) {
            for (int i = 0; i < this.auditRecords.Count; ++i) {

                /*
                 * Ignore audit items that don't match the location and cell in A1 format, and being
                 * type of change that must not be highlighted.
                 */
                if (this.auditRecords[i].Name == sheetName && this.auditRecords[i].Item == cellReference) {

                    if (this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelStructural && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[4].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)
                     || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelFormula && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[5].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)
                     || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelSystemGeneratedFormula && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[6].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)
                     || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelSystemGeneratedFormulaWithErrors && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[7].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)
                     || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelEnteredValue && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[8].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)
                     || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelCalculatedValue && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[9].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)
                     || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelNamedItem && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[10].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)
                     || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelSystemGeneratedNamedItem && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[11].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)
                     || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelSystemGeneratedNamedItemWithErrors && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[12].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)
                     || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelCodeModule && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[13].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture) || this.auditRecords[i].ItemType == global::Fenladex.Common.AuditItems.AuditItemType.ExcelDataConnection && global::System.Convert.ToBoolean(this.OptionsGrid.Rows[14].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)) {
                        return this.GetItemTypeColor(this.auditRecords[i].ItemType);
                    }
                }
            }

            return global::System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// Handle queries for cell values (text, formatting, styling) for the grid content.
        /// </summary>
        /// <param name="gridNumber">1 for the grid of the original worksheet, 2 for the grid of the modified one.</param>
        /// <param name="details">The workbook displayed in the grid.</param>
        /// <param name="sheetIndex">The index of the worksheet displayed in the grid.</param>
        /// <param name="e">Event parameters.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.ToString")]
        private void StyleCell(
            int gridNumber,
            global::Fenladex.Common.ExcelServices.OpenXmlDetails details,
            int sheetIndex,
            global::Syncfusion.Windows.Forms.Grid.GridQueryCellInfoEventArgs e) {

            /*
             * Get the dimensions of the worksheet regardless of whether this is the original worksheet
             * or the modified one.
             */
            int rowCount = 0;
            int columnCount = 0;
            int unusedRow = 0;
            int unusedColumn = 0;
            details.GetSheetSize(details.Worksheets[sheetIndex].SheetName, ref rowCount, ref columnCount, ref unusedRow, ref unusedColumn);

            /*
             * Only bother to get the content if the cell being drawn is within the actual content
             * of the worksheet.
             */
            if (e.ColIndex > 0 && e.RowIndex > 0 && e.ColIndex <= columnCount && e.RowIndex <= rowCount) {

                /*
                 * Initialise the colour to use for the fore colour and background colour, as well
                 * as the font to use when the grid is to render the cell.
                 */

                global::System.Drawing.Color textColor = global::System.Drawing.Color.Blue;
                global::System.Drawing.Color backColor = global::System.Drawing.Color.Yellow;
                global::System.Drawing.Font font = null;

                /*
                 * Get the cell value, with the GetCellValue() function taking zero-based
                 * row and column indices.
                 */
                string cellValue = details.GetCellValue(
                    details.Worksheets[sheetIndex].SheetName,
                    e.RowIndex - 1,
                    e.ColIndex - 1,
                    ref font,
                    ref textColor,
                    ref backColor
                );

                e.Style.Text = string.Empty;

                try {
                    if (global::System.Convert.ToBoolean(this.OptionsGrid.Rows[0].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)) {
                        string formula = details.GetCellFormula(
                            details.Worksheets[sheetIndex].SheetName,
                            e.RowIndex - 1,
                            e.ColIndex - 1,
                            ref font,
                            ref textColor,
                            ref backColor
                        );

                        if (!string.IsNullOrEmpty(formula)) {
                            e.Style.Text = formula;
                        }
                    } else {
                        e.Style.Text = cellValue;
                    }
                } catch {
                }

                /*
                 * Apply the font format.
                 */
                if (global::System.Convert.ToBoolean(this.OptionsGrid.Rows[1].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)) {
                    e.Style.BackColor = backColor;
                    e.Style.TextColor = textColor;
                    e.Style.Font.FontStyle = font.Style;
                    e.Style.Font.Facename = font.FontFamily.Name;
                    e.Style.Font.Bold = font.Bold;
                    e.Style.Font.Italic = font.Italic;
                    e.Style.Font.Size = font.Size;
                }

                /*
                 * Highlight any cells that have been identified as being an important change in the
                 * audit records.
                 */
                if (global::System.Convert.ToBoolean(this.OptionsGrid.Rows[3].Cells[0].Value, global::System.Globalization.CultureInfo.InvariantCulture)) {

                    /*
                     * For the original worksheet, the address has to be adjusted because the diffs
                     * are calculated based on the modified worksheet.
                     */
                    global::System.Drawing.Point address = new global::System.Drawing.Point(e.ColIndex, e.RowIndex);
                    if (gridNumber == 1 && this.workbookComparison != null) {
                        try {
                            address = this.workbookComparison.GetAdjustedAddressFromOriginal(details.Worksheets[sheetIndex].SheetName, new global::System.Drawing.Point(e.ColIndex - 1, e.RowIndex - 1)) + new global::System.Drawing.Size(1, 1);
                        } catch {
                        }
                    }

                    /*
                     * Find the colour to use to highlight the cell if we're able to find one.
                     */
                    global::System.Drawing.Color highlight = address.X < 1 || address.Y < 1 ? global::System.Drawing.Color.Transparent : this.FindDifferenceColor(details.Worksheets[sheetIndex].SheetName, global::CylaRo.ExcelFormulaParser.PointToA1Ref(address));
                    if (highlight != global::System.Drawing.Color.Transparent) {
                        e.Style.BackColor = highlight;
                        e.Style.TextColor = global::System.Drawing.Color.White;
                    }
                }

                e.Style.AutoSize = true;
            }

            /*
             * Suppress the grid's standard rendering as we've taken it over with formatting in this method.
             */
            e.Handled = true;
        }

        /// <summary>
        /// Handle the event raised when the grid needs to get the value for a specific cell in the original (left) worksheet.
        /// </summary>
        /// <param name="sender">The grid that is raising this event.</param>
        /// <param name="e">Context for the value being requested.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LeftGridQueryCellInfo(object sender, global::Syncfusion.Windows.Forms.Grid.GridQueryCellInfoEventArgs e) {

            /*
             * Only style the cell once the original workbook has been loaded.
             */
            if (this.FirstWorkbook != null) {
                this.StyleCell(1, this.FirstWorkbook, this.FirstSheetIndex, e);
            }
        }

        /// <summary>
        /// Get the number of rows of the worksheet shown in the grid associated with the original worksheet.
        /// </summary>
        /// <param name="sender">The grid that is raising this event.</param>
        /// <param name="e">Context for the count being requested.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LeftGridRowCount(object sender, global::Syncfusion.Windows.Forms.Grid.GridRowColCountEventArgs e) {
            /*
             * If no workbook is loaded, return zero.
             */
            e.Count = 0;
            if (this.FirstWorkbook != null) {

                /*
                 * Ask the workbook for the dimensions of the worksheet.
                 */
                int rows = 0;
                int columns = 0;
                int unusedRow = 0;
                int unusedColumn = 0;
                this.FirstWorkbook.GetSheetSize(this.FirstWorkbook.Worksheets[this.FirstSheetIndex].SheetName, ref rows, ref columns, ref unusedRow, ref unusedColumn);

                e.Count = rows;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Get the number of columns of the worksheet shown in the grid associated with the original worksheet.
        /// </summary>
        /// <param name="sender">The grid that is raising this event.</param>
        /// <param name="e">Context for the count being requested.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LeftGridColCount(object sender, global::Syncfusion.Windows.Forms.Grid.GridRowColCountEventArgs e) {
            e.Count = 0;
            if (this.FirstWorkbook != null) {

                int rows = 0;
                int columns = 0;
                int unusedRow = 0;
                int unusedColumn = 0;
                this.FirstWorkbook.GetSheetSize(this.FirstWorkbook.Worksheets[this.FirstSheetIndex].SheetName, ref rows, ref columns, ref unusedRow, ref unusedColumn);

                e.Count = columns;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Handle the event raised when the grid needs to get the value for a specific cell in the modified (right) worksheet.
        /// </summary>
        /// <param name="sender">The grid that is raising this event.</param>
        /// <param name="e">Context for the value being requested.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RightGridQueryCellInfo(object sender, global::Syncfusion.Windows.Forms.Grid.GridQueryCellInfoEventArgs e) {
            if (this.SecondWorkbook != null) {
                this.StyleCell(2, this.SecondWorkbook, this.SecondSheetIndex, e);
            }
        }

        /// <summary>
        /// Get the number of rows of the worksheet shown in the grid associated with the modified worksheet.
        /// </summary>
        /// <param name="sender">The grid that is raising this event.</param>
        /// <param name="e">Context for the count being requested.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RightGridRowCount(object sender, global::Syncfusion.Windows.Forms.Grid.GridRowColCountEventArgs e) {

            /*
             * If no workbook is loaded, return zero.
             */
            e.Count = 0;
            if (this.SecondWorkbook != null) {
                int rows = 0;
                int columns = 0;
                int unusedRow = 0;
                int unusedColumn = 0;
                this.SecondWorkbook.GetSheetSize(this.SecondWorkbook.Worksheets[this.SecondSheetIndex].SheetName, ref rows, ref columns, ref unusedRow, ref unusedColumn);

                e.Count = rows;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Get the number of columns of the worksheet shown in the grid associated with the modified worksheet.
        /// </summary>
        /// <param name="sender">The grid that is raising this event.</param>
        /// <param name="e">Context for the count being requested.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RightGridColCount(object sender, global::Syncfusion.Windows.Forms.Grid.GridRowColCountEventArgs e) {
            e.Count = 0;
            if (this.SecondWorkbook != null) {
                int rows = 0;
                int columns = 0;
                int unusedRow = 0;
                int unusedColumn = 0;
                this.SecondWorkbook.GetSheetSize(this.SecondWorkbook.Worksheets[this.SecondSheetIndex].SheetName, ref rows, ref columns, ref unusedRow, ref unusedColumn);

                e.Count = columns;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Given a splitter control and a name of a worksheet, find the index of the tab associated with the worksheet.
        /// </summary>
        /// <param name="tabBar">The splitter control with all the tabs for the worksheets.</param>
        /// <param name="sheetName">The name of the worksheet.</param>
        /// <returns>The index of the tab.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int FindTabIndex(global::Syncfusion.Windows.Forms.TabBarSplitterControl tabBar, string sheetName) {
            int index = 0;
            foreach (global::Syncfusion.Windows.Forms.TabBarPage page in tabBar.TabBarPages) {
                if (page.Name == sheetName) {
                    break;
                }
                ++index;
            }
            return index;
        }

        /// <summary>
        /// Load the content of the old version of the spreadsheet.
        /// </summary>
        /// <param name="sender">The sender of the event (the button on the UI).</param>
        /// <param name="e">Event parameters (never used).</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnOpenLeftFile(object sender, global::System.EventArgs e) {

            /*
             * Display the file open dialog with the workbook file filter.
             */
            global::Fenladex.Common.FileUtils.FileOpenDialog dialog = new global::Fenladex.Common.FileUtils.FileOpenDialog();
            dialog.Filter = this.fileFilter;
            dialog.DialogTitle = CylaRo.Properties.Resources.ChooseFileDialog;

            /*
             * If they've chosen a new file, display it.
             */
            if (dialog.Show(this.Handle)) {
                string[] files = dialog.Files();
                this.LeftSheetLabel = string.Empty;
                this.File1Path = this.file1Name = files[0];
                if (this.LoadLeftWorkbook()) {
                    this.ConfigureGrid(
                        this.FirstGrid,
                        CylaRo.Properties.Resources.OriginalText
                    );
                    this.FirstTabBar.TabBarPages[0].Controls.Add(this.FirstGrid);
                    this.FirstTabBar.ActivePageIndex = 0;
                    this.UpdateTitle();
                }
                this.UpdateStatusBar();
            }
        }

        /// <summary>
        /// Load the content of the new version of the spreadsheet.
        /// </summary>
        /// <param name="sender">The sender of the event (the button on the UI).</param>
        /// <param name="e">Event parameters (never used).</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnOpenRightFile(object sender, global::System.EventArgs e) {

            /*
             * Display the file open dialog with the workbook file filter.
             */
            global::Fenladex.Common.FileUtils.FileOpenDialog dialog = new global::Fenladex.Common.FileUtils.FileOpenDialog();
            dialog.Filter = this.fileFilter;
            dialog.DialogTitle = CylaRo.Properties.Resources.ChooseNewFileDialog;

            /*
             * If they've chosen a new file, display it.
             */
            if (dialog.Show(this.Handle)) {
                string[] files = dialog.Files();
                this.RightSheetLabel = string.Empty;
                this.File2Path = this.file2Name = files[0];
                if (this.LoadRightWorkbook()) {
                    this.ConfigureGrid(
                        this.SecondGrid,
                        CylaRo.Properties.Resources.ModifiedText
                    );
                    this.SecondTabBar.TabBarPages[0].Controls.Add(this.SecondGrid);
                    this.SecondTabBar.ActivePageIndex = 0;
                    this.UpdateTitle();
                }
                this.UpdateStatusBar();
            }
        }

        /// <summary>
        /// Update the title bar to show the latest names of the new and old worksheet.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateTitle() {
            string leftName;
            if (!string.IsNullOrEmpty(this.file1Name)) {
                leftName = global::System.IO.Path.GetFileName(this.file1Name);
            } else {
                leftName = CylaRo.Properties.Resources.NotSpecified;
            }

            string rightName;
            if (!string.IsNullOrEmpty(this.file2Name)) {
                rightName = global::System.IO.Path.GetFileName(this.file2Name);
            } else {
                rightName = CylaRo.Properties.Resources.NotSpecified;
            }

            if (!string.IsNullOrEmpty(this.LeftSheetLabel)) {
                leftName = this.LeftSheetLabel;
            }

            if (!string.IsNullOrEmpty(this.RightSheetLabel)) {
                rightName = this.RightSheetLabel;
            }

            this.Text = CylaRo.Properties.Resources.Title + " - " + leftName + " -> " + rightName + " ";
        }

        /// <summary>
        /// Display the specified message in the status bar.
        /// </summary>
        /// <param name="message">The raw text to display in the status bar.</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowStatus(string message) {
            this.statusLabel.Text = message;

            if (!this.statusForm.Visible) {
                this.statusForm.Show(this);
            }
            this.statusForm.SetStatus(message);
        }

        /// <summary>
        /// Make the status bar say that no more work is progressing.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateStatusBar() {
            string leftName;
            if (!string.IsNullOrEmpty(this.file1Name)) {
                leftName = global::System.IO.Path.GetFileName(this.file1Name);
            } else {
                leftName = CylaRo.Properties.Resources.NotSpecified;
            }

            string rightName;
            if (!string.IsNullOrEmpty(this.file2Name)) {
                rightName = global::System.IO.Path.GetFileName(this.file2Name);
            } else {
                rightName = CylaRo.Properties.Resources.NotSpecified;
            }

            if (!string.IsNullOrEmpty(this.LeftSheetLabel)) {
                leftName = this.LeftSheetLabel;
            }

            if (!string.IsNullOrEmpty(this.RightSheetLabel)) {
                rightName = this.RightSheetLabel;
            }

            this.statusLabel.Text = CylaRo.Properties.Resources.AboutToCompareStart + leftName + CylaRo.Properties.Resources.AboutToCompareMiddle + rightName + CylaRo.Properties.Resources.AboutToCompareEnd + this.auditRecords.Count.ToString(global::System.Globalization.CultureInfo.CurrentCulture);

            this.statusForm.Hide();
        }
#pragma warning restore 1587
    }
}
