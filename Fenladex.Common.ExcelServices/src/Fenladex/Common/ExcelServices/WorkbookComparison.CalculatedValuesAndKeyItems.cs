namespace Fenladex.Common.ExcelServices
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using Fenladex.Common.AuditItems;

	/// <summary>
	/// Compares two XSLX workbooks.
	/// </summary>
	public partial class WorkbookComparison
	{
		/// <summary>
		/// Compares the cell values of the modified worksheet with the original worksheet, including the contents of deleted rows and columns.
		/// </summary>
		/// <param name="e">Compared workbook changes.</param>
		/// <param name="inputWorksheet">Original worksheet.</param>
		/// <param name="outputWorksheet">Modified worksheet.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void CompareWorksheetCells(ChangeRecordInfo e, Worksheet inputWorksheet, Worksheet outputWorksheet)
		{
			// Gets the number of rows and columns on the modified worksheet.
			int moddedRows = 0;
			int moddedCols = 0;
			int mr = 0;
			int mc = 0;
			this.ModifiedWorkbookObject.GetSheetSize(outputWorksheet.SheetName, ref moddedRows, ref moddedCols, ref mr, ref mc);

			// Gets the number of rows on the original worksheet.
			int origRows = 0;
			int origCols = 0;
			this.OriginalWorkbookObject.GetSheetSize(inputWorksheet.SheetName, ref origRows, ref origCols, ref mr, ref mc);

			// Converts the user entered cells in the current worksheet into a list of regions.
			RectangleF[] flattenedLocks = GetAuditRegionScans(AuditItemType.GeneralValue, outputWorksheet, moddedRows, moddedCols);

			// Gets the pivot table regions in the modified worksheet.
			Dictionary<string, Rectangle> lockedRegions = BuildPivotRegions(outputWorksheet);

			// Processes the values in each region.
			foreach (RectangleF cellRange in flattenedLocks)
			{
				// Processes remaining values in deleted rows.
				if (this.ProcessContentsOfDeletedRowsAndColumns)
				{
					Dictionary<Point, int> processedIndexes = new Dictionary<Point, int>();

					// Processes remaining values in deleted columns.
					for (int col = (int)cellRange.Left - 1; col < ((int)cellRange.Right - 1); col++)
					{
						if (this.deletedColumnIndexes.ContainsKey(outputWorksheet.SheetName) && this.deletedColumnIndexes[outputWorksheet.SheetName].Contains(col))
						{
							for (int row = 0; row < origRows; row++)
							{
								CellDataType dataType = CellDataType.None;

								//// Only cells with non-zero length formulas and raw contents are considered.
								string deletedFormula = this.OriginalWorkbookObject.GetCellFormula(inputWorksheet.SheetName, row, col);
								string deletedElement = this.OriginalWorkbookObject.GetRawCellValue(inputWorksheet.SheetName, row, col);
								Point key = new Point(col, row);
								if (deletedFormula.Length > 0 && deletedElement.Length > 0 && !processedIndexes.ContainsKey(key))
								{
									string oldValue = this.OriginalWorkbookObject.GetCellValue(inputWorksheet.SheetName, row, col, ref dataType);
									e.GetRecordList().Add(new ChangeCalculatedCellValueChanged(outputWorksheet.SheetName, OpenXmlDetails.PointToA1Ref(key) + ResourceStrings.StringTable.GetString(51526), deletedElement, string.Empty, dataType.ToString(), ResourceStrings.StringTable.GetString(51560), oldValue, string.Empty, this.ModifiedWorkbookObject.Date1904));
									processedIndexes.Add(key, 1);
								}
							}
						}
					}

					// Processes remaining values in deleted rows.
					for (int row = (int)cellRange.Top - 1; row < (int)cellRange.Bottom - 1; row++)
					{
						if (this.deletedRowIndexes.ContainsKey(outputWorksheet.SheetName) && this.deletedRowIndexes[outputWorksheet.SheetName].Contains(row))
						{
							for (int col = 0; col < origCols; col++)
							{
								//// Only cells with non-zero length formulas and raw contents are considered.
								CellDataType dataType = CellDataType.None;
								string deletedFormula = this.OriginalWorkbookObject.GetCellFormula(inputWorksheet.SheetName, row, col);
								string deletedElement = this.OriginalWorkbookObject.GetRawCellValue(inputWorksheet.SheetName, row, col);
								Point key = new Point(col, row);
								if (deletedFormula.Length > 0 && deletedElement.Length > 0 && !processedIndexes.ContainsKey(key))
								{
									string oldValue = this.OriginalWorkbookObject.GetCellValue(inputWorksheet.SheetName, row, col, ref dataType);
									e.GetRecordList().Add(new ChangeCalculatedCellValueChanged(outputWorksheet.SheetName, OpenXmlDetails.PointToA1Ref(key) + ResourceStrings.StringTable.GetString(51572), deletedElement, string.Empty, dataType.ToString(), ResourceStrings.StringTable.GetString(51606), oldValue, string.Empty, this.ModifiedWorkbookObject.Date1904));
									processedIndexes.Add(key, 1);
								}
							}
						}
					}
				}

				for (int col = (int)cellRange.Left - 1; col < ((int)cellRange.Right - 1); col++)
				{
					for (int row = (int)cellRange.Top - 1; row < (int)cellRange.Bottom - 1; row++)
					{
						int origRow = row < this.rowMappings[outputWorksheet.GetSheetId()].Length ? this.rowMappings[outputWorksheet.GetSheetId()][row] : -1;
						int origCol = col < this.columnMappings[outputWorksheet.GetSheetId()].Length ? this.columnMappings[outputWorksheet.GetSheetId()][col] : -1;
						CellDataType dataType = CellDataType.None;
						string modFormula = string.Empty;
						string modValue = string.Empty;
						if (row < moddedRows && col < moddedCols)
						{
							modFormula = this.ModifiedWorkbookObject.GetCellFormula(outputWorksheet.SheetName, row, col);
						}

						// Gets the parent pivot table name.
						string pivotName = string.Empty;
						foreach (KeyValuePair<string, Rectangle> kvp in lockedRegions)
						{
							if (kvp.Value.Contains(col + 1, row + 1))
							{
								pivotName = kvp.Key;
								break;
							}
						}

						// Does the computation for cells that contain non-empty strings.
						if (modFormula.Length > 0 || pivotName.Length > 0)
						{
							// Inserted/Deleted elements are computed if asked.
							// Do not state changes in empty output.
							if ((this.ProcessContentsOfInsertedRowsAndColumns || (origRow >= 0 && origCol >= 0)))
							{
								modValue = this.ModifiedWorkbookObject.GetRawCellValue(outputWorksheet.SheetName, row, col);

								// Gets the original value if within range.
								string origValue = string.Empty;
								if (origRow >= 0 && origCol >= 0 && origRow < origRows && origCol < origCols)
								{
									origValue = this.OriginalWorkbookObject.GetRawCellValue(inputWorksheet.SheetName, origRow, origCol);
								}

								// Do not state changes in empty output.
								if (modValue.Length > 0 || origValue.Length > 0)
								{
									// Records the change if the values are different.
									if (modValue.Length != origValue.Length || string.Compare(modValue, origValue, StringComparison.Ordinal) != 0)
									{
										string thisValue = this.ModifiedWorkbookObject.GetCellValue(outputWorksheet.SheetName, row, col, ref dataType);
										CellDataType thatDataType = CellDataType.None;
										string thatValue = string.Empty;
										if (origRow >= 0 && origCol >= 0 && origRow < origRows && origCol < origCols)
										{
											thatValue = this.OriginalWorkbookObject.GetCellValue(inputWorksheet.SheetName, origRow, origCol, ref thatDataType);
										}

										// Records the change item.
										Point location = new Point(col, row);
										if (pivotName.Length > 0)
										{
											e.GetRecordList().Add(new ChangePivotCellValueChanged(outputWorksheet.SheetName, OpenXmlDetails.PointToA1Ref(location), pivotName, origValue, modValue, thatDataType.ToString(), dataType.ToString(), thatValue, thisValue, this.ModifiedWorkbookObject.Date1904));
										}
										else
										{
											e.GetRecordList().Add(new ChangeCalculatedCellValueChanged(outputWorksheet.SheetName, OpenXmlDetails.PointToA1Ref(location), origValue, modValue, thatDataType.ToString(), dataType.ToString(), thatValue, thisValue, this.ModifiedWorkbookObject.Date1904));
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Process the key items and generates the Value Resources collection.
		/// </summary>
		/// <param name="e">Compared workbook changes.</param>
		/// <param name="inputWorksheet">Original worksheet.</param>
		/// <param name="outputWorksheet">Modified worksheet.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EvaluateKeyItems(ChangeRecordInfo e, Worksheet inputWorksheet, Worksheet outputWorksheet)
		{
			string currSheetName;
			string currLocation;
			string trimmedLoc;
			string[] split;
			Rectangle currRange;
			string otherSheetName;
			Rectangle otherRange;
			foreach (KeyItem item in this.KeyItems)
			{
				currSheetName = string.Empty;
				currLocation = string.Empty;
				trimmedLoc = item.Location.Trim();
				split = trimmedLoc.Split('!');
				if (split.Length == 2)
				{
					currSheetName = split[0].Trim('\'');
				}

				currLocation = split[split.Length - 1];

				// Tries to parse the location as a cell range.
				currRange = FormulaParsing.CellReferenceParser.ParseRange(currLocation);
				if (currRange == Rectangle.Empty)
				{
					// Tries to find a defined name with the location.
					currRange = FindDefinedRange(ModifiedWorkbookObject, trimmedLoc, ref currSheetName);

					// The range may not be specified on the current sheet name.
					if (currRange == Rectangle.Empty)
					{
						currSheetName = string.Empty;
					}
					else
					{
						otherSheetName = string.Empty;

						// Trims the range to the other sheet, so that a comparison can be done.
						otherRange = FindDefinedRange(this.OriginalWorkbookObject, trimmedLoc, ref otherSheetName);
						int width = Math.Min(otherRange.Width, currRange.Width);
						int height = Math.Min(otherRange.Height, currRange.Height);
						currRange = new Rectangle(currRange.X, currRange.Y, width, height);
					}
				}

				// Checks if the sheetname is valid.
				if (currSheetName.Equals(outputWorksheet.SheetName, StringComparison.OrdinalIgnoreCase))
				{
					// Updates the value resources with the closure conditions.
					switch (item.Condition)
					{
					case KeyItemCondition.Always:
						this.CheckKeyItemAlwaysValue(e, inputWorksheet, outputWorksheet, currRange, item.AuxData);
						break;
					case KeyItemCondition.NoChange:
						this.CheckKeyItemNoChangeValue(e, inputWorksheet, outputWorksheet, currRange, item.AuxData);
						break;
					case KeyItemCondition.Threshold:
						this.CheckKeyItemThresholdValue(e, inputWorksheet, outputWorksheet, currRange, item.Threshold, item.AuxData);
						break;
					}
				}
			}
		}

		/// <summary>
		/// A key item always has a value that needs to be logged.
		/// </summary>
		/// <param name="e">Change records.</param>
		/// <param name="inputWorksheet">Original worksheet.</param>
		/// <param name="outputWorksheet">Modified worksheet.</param>
		/// <param name="currRange">Computed range.</param>
		/// <param name="aux">Auxiliary alert condition data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckKeyItemAlwaysValue(ChangeRecordInfo e, Worksheet inputWorksheet, Worksheet outputWorksheet, Rectangle currRange, string aux)
		{
			// Gets the number of rows and columns on the modified worksheet.
			int moddedRows = 0;
			int moddedCols = 0;
			int mr = 0;
			int mc = 0;
			this.ModifiedWorkbookObject.GetSheetSize(outputWorksheet.SheetName, ref moddedRows, ref moddedCols, ref mr, ref mc);

			// Gets the number of rows and columns on the original worksheet.
			int origRows = 0;
			int origCols = 0;
			this.OriginalWorkbookObject.GetSheetSize(inputWorksheet.SheetName, ref origRows, ref origCols, ref mr, ref mc);
			for (int col = currRange.Left - 1; col < (currRange.Right - 1); col++)
			{
				for (int row = currRange.Top - 1; row < (currRange.Bottom - 1); row++)
				{
					int origRow = row;
					if (this.rowMappings.ContainsKey(outputWorksheet.GetSheetId()))
					{
						origRow = row < this.rowMappings[outputWorksheet.GetSheetId()].Length ? this.rowMappings[outputWorksheet.GetSheetId()][row] : -1;
					}

					int origCol = col;
					if (this.columnMappings.ContainsKey(outputWorksheet.GetSheetId()))
					{
						origCol = col < this.columnMappings[outputWorksheet.GetSheetId()].Length ? this.columnMappings[outputWorksheet.GetSheetId()][col] : -1;
					}

					// Declares information for the output worksheet cells.
					CellDataType modDataType = CellDataType.None;
					string modElement = this.ModifiedWorkbookObject.GetRawCellValue(outputWorksheet.SheetName, row, col);
					string modValue = this.ModifiedWorkbookObject.GetCellValue(outputWorksheet.SheetName, row, col, ref modDataType);

					// Declares information for the input worksheet cells.
					string origValue = string.Empty;
					string origElement = string.Empty;
					CellDataType origDataType = CellDataType.None;
					if (origRow >= 0 && origCol >= 0 && origRow < origRows && origCol < origCols)
					{
						origElement = this.OriginalWorkbookObject.GetRawCellValue(inputWorksheet.SheetName, origRow, origCol);
						origValue = this.OriginalWorkbookObject.GetCellValue(inputWorksheet.SheetName, origRow, origCol, ref origDataType);
					}

					// Stores the information.
					Point location = new Point(col, row);
					e.GetRecordList().Add(new KeyItemAlwaysValue(outputWorksheet.SheetName, OpenXmlDetails.PointToA1Ref(location), origElement, modElement, origDataType.ToString(), modDataType.ToString(), origValue, modValue, this.ModifiedWorkbookObject.Date1904, aux));
				}
			}
		}

		/// <summary>
		/// No change is expected for Key Item.
		/// </summary>
		/// <param name="e">Change records.</param>
		/// <param name="inputWorksheet">Original worksheet.</param>
		/// <param name="outputWorksheet">Modified worksheet.</param>
		/// <param name="currRange">Computed range.</param>
		/// <param name="aux">Auxiliary alert condition data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckKeyItemNoChangeValue(ChangeRecordInfo e, Worksheet inputWorksheet, Worksheet outputWorksheet, Rectangle currRange, string aux)
		{
			// Gets the number of rows and columns on the modified worksheet.
			int moddedRows = 0;
			int moddedCols = 0;
			int mr = 0;
			int mc = 0;
			this.ModifiedWorkbookObject.GetSheetSize(outputWorksheet.SheetName, ref moddedRows, ref moddedCols, ref mr, ref mc);

			// Gets the number of rows and columns on the original worksheet.
			int origRows = 0;
			int origCols = 0;
			this.OriginalWorkbookObject.GetSheetSize(inputWorksheet.SheetName, ref origRows, ref origCols, ref mr, ref mc);
			for (int col = currRange.Left - 1; col < (currRange.Right - 1); col++)
			{
				for (int row = currRange.Top - 1; row < (currRange.Bottom - 1); row++)
				{
					int origRow = row;
					if (this.rowMappings.ContainsKey(outputWorksheet.GetSheetId()))
					{
						origRow = row < this.rowMappings[outputWorksheet.GetSheetId()].Length ? this.rowMappings[outputWorksheet.GetSheetId()][row] : -1;
					}

					int origCol = col;
					if (this.columnMappings.ContainsKey(outputWorksheet.GetSheetId()))
					{
						origCol = col < this.columnMappings[outputWorksheet.GetSheetId()].Length ? this.columnMappings[outputWorksheet.GetSheetId()][col] : -1;
					}

					CellDataType modDataType = CellDataType.None;
					string modElement = this.ModifiedWorkbookObject.GetRawCellValue(outputWorksheet.SheetName, row, col);
					string modValue = this.ModifiedWorkbookObject.GetCellValue(outputWorksheet.SheetName, row, col, ref modDataType);
					string origValue = string.Empty;
					if (origRow >= 0 && origCol >= 0 && origRow < origRows && origCol < origCols)
					{
						origValue = this.OriginalWorkbookObject.GetRawCellValue(inputWorksheet.SheetName, origRow, origCol);
					}

					if (modElement.Equals(origValue, StringComparison.OrdinalIgnoreCase))
					{
						Point location = new Point(col, row);
						e.GetRecordList().Add(new KeyItemNoChangeValue(outputWorksheet.SheetName, OpenXmlDetails.PointToA1Ref(location), modElement, modDataType.ToString(), modValue, this.ModifiedWorkbookObject.Date1904, aux));
					}
				}
			}
		}

		/// <summary>
		/// Key Item threshold has been violated.
		/// </summary>
		/// <param name="e">Change records.</param>
		/// <param name="inputWorksheet">Original worksheet.</param>
		/// <param name="outputWorksheet">Modified worksheet.</param>
		/// <param name="currRange">Spreadsheet location to check.</param>
		/// <param name="threshold">Key Item threshold.</param>
		/// <param name="aux">Auxiliary alert condition data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckKeyItemThresholdValue(ChangeRecordInfo e, Worksheet inputWorksheet, Worksheet outputWorksheet, Rectangle currRange, string threshold, string aux)
		{
			// Gets the number of rows and columns on the modified worksheet.
			int moddedRows = 0;
			int moddedCols = 0;
			int mr = 0;
			int mc = 0;
			this.ModifiedWorkbookObject.GetSheetSize(outputWorksheet.SheetName, ref moddedRows, ref moddedCols, ref mr, ref mc);

			// Gets the number of rows and columns on the original worksheet.
			int origRows = 0;
			int origCols = 0;
			this.OriginalWorkbookObject.GetSheetSize(inputWorksheet.SheetName, ref origRows, ref origCols, ref mr, ref mc);
			for (int col = currRange.Left - 1; col < (currRange.Right - 1); col++)
			{
				for (int row = currRange.Top - 1; row < (currRange.Bottom - 1); row++)
				{
					int origRow = row;
					if (this.rowMappings.ContainsKey(outputWorksheet.GetSheetId()))
					{
						origRow = row < this.rowMappings[outputWorksheet.GetSheetId()].Length ? this.rowMappings[outputWorksheet.GetSheetId()][row] : -1;
					}

					int origCol = col;
					if (this.columnMappings.ContainsKey(outputWorksheet.GetSheetId()))
					{
						origCol = col < this.columnMappings[outputWorksheet.GetSheetId()].Length ? this.columnMappings[outputWorksheet.GetSheetId()][col] : -1;
					}

					// Declares information for the output worksheet cells.
					CellDataType modDataType = CellDataType.None;
					string modElement = this.ModifiedWorkbookObject.GetRawCellValue(outputWorksheet.SheetName, row, col);
					string modValue = this.ModifiedWorkbookObject.GetCellValue(outputWorksheet.SheetName, row, col, ref modDataType);

					// Declares information for the input worksheet cells.
					string origValue = string.Empty;
					string origElement = string.Empty;
					CellDataType origDataType = CellDataType.None;
					if (origRow >= 0 && origCol >= 0 && origRow < origRows && origCol < origCols)
					{
						origElement = this.OriginalWorkbookObject.GetRawCellValue(inputWorksheet.SheetName, origRow, origCol);
						origValue = this.OriginalWorkbookObject.GetCellValue(inputWorksheet.SheetName, origRow, origCol, ref origDataType);
					}

					// Checks input and output values.
					if ((modDataType == CellDataType.DateTime || modDataType == CellDataType.Number) && modDataType == origDataType)
					{
						// Checks thresholds.
						bool violated = false;
						if (threshold.Contains(ResourceStrings.StringTable.GetString(51618)))
						{
							double dvThreshold = ByteStreamUtilities.ByteStreamHelpers.ToDouble(threshold.Replace(ResourceStrings.StringTable.GetString(51624), string.Empty));
							double differenceValue = Math.Abs(ByteStreamUtilities.ByteStreamHelpers.ToDouble(modElement) - ByteStreamUtilities.ByteStreamHelpers.ToDouble(origElement));
							double percentDiff = (differenceValue / Math.Abs(ByteStreamUtilities.ByteStreamHelpers.ToDouble(origElement))) * 100;
							if (percentDiff > dvThreshold) violated = true;
						}
						else
						{
							double dvThreshold = ByteStreamUtilities.ByteStreamHelpers.ToDouble(threshold);
							if ((ByteStreamUtilities.ByteStreamHelpers.ToDouble(modElement) > (ByteStreamUtilities.ByteStreamHelpers.ToDouble(origElement) + dvThreshold)) || (ByteStreamUtilities.ByteStreamHelpers.ToDouble(modElement) < (ByteStreamUtilities.ByteStreamHelpers.ToDouble(origElement) - dvThreshold)))
							{
								violated = true;
							}
						}

						// Logs a threshold violation.
						if (violated)
						{
							Point location = new Point(col, row);
							e.GetRecordList().Add(new KeyItemThresholdValue(threshold, outputWorksheet.SheetName, OpenXmlDetails.PointToA1Ref(location), origElement, modElement, origDataType.ToString(), modDataType.ToString(), origValue, modValue, this.ModifiedWorkbookObject.Date1904, aux));
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the rectangle list of the audit item regions within the mapped area of a worksheet.
		/// </summary>
		/// <param name="type">Audit item type of the regions.</param>
		/// <param name="worksheet">Worksheet to get the regions for.</param>
		/// <param name="height">Worksheet height.</param>
		/// <param name="width">Worksheet width.</param>
		/// <returns>The cells corresponding to the audit item type.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private RectangleF[] GetAuditRegionScans(AuditItemType type, Worksheet worksheet, int height, int width)
		{
			// Gets the worksheet name.
			string sheetName = worksheet.SheetName;

			// The maximum deleted column.
			int maxDCol = 0;
			if (this.deletedColumnIndexes.ContainsKey(sheetName) && this.deletedColumnIndexes[sheetName].Count > 0)
			{
				maxDCol = this.deletedColumnIndexes[sheetName].Max();
			}

			// The maximum deleted row.
			int maxDRow = 0;
			if (this.deletedRowIndexes.ContainsKey(sheetName) && this.deletedRowIndexes[sheetName].Count > 0)
			{
				maxDRow = this.deletedRowIndexes[sheetName].Max();
			}

			// The maximum mapped column.
			int maxMCol = maxDCol;
			if (!this.columnMappings.ContainsKey(worksheet.GetSheetId()))
			{
				maxMCol = -1;
			}
			else if (this.columnMappings[worksheet.GetSheetId()].Length - 1 > maxMCol)
			{
				maxMCol = this.columnMappings[worksheet.GetSheetId()].Length - 1;
			}

			// The maximum mapped row.
			int maxMRow = maxDRow;
			if (!this.rowMappings.ContainsKey(worksheet.GetSheetId()))
			{
				maxMRow = -1;
			}
			else if (this.rowMappings[worksheet.GetSheetId()].Length - 1 > maxMRow)
			{
				maxMRow = this.rowMappings[worksheet.GetSheetId()].Length - 1;
			}

			// Takes the minimum of the height and maximum mapped row.
			maxMRow = Math.Min(maxMRow, height - 1);

			// Takes the minimum of the width and maximum mapped column.
			maxMCol = Math.Min(maxMCol, width - 1);

			Region modifiedRegion = regionsByAuditType[type][sheetName].Clone();

			modifiedRegion.Intersect(new Rectangle(1, 1, maxMCol + 1, maxMRow + 1));

			Matrix matrix = new Matrix();
			RectangleF[] regions = modifiedRegion.GetRegionScans(matrix);
			matrix.Dispose();
			modifiedRegion.Dispose();
			return regions;
		}

		/// <summary>
		/// Post-process pivot table and external link changes.
		/// </summary>
		/// <param name="e">Compared workbook changes.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CollectExternalLinkChanges(ChangeRecordInfo e)
		{
			// Prunes duplicates.
			Dictionary<string, string> originalPivotDefinitions = new Dictionary<string, string>();
			Dictionary<string, string> formulaLinks = new Dictionary<string, string>();
			Dictionary<string, string> linked = new Dictionary<string, string>();

			for (int i = 0; i < e.GetRecordList().Count; i++)
			{
				if (e.GetRecordList()[i] is ChangeCellFormulaChanged)
				{
					// Stores the external link reference if necessary.
					PruneCellFormula(linked, originalPivotDefinitions, formulaLinks, e, ref i);
				}
				else if (e.GetRecordList()[i] is ChangeNamedItemChanged)
				{
					// Stores the external link reference if necessary.
					PruneNamedItem(linked, originalPivotDefinitions, e, ref i);
				}
			}

			foreach (KeyValuePair<string, string> kvp in formulaLinks)
			{
				e.GetRecordList().Add(new ChangeExternalLinkChanged(kvp.Key, kvp.Value));
			}
		}
	}
}
