/*
 * Compares the original and modified workbook objects held by WorkbookComparison and appends a
 * change record to info.GetRecordList() for each difference in entered cell values, calculated and
 * pivot cell values, defined names, code module declarations and procedures, data connections and
 * evaluated rule formulas. The cell methods walk the RegionChange entries grouped in
 * ChangesByType. The other comparisons first check HasRegionContent for their audit type, then
 * match items across the two workbooks by name, reporting deletions, additions and changes in that
 * order. Both cell methods consult a per-sheet map of pivot rectangles from BuildPivotRegions, so
 * pivot cells are reported only by CompareFormulaCells. ComputeChangedSheets initializes the
 * region sets, applies each audit exception and then flags which modified sheets carry audited or
 * style regions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Fenladex.Common.AuditItems;
using System.Diagnostics.CodeAnalysis;
using Excel = Microsoft.Office.Interop.Excel;

namespace Fenladex.Common.ExcelServices
{
    public partial class WorkbookComparison
    {
        /// <summary>
        /// Methods for processing cell information.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareCellValues(ChangeRecordInfo info)
        {
            // Compares cells that have no formula in the modified sheet, that is, entered
            // constants, for every GeneralConstants region change whose sheet is not excluded.
            // Each change pairs an original range with a modified range, and cells are matched by
            // their offset from each range's top-left corner. A change is reported only when at
            // least one raw value is non-empty, the two raw strings differ ordinally, and the cell
            // lies outside every pivot area.
            if (this.ChangesByType.ContainsKey(AuditItemType.GeneralConstants))
            {
                // Each RegionChange holds the sheet names and ranges on both sides, plus a
                // location text used when the overlap is a single cell.
                foreach (ChangeDetails.RegionChange item in this.ChangesByType[AuditItemType.GeneralConstants])
                {
                    // The exclusion list holds modified sheet ids, so the original sheet is mapped
                    // to its modified counterpart before the lookup.
                    if (!this.excludedSheetIds.Contains(this.GetMatchingModifiedSheet(item.OriginalSheet).GetSheetId()))
                    {
                        int modifiedRows = 0;
                        int modifiedColumns = 0;
                        int originalRows = 0;
                        int originalColumns = 0;
                        // The last two GetSheetSize outputs are not read here, so one pair of
                        // variables serves both calls.
                        int unusedFirst = 0;
                        int unusedSecond = 0;
                        ModifiedWorkbookObject.GetSheetSize(item.ModifiedSheet, ref modifiedRows, ref modifiedColumns, ref unusedFirst, ref unusedSecond);
                        OriginalWorkbookObject.GetSheetSize(item.OriginalSheet, ref originalRows, ref originalColumns, ref unusedFirst, ref unusedSecond);
                        // Built once per region change rather than per cell, because it walks
                        // every pivot table in both workbooks.
                        var pivotRegionMap = GetRegionProximityToPivotTableMap(item.ModifiedSheet);

                        // Only the overlap of the two ranges is compared: with an original range 5
                        // wide and a modified range 3 wide, columns 0 to 2 of each are paired, and
                        // this loop does not report the two extra original columns.
                        var cWidth = Math.Min(item.OriginalRange.Width, item.ModifiedRange.Width);
                        var cHeight = Math.Min(item.OriginalRange.Height, item.ModifiedRange.Height);
                        for (var width = 0; width < cWidth; width++)
                        {
                            for (var height = 0; height < cHeight; height++)
                            {
                                // width and height are zero-based offsets, and the same offset is
                                // applied to both ranges, so cells that moved together with the
                                // region stay paired.
                                var newRow = height + item.ModifiedRange.Top;
                                var newColumn = width + item.ModifiedRange.Left;
                                var oldRow = height + item.OriginalRange.Top;
                                var oldColumn = width + item.OriginalRange.Left;

                                // Cells at or past either sheet's reported row or column count are
                                // skipped.
                                if ((oldColumn < originalColumns) && (oldRow < originalRows) && (newColumn < modifiedColumns) && (newRow < modifiedRows))
                                {
                                    string formula = ModifiedWorkbookObject.GetCellFormula(item.ModifiedSheet, newRow, newColumn);
                                    // A non-empty formula marks a calculated cell, which
                                    // CompareFormulaCells handles instead.
                                    if (formula.Length == 0)
                                    {
                                        CellDataType newDataType = CellDataType.None;
                                        CellDataType oldDataType = CellDataType.None;
                                        string newValue = ModifiedWorkbookObject.GetRawCellValue(item.ModifiedSheet, newRow, newColumn);
                                        string oldValue = OriginalWorkbookObject.GetRawCellValue(item.OriginalSheet, oldRow, oldColumn);
                                        if ((newValue.Length > 0) || (oldValue.Length > 0))
                                        {
                                            // The length test rejects most differing pairs before
                                            // the ordinal comparison runs; identical strings pass
                                            // neither test and are not reported.
                                            if ((newValue.Length != oldValue.Length) || (string.Compare(newValue, oldValue, StringComparison.Ordinal) != 0))
                                            {
                                                var pivotNameAtLocation = "";
                                                foreach (KeyValuePair<string, Rectangle> test in pivotRegionMap)
                                                {
                                                    // Each pivot rectangle is tested with the cell
                                                    // position shifted by one in both directions, while
                                                    // the offsets used for reading the cells are not
                                                    // shifted.
                                                    if (test.Value.Contains(width + item.ModifiedRange.Left + 1, height + item.ModifiedRange.Top + 1))
                                                    {
                                                        pivotNameAtLocation = test.Key;
                                                        break;
                                                    }
                                                }

                                                // Cells inside a pivot area are left to
                                                // CompareFormulaCells, which reports them as pivot
                                                // changes even when they carry no formula.
                                                if (pivotNameAtLocation.Length == 0)
                                                {
                                                    // Display text and data type are fetched only for
                                                    // cells that will be reported: the raw values drive
                                                    // the comparison, and the display values are only
                                                    // carried into the record.
                                                    string newDisplay = ModifiedWorkbookObject.GetCellValue(item.ModifiedSheet, newRow, newColumn, ref newDataType);
                                                    string oldDisplay = OriginalWorkbookObject.GetCellValue(item.OriginalSheet, oldRow, oldColumn, ref oldDataType);

                                                    string loc = "";
                                                    // A single-cell overlap reuses the change's own
                                                    // location text. Otherwise a reference is built from
                                                    // a point with X as the column and Y as the row; for
                                                    // example, Left 2, Top 4, width offset 1 and height
                                                    // offset 0 give Point(3, 4).
                                                    if ((cWidth == 1) && (cHeight == 1))
                                                    {
                                                        loc = item.Location;
                                                    }
                                                    else
                                                    {
                                                        loc = OpenXmlDetails.PointToA1Ref(new Point(width + item.ModifiedRange.Left, height + item.ModifiedRange.Top));
                                                    }
                                                    // Each record carries both raw and display values,
                                                    // both data types and the modified workbook's
                                                    // Date1904 flag.
                                                    info.GetRecordList().Add(new ChangeEnteredCellValueChanged(item.ModifiedSheet, loc, oldValue, newValue, oldDataType.ToString(), newDataType.ToString(), oldDisplay, newDisplay, ModifiedWorkbookObject.Date1904));
                                                }
                                            }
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
        /// Follows the same pairing and bounds rules as CompareCellValues, but for GeneralValue
        /// region changes. It keeps cells that have a formula in the modified sheet or lie inside a
        /// pivot area, and skips every other cell with early continues. A differing cell inside a
        /// pivot area becomes a pivot change naming that table, whether or not it has a formula;
        /// any other differing cell becomes a calculated-value change.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareFormulaCells(ChangeRecordInfo info)
        {
            if (this.ChangesByType.ContainsKey(AuditItemType.GeneralValue))
            {
                foreach (ChangeDetails.RegionChange item in this.ChangesByType[AuditItemType.GeneralValue])
                {
                    if (!this.excludedSheetIds.Contains(this.GetMatchingModifiedSheet(item.OriginalSheet).GetSheetId()))
                    {
                        int modifiedRows = 0;
                        int modifiedColumns = 0;
                        int originalRows = 0;
                        int originalColumns = 0;
                        int unusedFirst = 0;
                        int unusedSecond = 0;
                        ModifiedWorkbookObject.GetSheetSize(item.ModifiedSheet, ref modifiedRows, ref modifiedColumns, ref unusedFirst, ref unusedSecond);
                        OriginalWorkbookObject.GetSheetSize(item.OriginalSheet, ref originalRows, ref originalColumns, ref unusedFirst, ref unusedSecond);
                        var pivotRegionMap = GetRegionProximityToPivotTableMap(item.ModifiedSheet);

                        var cWidth = Math.Min(item.OriginalRange.Width, item.ModifiedRange.Width);
                        var cHeight = Math.Min(item.OriginalRange.Height, item.ModifiedRange.Height);
                        for (var width = 0; width < cWidth; width++)
                        {
                            for (var height = 0; height < cHeight; height++)
                            {
                                var newRow = height + item.ModifiedRange.Top;
                                var newColumn = width + item.ModifiedRange.Left;
                                var oldRow = height + item.OriginalRange.Top;
                                var oldColumn = width + item.OriginalRange.Left;

                                if ((oldColumn < originalColumns) && (oldRow < originalRows) && (newColumn < modifiedColumns) && (newRow < modifiedRows))
                                {
                                    var formula = ModifiedWorkbookObject.GetCellFormula(item.ModifiedSheet, newRow, newColumn);
                                    var pivotName = "";
                                    // The first rectangle that contains the shifted position wins,
                                    // so overlapping pivot areas resolve in the map's enumeration
                                    // order.
                                    foreach (var test in pivotRegionMap)
                                    {
                                        if (!test.Value.Contains(width + item.ModifiedRange.Left + 1, height + item.ModifiedRange.Top + 1))
                                        {
                                            continue;
                                        }
                                        pivotName = test.Key;
                                        break;
                                    }

                                    // A cell with neither a formula nor a pivot area is a plain
                                    // constant, already covered by CompareCellValues.
                                    if ((formula.Length <= 0) && (pivotName.Length <= 0))
                                    {
                                        continue;
                                    }
                                    CellDataType newDataType = CellDataType.None;
                                    CellDataType oldDataType = CellDataType.None;
                                    var newValue = ModifiedWorkbookObject.GetRawCellValue(item.ModifiedSheet, newRow, newColumn);
                                    var oldValue = OriginalWorkbookObject.GetRawCellValue(item.OriginalSheet, oldRow, oldColumn);
                                    // If both raw values are empty, or both are identical, nothing
                                    // changed for this cell.
                                    if ((newValue.Length <= 0) && (oldValue.Length <= 0))
                                    {
                                        continue;
                                    }
                                    if ((newValue.Length == oldValue.Length) && (string.Compare(newValue, oldValue, StringComparison.Ordinal) == 0))
                                    {
                                        continue;
                                    }
                                    var newDisplay = ModifiedWorkbookObject.GetCellValue(item.ModifiedSheet, newRow, newColumn, ref newDataType);
                                    var oldDisplay = OriginalWorkbookObject.GetCellValue(item.OriginalSheet, oldRow, oldColumn, ref oldDataType);

                                    var loc = "";
                                    if ((cWidth == 1) && (cHeight == 1))
                                    {
                                        loc = item.Location;
                                    }
                                    else
                                    {
                                        loc = OpenXmlDetails.PointToA1Ref(new Point(width + item.ModifiedRange.Left, height + item.ModifiedRange.Top));
                                    }

                                    // Pivot membership takes precedence over the formula, so a
                                    // pivot cell that has a formula is still reported as a pivot
                                    // change.
                                    if (pivotName.Length > 0)
                                    {
                                        info.GetRecordList().Add(new ChangePivotCellValueChanged(item.ModifiedSheet, loc, pivotName, oldValue, newValue, oldDataType.ToString(), newDataType.ToString(), oldDisplay, newDisplay, ModifiedWorkbookObject.Date1904));
                                    }
                                    else
                                    {
                                        info.GetRecordList().Add(new ChangeCalculatedCellValueChanged(item.ModifiedSheet, loc, oldValue, newValue, oldDataType.ToString(), newDataType.ToString(), oldDisplay, newDisplay, ModifiedWorkbookObject.Date1904));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Methods for processing names
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareDefinedNames(ChangeRecordInfo info)
        {
            // Reports defined names that were deleted, added or retargeted between the workbooks.
            // Names are keyed by scope sheet and location, compared case-insensitively. Sheet
            // names are translated through the matched-sheet maps, so a renamed sheet does not
            // turn all its names into deletions plus additions. Each of the three passes scans the
            // other list linearly, so the cost grows with the product of the two name counts.
            if (!this.HasRegionContent(AuditItemType.GeneralName))
            {
                return;
            }

            var oldNames = new List<SheetLinks.SheetLink>();
            foreach (DefinedName item in OriginalWorkbookObject.DefinedNames)
            {
                var skip = false;
                // Sheet-scoped names whose sheet has no modified counterpart are dropped, so names
                // on a deleted sheet are not reported one by one; workbook-level names have an
                // empty sheet name and are always kept.
                if ((item.SheetName.Length > 0) && (this.GetMatchingModifiedSheet(item.SheetName) == null))
                {
                    skip = true;
                }

                if (!skip)
                {
                    // SheetLink takes sheet, range name and definition, which are read back below
                    // as SheetName, Location and Target.
                    oldNames.Add(new SheetLinks.SheetLink(item.SheetName, item.RangeName, item.Definition));
                }
            }

            var newNames = new List<SheetLinks.SheetLink>();
            foreach (DefinedName item in ModifiedWorkbookObject.DefinedNames)
            {
                newNames.Add(new SheetLinks.SheetLink(item.SheetName, item.RangeName, item.Definition));
            }
            // sheetSwapMap translates a modified sheet name to its original name, and
            // sheetReverseSwapMap translates the other way. Modified sheets without an original
            // match get no entry and keep their own name in the comparisons.
            Dictionary<string, string> sheetSwapMap = new Dictionary<string, string>();
            Dictionary<string, string> sheetReverseSwapMap = new Dictionary<string, string>();
            foreach (Worksheet item in ModifiedWorkbookObject.Worksheets)
            {
                Worksheet origSheet = this.GetMatchingOriginalSheet(item.SheetName);
                if (origSheet == null)
                {
                    continue;
                }
                sheetSwapMap.Add(item.SheetName, origSheet.SheetName);
                sheetReverseSwapMap.Add(origSheet.SheetName, item.SheetName);
            }

            foreach (var oldName in oldNames)
            {
                var sheetName = oldName.SheetName;
                // The old name's sheet is translated to the modified workbook's name before
                // newNames is searched.
                if (sheetReverseSwapMap.ContainsKey(sheetName))
                {
                    sheetName = sheetReverseSwapMap[sheetName];
                }
                var found = false;
                foreach (var newName in newNames)
                {
                    if ((string.Compare(sheetName, newName.SheetName, StringComparison.OrdinalIgnoreCase) == 0) &&
                        (string.Compare(oldName.Location, newName.Location, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // Deleted records use the original sheet name and definition.
                    info.GetRecordList().Add(new ChangeNamedItemDeleted(oldName.SheetName, oldName.Location, oldName.Target));
                }
            }

            foreach (var newName in newNames)
            {
                var sheetName = newName.SheetName;
                // Here the translation runs from modified sheet name to original, because the
                // search is over oldNames.
                if (sheetSwapMap.ContainsKey(sheetName))
                {
                    sheetName = sheetSwapMap[sheetName];
                }
                var found = false;
                foreach (var oldName in oldNames)
                {
                    if ((string.Compare(oldName.SheetName, sheetName, StringComparison.OrdinalIgnoreCase) == 0) &&
                        (string.Compare(oldName.Location, newName.Location, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    info.GetRecordList().Add(new ChangeNamedItemAdded(newName.SheetName, newName.Location, newName.Target));
                }
            }

            // A third pass pairs names that share a key and compares their definitions ignoring
            // case. Only the first matching old name is examined, and names present on one side
            // only were already reported above.
            foreach (var newName in newNames)
            {
                var sheetName = newName.SheetName;
                if (sheetSwapMap.ContainsKey(sheetName))
                {
                    sheetName = sheetSwapMap[sheetName];
                }
                foreach (var oldName in oldNames)
                {
                    if ((string.Compare(oldName.SheetName, sheetName, StringComparison.OrdinalIgnoreCase) == 0) &&
                        (string.Compare(oldName.Location, newName.Location, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        if (string.Compare(oldName.Target, newName.Target, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            info.GetRecordList().Add(new ChangeNamedItemChanged(newName.SheetName, newName.Location,
                                                                        oldName.Target, newName.Target));
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when GeneralMetadata regions have content. The three passes report deleted,
        /// added and changed module parts in that order, so records appear grouped by kind. Modules
        /// are paired by name ignoring case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareCodeModules(ChangeRecordInfo info)
        {
            if (this.HasRegionContent(AuditItemType.GeneralMetadata))
            {
                var originalCodeModules = OriginalWorkbookObject.CodeModules;
                var modifiedCodeModules = ModifiedWorkbookObject.CodeModules;

                ReportDeletedCodeModules(info, originalCodeModules, modifiedCodeModules);
                ReportAddedCodeModules(info, originalCodeModules, modifiedCodeModules);
                ReportChangedCodeModules(info, originalCodeModules, modifiedCodeModules);
            }
        }

        /// <summary>
        /// For each original module, finds the first modified module with the same name and marks
        /// which parts survive. The declarations survive when both sides have some, and each
        /// procedure survives when IsSameProcedure finds a match. If no module of that name exists,
        /// nothing is marked, and the whole module appears as a deleted declaration section plus
        /// one deleted record per procedure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ReportDeletedCodeModules(ChangeRecordInfo info, Collection<CodeModule> originalCodeModules, Collection<CodeModule> modifiedCodeModules)
        {
            foreach (var oldCodeModule in originalCodeModules)
            {
                // Empty declarations start as found, so a module without declarations never
                // produces a declaration-deleted record.
                var declarationFound = oldCodeModule.Declarations.Length == 0;
                var procedureFound = new bool[oldCodeModule.Procedures.Count];

                for (var j = 0; j < procedureFound.Length; j++)
                {
                    procedureFound[j] = false;
                }
                foreach (var newCodeModule in modifiedCodeModules)
                {
                    if (string.Compare(oldCodeModule.ModuleName, newCodeModule.ModuleName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if ((oldCodeModule.Declarations.Length > 0) && (newCodeModule.Declarations.Length > 0))
                        {
                            declarationFound = true;
                        }

                        for (var j = 0; j < oldCodeModule.Procedures.Count; j++)
                        {
                            var oldProc = oldCodeModule.Procedures[j];
                            foreach (var newProc in newCodeModule.Procedures)
                            {
                                if (IsSameProcedure(newProc, oldProc))
                                {
                                    procedureFound[j] = true;
                                    break;
                                }
                            }
                        }
                        // Only the first module with a matching name is considered.
                        break;
                    }
                }

                if (!declarationFound)
                {
                    info.GetRecordList().Add(new ChangeCodeModuleDeclarationDeleted(oldCodeModule.ModuleName, "", oldCodeModule.Declarations));
                }

                for (var j = 0; j < oldCodeModule.Procedures.Count; j++)
                {
                    if (procedureFound[j])
                    {
                        continue;
                    }
                    var oldProc = oldCodeModule.Procedures[j];
                    info.GetRecordList().Add(new ChangeCodeModuleProcedureDeleted(oldCodeModule.ModuleName, "", oldProc.ProcedureName, oldProc.ProcedureText));
                }
            }
        }

        /// <summary>
        /// Works like ReportDeletedCodeModules with the roles swapped: declarations and procedures
        /// of each modified module that have no counterpart in the same-named original module are
        /// reported as added. Non-empty declarations in a module whose original counterpart had
        /// none count as an addition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ReportAddedCodeModules(ChangeRecordInfo info, Collection<CodeModule> originalCodeModules, Collection<CodeModule> modifiedCodeModules)
        {
            foreach (var newCodeModule in modifiedCodeModules)
            {
                var declarationFound = newCodeModule.Declarations.Length == 0;
                var procedureFound = new bool[newCodeModule.Procedures.Count];

                for (var j = 0; j < procedureFound.Length; j++)
                {
                    procedureFound[j] = false;
                }
                foreach (var oldCodeModule in originalCodeModules)
                {
                    if (string.Compare(oldCodeModule.ModuleName, newCodeModule.ModuleName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if ((oldCodeModule.Declarations.Length > 0) && (newCodeModule.Declarations.Length > 0))
                        {
                            declarationFound = true;
                        }

                        for (var j = 0; j < newCodeModule.Procedures.Count; j++)
                        {
                            var newProc = newCodeModule.Procedures[j];
                            foreach (var oldProc in oldCodeModule.Procedures)
                            {
                                if (IsSameProcedure(newProc, oldProc))
                                {
                                    procedureFound[j] = true;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                }

                if (!declarationFound)
                {
                    info.GetRecordList().Add(new ChangeCodeModuleDeclarationAdded(newCodeModule.ModuleName, "", newCodeModule.Declarations));
                }

                for (var j = 0; j < newCodeModule.Procedures.Count; j++)
                {
                    if (procedureFound[j])
                    {
                        continue;
                    }
                    var newProc = newCodeModule.Procedures[j];
                    info.GetRecordList().Add(new ChangeCodeModuleProcedureAdded(newCodeModule.ModuleName, "", newProc.ProcedureName, newProc.ProcedureText));
                }
            }
        }

        /// <summary>
        /// Reports changes only between parts present on both sides: declarations when both are
        /// non-empty and differ ordinally, and each procedure paired by IsSameProcedure whose text
        /// differs ordinally. The other two methods report parts present on one side only, using
        /// the same pairing, so a part is not reported as both changed and added. Text is compared
        /// case-sensitively here, although names are matched ignoring case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ReportChangedCodeModules(ChangeRecordInfo info, Collection<CodeModule> originalCodeModules, Collection<CodeModule> modifiedCodeModules)
        {
            foreach (var newCodeModule in modifiedCodeModules)
            {
                foreach (var oldCodeModule in originalCodeModules)
                {
                    if (string.Compare(oldCodeModule.ModuleName, newCodeModule.ModuleName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if ((oldCodeModule.Declarations.Length > 0) && (newCodeModule.Declarations.Length > 0) && (string.Compare(oldCodeModule.Declarations, newCodeModule.Declarations, StringComparison.Ordinal) != 0))
                        {
                            info.GetRecordList().Add(new ChangeCodeModuleDeclarationChanged(newCodeModule.ModuleName, "", oldCodeModule.Declarations, newCodeModule.Declarations));
                        }

                        for (var j = 0; j < newCodeModule.Procedures.Count; j++)
                        {
                            var newProc = newCodeModule.Procedures[j];
                            foreach (var oldProc in oldCodeModule.Procedures)
                            {
                                if (!IsSameProcedure(newProc, oldProc))
                                {
                                    continue;
                                }
                                // Only the first procedure that IsSameProcedure pairs is compared;
                                // identical text ends the search with no record.
                                if (string.Compare(oldProc.ProcedureText, newProc.ProcedureText, StringComparison.Ordinal) == 0)
                                {
                                    break;
                                }
                                info.GetRecordList().Add(new ChangeCodeModuleProcedureChanged(newCodeModule.ModuleName, "", newProc.ProcedureName, oldProc.ProcedureText, newProc.ProcedureText));
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Two procedures match when their names are equal ignoring case and their headers fall
        /// into the same one of three patterns from ParseProcedureHeader: neither flag set, first
        /// keyword only, or both keywords. A procedure whose header pattern changed therefore
        /// counts as one deletion and one addition rather than a change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsSameProcedure(CodeModuleProcedure newProc, CodeModuleProcedure oldProc)
        {
            var retVal = false;
            if (string.Compare(newProc.ProcedureName, oldProc.ProcedureName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                var newFirstOnly = false;
                var newBoth = false;
                ParseProcedureHeader(newProc, ref newBoth, ref newFirstOnly);

                var oldFirstOnly = false;
                var oldBoth = false;
                ParseProcedureHeader(oldProc, ref oldBoth, ref oldFirstOnly);

                if ((newBoth == oldBoth) && (newFirstOnly == oldFirstOnly))
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Classifies a header by searching the text that comes before the first case-insensitive
        /// occurrence of the procedure name. If the name, or the first keyword before it, is not
        /// found, both flags stay false. If the second keyword also occurs between the first
        /// keyword and the name, hasBothKeywords is set; otherwise hasFirstKeywordOnly is set. At
        /// most one flag ends up true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ParseProcedureHeader(CodeModuleProcedure procedure, ref bool hasBothKeywords,
                                              ref bool hasFirstKeywordOnly)
        {
            hasFirstKeywordOnly = false;
            hasBothKeywords = false;
            // The earliest occurrence of the name bounds both keyword searches, even when that
            // occurrence is not the one in the header.
            var nameIndex = procedure.ProcedureText.IndexOf(procedure.ProcedureName, StringComparison.OrdinalIgnoreCase);
            if (nameIndex < 0)
            {
                return;
            }

            // The count argument limits this search to the characters before nameIndex.
            var keywordIndex = procedure.ProcedureText.IndexOf(ResourceStrings.StringTable.GetString(51714), 0, nameIndex, StringComparison.OrdinalIgnoreCase);
            if (keywordIndex < 0)
            {
                return;
            }

            // The second search starts at the first keyword and stops at the name, so the second
            // keyword must follow the first one.
            var secondKeywordIndex = procedure.ProcedureText.IndexOf(ResourceStrings.StringTable.GetString(51734), keywordIndex, nameIndex - keywordIndex,
                                                               StringComparison.OrdinalIgnoreCase);
            if (secondKeywordIndex >= 0)
            {
                hasBothKeywords = true;
                return;
            }

            hasFirstKeywordOnly = true;
        }

        /// <summary>
        /// Pairs data connections by name ignoring case. Three passes report connections found only
        /// in the original, connections found only in the modified workbook, and connections
        /// present in both whose definitions differ according to HasSameDefinition. Runs only when
        /// GeneralRelatedContent regions have content.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareDataConnections(ChangeRecordInfo info)
        {
            if (!this.HasRegionContent(AuditItemType.GeneralRelatedContent))
            {
                return;
            }

            foreach (var oldConn in OriginalWorkbookObject.DataConnections)
            {
                var isInNew = false;
                foreach (var newConn in ModifiedWorkbookObject.DataConnections)
                {
                    if (oldConn.ConnectionName.Equals(newConn.ConnectionName, StringComparison.OrdinalIgnoreCase))
                    {
                        isInNew = true;
                        break;
                    }
                }

                if (!isInNew)
                {
                    info.GetRecordList().Add(new ChangeDataConnectionDeleted(oldConn));
                }
            }

            // The same name match runs in the opposite direction, so a connection renamed between
            // versions shows as one deletion and one addition.
            foreach (var newConn in ModifiedWorkbookObject.DataConnections)
            {
                var isInOld = false;
                foreach (var oldConn in OriginalWorkbookObject.DataConnections)
                {
                    if (!newConn.ConnectionName.Equals(oldConn.ConnectionName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    isInOld = true;
                    break;
                }

                if (!isInOld)
                {
                    info.GetRecordList().Add(new ChangeDataConnectionAdded(newConn));
                }
            }

            foreach (var newConn in ModifiedWorkbookObject.DataConnections)
            {
                foreach (var oldConn in OriginalWorkbookObject.DataConnections)
                {
                    if (!newConn.ConnectionName.Equals(oldConn.ConnectionName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Only the first same-named original connection is compared.
                    if (newConn.HasSameDefinition(oldConn))
                    {
                        break;
                    }
                    info.GetRecordList().Add(new ChangeDataConnectionChanged(oldConn, newConn));
                    break;
                }
            }
        }

        /// <summary>
        /// Evaluates rule formulas against the modified version. Only audit exceptions whose sole
        /// type is ExcelRule and whose AuditChanges flag is set qualify, and their Location holds
        /// an A1-style formula. For each qualifying item, the method opens the modified workbook in
        /// the hidden Excel instance, converts the formula to absolute R1C1, evaluates it through
        /// ExecuteExcel4Macro and records a rule violation when the result is boolean true. The
        /// finally block also runs on every continue, so the workbook is closed after each item
        /// before the next item reopens it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckRuleViolations(ChangeRecordInfo info)
        {
            foreach (AuditExceptionItem item in AuditExceptions)
            {
                if ((item.ExceptionTypes.Count != 1) || (!item.ExceptionTypes.Contains(AuditItemType.ExcelRule)) ||
                    (!item.AuditChanges))
                {
                    continue;
                }

                var formula = item.Location;
                var hiddenApplication = this.excelApplication.HiddenExcelApplication;
                Excel._Workbook workbook = null;

                try
                {
                    workbook = hiddenApplication.OpenWorkbook(ModifiedVersionPath, true, true);
                    workbook.Activate();

                    Excel._Application app = workbook.Application;
                    object r1C1;
                    try
                    {
                        // ExecuteExcel4Macro expects R1C1-style references, hence the conversion.
                        r1C1 = app.ConvertFormula(formula, Excel.XlReferenceStyle.xlA1, Excel.XlReferenceStyle.xlR1C1, Excel.XlReferenceType.xlAbsolute, Type.Missing);
                    }
                    catch (COMException comException)
                    {
                        // This one COM error code makes the item be skipped; any other COM error
                        // propagates after the finally block closes the workbook.
                        if (comException.ErrorCode != -2146827284)
                        {
                            throw;
                        }
                        r1C1 = null;
                    }
                    // A null or non-string conversion result leaves nothing to evaluate.
                    if (r1C1 == null)
                    {
                        continue;
                    }
                    var strR1C1 = r1C1 as string;
                    if (strR1C1 == null)
                    {
                        continue;
                    }
                    strR1C1 = strR1C1.Trim();
                    // Surrounding whitespace is trimmed first, then leading characters taken from
                    // a resource string are stripped; TrimStart removes any run of those
                    // characters, not just one.
                    strR1C1 = strR1C1.TrimStart(ResourceStrings.StringTable.GetString(51744).ToCharArray());
                    object result;
                    try
                    {
                        result = app.ExecuteExcel4Macro(strR1C1);
                    }
                    catch (COMException comException)
                    {
                        if (comException.ErrorCode != -2146827284)
                        {
                            throw;
                        }
                        continue;
                    }

                    // A result of false or of any non-boolean type records nothing.
                    if ((result is bool) && ((bool)result))
                    {
                        info.GetRecordList().Add(new ChangeRuleViolation(formula));
                    }
                }
                finally
                {
                    if (workbook != null)
                    {
                        hiddenApplication.CloseWorkbook((Excel.Workbook)workbook);
                    }
                    // The application wrapper is asked to close the same path as well, even when
                    // the open call failed and workbook stayed null.
                    this.excelApplication.CloseWorkbook(ModifiedVersionPath);
                }
            }
        }

        /// <summary>
        /// Returns the pivot areas for the named modified sheet, matched ignoring case. If no sheet
        /// has that name, it returns an empty map, and no cell is then treated as pivot content.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Dictionary<string, Rectangle> GetRegionProximityToPivotTableMap(string sheetName)
        {
            foreach (Worksheet sheet in ModifiedWorkbookObject.Worksheets)
            {
                if (sheet.SheetName.Equals(sheetName, StringComparison.OrdinalIgnoreCase))
                {
                    return this.BuildPivotRegions(sheet);
                }
            }

            return new Dictionary<string, Rectangle>();
        }

        /// <summary>
        /// Maps each pivot table on the modified sheet to a rectangle at the new table's location,
        /// enlarged to cover the size of the same-named table on the matching original sheet. For
        /// example, a new table 3 wide and 5 high whose old version was 4 wide and 2 high yields a
        /// 4 by 5 rectangle. The enlargement lets cells inside the old table's size still count as
        /// pivot cells.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Dictionary<string, Rectangle> BuildPivotRegions(Worksheet newSheet)
        {
            var retVal = new Dictionary<string, Rectangle>();
            // The matching original sheet is found through sheetIndexMap by modified sheet id, and
            // the indexer requires that id to be present.
            var oldSheet = OriginalWorkbookObject.Worksheets[this.sheetIndexMap[newSheet.GetSheetId()]];
            Collection<PivotTable> newTables = ModifiedWorkbookObject.PivotTables;
            Collection<PivotTable> oldTables = OriginalWorkbookObject.PivotTables;

            foreach (var newTable in newTables)
            {
                if (!newTable.SheetName.Equals(newSheet.SheetName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // Rectangle is a struct, so widening pivotRegion does not alter the table's own
                // LocationRectangle.
                var pivotRegion = newTable.LocationRectangle;

                foreach (var oldTable in oldTables)
                {
                    if (!oldTable.SheetName.Equals(oldSheet.SheetName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // Table names are matched ignoring case under the current culture, unlike the
                    // ordinal comparisons used for sheet names.
                    if (string.Compare(newTable.TableName, oldTable.TableName, StringComparison.CurrentCultureIgnoreCase) !=
                        0)
                    {
                        continue;
                    }

                    if (oldTable.LocationRectangle.Width > pivotRegion.Width)
                    {
                        pivotRegion.Width = oldTable.LocationRectangle.Width;
                    }
                    // Only the first same-named old table is used; the loop breaks after either
                    // outcome of the height check.
                    if (oldTable.LocationRectangle.Height <= pivotRegion.Height)
                    {
                        break;
                    }
                    pivotRegion.Height = oldTable.LocationRectangle.Height;
                    break;
                }
                // Table names must be unique per sheet, because Dictionary.Add throws on a
                // repeated key under the default case-sensitive comparer.
                retVal.Add(newTable.TableName, pivotRegion);
            }

            return retVal;
        }

        /// <summary>
        /// Rebuilds the region sets, applies every audit exception to them and then derives two
        /// per-sheet flags for the modified workbook. AuditedSheets is true wherever any formula,
        /// constants or value region is non-empty. ForcedSheets starts as a copy of AuditedSheets
        /// and is also set wherever a style region is non-empty, so every audited sheet is also
        /// forced. The exceptions are applied first, so the scans see the regions as the exceptions
        /// left them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComputeChangedSheets()
        {
            this.InitializeRegions();
            foreach (AuditExceptionItem info in this.AuditExceptions)
            {
                this.ApplyAuditException(info);
            }

            var relevantTypes = new List<AuditItemType>
                                {
                                    AuditItemType.GeneralFormula,
                                    AuditItemType.GeneralConstants,
                                    AuditItemType.GeneralValue
                                };

            this.AuditedSheets = new Dictionary<string, bool>();

            foreach (Worksheet sheet in this.ModifiedWorkbookObject.Worksheets)
            {
                // Every modified sheet starts unflagged, so a sheet with no region entry ends up
                // false.
                this.AuditedSheets.Add(sheet.SheetName, false);
            }

            foreach (var type in relevantTypes)
            {
                if (this.regionsByAuditType.ContainsKey(type))
                {
                    foreach (KeyValuePair<string, Region> map in this.regionsByAuditType[type])
                    {
                        // GetRegionScans with an identity matrix yields the region's rectangles;
                        // the first non-empty one is enough to flag the sheet, and the using block
                        // disposes the matrix after each region.
                        using (Matrix matrix = new Matrix())
                        foreach (RectangleF rs in map.Value.GetRegionScans(matrix))
                        {
                            if (!rs.IsEmpty)
                            {
                                // The indexer setter adds the key if a region belongs to a sheet
                                // name not added above, rather than throwing.
                                this.AuditedSheets[map.Key] = true;
                                break;
                            }
                        }
                    }
                }
            }

            relevantTypes = new List<AuditItemType> { AuditItemType.GeneralStyle, };
            this.ForcedSheets = new Dictionary<string, bool>();
            foreach (Worksheet sheet in this.ModifiedWorkbookObject.Worksheets)
            {
                // Every sheet name read here was added to AuditedSheets by the loop above.
                this.ForcedSheets.Add(sheet.SheetName, this.AuditedSheets[sheet.SheetName]);
            }
            foreach (var type in relevantTypes)
            {
                if (this.regionsByAuditType.ContainsKey(type))
                {
                    foreach (KeyValuePair<string, Region> map in this.regionsByAuditType[type])
                    {
                        using (Matrix matrix = new Matrix())
                        foreach (RectangleF rs in map.Value.GetRegionScans(matrix))
                        {
                            if (!rs.IsEmpty)
                            {
                                this.ForcedSheets[map.Key] = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
