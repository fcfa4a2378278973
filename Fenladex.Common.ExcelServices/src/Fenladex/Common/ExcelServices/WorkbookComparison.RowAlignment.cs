/*
 * Aligns a modified worksheet with an original one, column by column and row by row, and turns the
 * row alignment into added-row and deleted-row records. Cells become hashes: formula text with
 * sheet-qualified references removed, or else the raw value. These are summed per column or per
 * row, so regions can be compared by integer equality. MapSheetRows reads the column map in
 * columnMappings, picks an anchor column, gets a row map from AlignSheetRows and stores it both
 * ways in rowMappings and originalRowMap. ReportRowChanges later reads rowMappings and
 * columnMappings, so column mapping must run first, then MapSheetRows, then reporting.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

using FormulaParsing;

using Fenladex.Common.AuditItems;
using Fenladex.Common.ExcelServices;
using Fenladex.Common.FileUtils;

namespace Fenladex.Common.ExcelServices
{
    using System.Diagnostics.CodeAnalysis;

    public partial class WorkbookComparison
    {
        /// <summary>
        /// Returns one entry per modified column: the original column index it matches, or -1.
        /// Three passes build it. First, exact hash matches are claimed greedily. Next,
        /// MatchSegmentIndexes is repeated on each unmatched gap until a pass claims nothing. Last,
        /// the gaps still open are filled by position or by the best sliding offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private int[] AlignColumns(Worksheet originalSheet, Worksheet modifiedSheet, int originalColumnCount, int modifiedColumnCount, int originalRowCount, int modifiedRowCount, int originalFirstRow, int modifiedFirstRow, int rowCount)
        {
            // Each entry sums the cell hashes of one column over rowCount rows from that sheet's
            // first row. Both sides use the same rowCount, so columns with equal cells give equal
            // values.
            int[] arrOriginalColumn = ComputeRowHashes(OriginalWorkbookObject, originalSheet.SheetName, 0, originalColumnCount, originalFirstRow, rowCount);
            int[] arrModifiedColumn = ComputeRowHashes(ModifiedWorkbookObject, modifiedSheet.SheetName, 0, modifiedColumnCount, modifiedFirstRow, rowCount);

            int originalCount = originalColumnCount;
            int modifiedCount = modifiedColumnCount;

            // Intersect yields distinct values, so ToDictionary cannot hit a duplicate key here. A
            // modified hash not in it skips the inner scan entirely.
            var commonItems = arrOriginalColumn.Intersect(arrModifiedColumn);
            var hashOriginal = commonItems.ToDictionary(x => x);
            // Holds the original indexes already claimed, so no two modified columns map to the
            // same original column.
            var itemTracker = new Dictionary<int, int>();
            var outputRow = new int[modifiedCount];

            for (int i = 0; i < modifiedCount; i++)
            {
                outputRow[i] = -1;
                int item = arrModifiedColumn[i];

                if (hashOriginal.ContainsKey(item))
                {
                    // Takes the first original column with the same hash that is not yet claimed.
                    // Example: original hashes [A,B,A] and modified [A,A] give outputRow [0,2].
                    for (int j = 0; j < originalCount; j++)
                    {
                        if (arrOriginalColumn[j] == item)
                        {
                            // A claimed match keeps scanning for a later duplicate; the break
                            // below is only reached after a successful claim.
                            if (itemTracker.ContainsKey(j))
                            {
                                continue;
                            }
                            else
                            {
                                itemTracker.Add(j, 0);
                                outputRow[i] = j;
                            }
                            break;
                        }
                    }
                }
            }

            // Passed by ref, so outputRow may refer to a different array after this call.
            EnforceIncreasingOrder(ref outputRow);

            // Rebuilds the claim set from the surviving matches. ToDictionary throws on a
            // duplicate key, so every non -1 entry must be distinct at this point.
            itemTracker = outputRow.Where(x => x != -1).ToDictionary(x => x);
            bool hadchanges = true;

            // Each claim narrows the neighbouring gaps, so a later pass can match columns that an
            // earlier pass could not.
            while (hadchanges)
            {
                hadchanges = false;
                for (int i = 0; i < modifiedCount; i++)
                {
                    if (outputRow[i] == -1)
                    {
                        // Finds the run of consecutive -1 entries; unknownRowsStart and
                        // unknownRowsEnd are both inclusive.
                        int unknownRowsStart = i;
                        int unknownRowsEnd = i + 1;
                        while (unknownRowsEnd < modifiedCount && outputRow[unknownRowsEnd] == -1) unknownRowsEnd++;
                        unknownRowsEnd--;

                        // The original window lies between the matches on either side of the gap.
                        // It defaults to column 0 and to the last original column at the sheet
                        // edges. Example: outputRow [0,-1,-1,4] gives gap 1..2 and window 1..3.
                        int preItemVaccumStart = 0;       //place where the item was vacummy in orginal
                        int postItemVaccumEnd = 0;

                        if (unknownRowsStart > 0)
                            preItemVaccumStart = outputRow[unknownRowsStart - 1] + 1;

                        if (unknownRowsEnd < modifiedCount - 1)
                            postItemVaccumEnd = outputRow[unknownRowsEnd + 1] - 1;
                        else
                            postItemVaccumEnd = originalCount - 1;

                        // Lengths are inclusive counts. If the neighbouring matches are adjacent
                        // in the original, the window length is zero.
                        int[] tmpArr = MatchSegmentIndexes(arrModifiedColumn, arrOriginalColumn, unknownRowsStart, unknownRowsEnd - unknownRowsStart + 1, preItemVaccumStart, postItemVaccumEnd - preItemVaccumStart + 1);

                        // Results are read by position within the gap, and each value is used
                        // directly as an original column index.
                        if (tmpArr.Length > 0 && tmpArr.Max() != -1)
                        {
                            for (int j = 0; j < unknownRowsEnd - unknownRowsStart + 1; j++)
                            {
                                var value = tmpArr[j];
                                if (value >= 0)
                                {
                                    // A candidate already claimed by another column is dropped,
                                    // and that slot stays -1.
                                    if (!itemTracker.ContainsKey(value))
                                    {
                                        itemTracker.Add(value, 0);
                                        outputRow[unknownRowsStart + j] = value;
                                        hadchanges = true;
                                    }
                                }
                            }
                        }

                        // Jumps to the end of the gap, so the loop's increment resumes just after
                        // it.
                        i = unknownRowsEnd;
                    }
                }
            }
            // Whatever is still -1 is now filled by position or by per-row content, using the same
            // gap and window bounds as above.
            for (int i = 0; i < modifiedCount; i++)
            {
                if (outputRow[i] == -1)
                {
                    int unknownRowsStart = i;
                    int unknownRowsEnd = i + 1;
                    while (unknownRowsEnd < modifiedCount && outputRow[unknownRowsEnd] == -1) unknownRowsEnd++;
                    unknownRowsEnd--;

                    int preItemVaccumStart = 0;       //place where the item was vacummy in orginal
                    int postItemVaccumEnd = 0;

                    if (unknownRowsStart > 0)
                        preItemVaccumStart = outputRow[unknownRowsStart - 1] + 1;

                    if (unknownRowsEnd < modifiedCount - 1)
                        postItemVaccumEnd = outputRow[unknownRowsEnd + 1] - 1;
                    else
                        postItemVaccumEnd = originalCount - 1;

                    // Equal widths map the gap onto the window in order. Example: gap 2..3 and
                    // window 5..6 give 5 and 6. Already claimed window columns are skipped and
                    // leave -1, and a gap narrower than its window is left unmatched.
                    if (unknownRowsEnd - unknownRowsStart == postItemVaccumEnd - preItemVaccumStart)
                    {
                        int k = 0;
                        for (int j = unknownRowsStart; j <= unknownRowsEnd; j++)
                        {
                            var value = preItemVaccumStart + k;
                            if (!itemTracker.ContainsKey(value))
                            {
                                itemTracker.Add(value, 0);
                                outputRow[j] = value;
                            }
                            k++;
                        }
                    }
                    else if (unknownRowsEnd - unknownRowsStart > postItemVaccumEnd - preItemVaccumStart)
                    {
                        // This is reached when the gap is wider than the window. The check on the
                        // window width excludes an empty or inverted window, so list1 has at least
                        // one entry.
                        if (unknownRowsEnd - unknownRowsStart >= 0 && postItemVaccumEnd - preItemVaccumStart >= 0)
                        {
                            // list1 holds one array per original window column, and list2 one per
                            // gap column. Each array is a per-row hash over at most 100 rows from
                            // that sheet's first row.
                            List<int[]> list1 = new List<int[]>();
                            for (int j = preItemVaccumStart; j <= postItemVaccumEnd; j++)
                            {
                                list1.Add(ComputeColumnHashes(OriginalWorkbookObject, originalSheet.SheetName, originalFirstRow, Math.Min(originalRowCount - originalFirstRow - 1, 100), new List<int> { j }, 1, null));
                            }

                            List<int[]> list2 = new List<int[]>();
                            for (int j = unknownRowsStart; j <= unknownRowsEnd; j++)
                            {
                                list2.Add(ComputeColumnHashes(ModifiedWorkbookObject, modifiedSheet.SheetName, modifiedFirstRow, Math.Min(modifiedRowCount - modifiedFirstRow - 1, 100), new List<int> { j }, 1, null));
                            }

                            int idxWithMaximumCommonSentences = -1;
                            int maxNoOfCommonSentences = -1;

                            // Tries every offset at which the whole window fits inside the gap.
                            // Example: a gap of 5 and a window of 2 try offsets 0 to 3. The gap is
                            // wider, so there are always at least two offsets.
                            for (int j = 0; j < list2.Count - (list1.Count - 1); j++)
                            {
                                int score = 0;
                                for (int k = 0; k < list1.Count; k++)
                                {
                                    int indexWithMaximumCommonSentences = 0;
                                    int maximumNoOfCommonSentences = 0;

                                    // Pairs window column k with gap column j+k and adds up the
                                    // FindLongestMatchingRun results. The two ref outputs are not
                                    // used afterwards.
                                    score += FindLongestMatchingRun(list2[j + k], list1[k], 0, list2[j + k].Length, 0, list1[k].Length, ref indexWithMaximumCommonSentences, ref maximumNoOfCommonSentences);
                                }

                                // The comparison is strict, so a tie keeps the earliest offset.
                                // The stored index is an absolute modified column index.
                                if (score > maxNoOfCommonSentences)
                                {
                                    maxNoOfCommonSentences = score;
                                    idxWithMaximumCommonSentences = j + unknownRowsStart;
                                }
                            }

                            int idx2 = 0;
                            // Window columns are assigned in order to consecutive modified columns
                            // from the best offset. Gap columns outside that span stay -1.
                            for (int j = idxWithMaximumCommonSentences; j < idxWithMaximumCommonSentences + list1.Count; j++)
                            {
                                if (!itemTracker.ContainsKey(preItemVaccumStart + idx2))
                                {
                                    itemTracker.Add(preItemVaccumStart + idx2, 0);
                                    outputRow[j] = preItemVaccumStart + idx2;
                                }
                                idx2++;
                            }
                        }
                    }

                    i = unknownRowsEnd;
                }
            }

            // Entries still -1 are modified columns with no counterpart in the original.
            return outputRow;
        }

        /// <summary>
        /// Returns Int16.MaxValue when the sequences are equal element for element. Otherwise both
        /// are sorted descending and walked merge-style, counting equal pairs with each modified
        /// element used once. The number of distinct common values is then added. Example: [3,2,2]
        /// and [2,1] give 1 + 1 = 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int ComputeSequenceSimilarity(int[] original, int[] modified)
        {
            if (original.SequenceEqual(modified))
            {
                return Int16.MaxValue;
            }

            // Descending order lets j skip modified values larger than the current original value
            // and stop at a smaller one.
            var imap = original.OrderByDescending(x => x);
            var imap1 = modified.OrderByDescending(x => x);

            int similarity = 0;

            int j = 0;

            for (int i = 0; i < imap.Count(); i++)
            {
                while (j < imap1.Count())
                {
                    if (imap.ElementAt(i) == imap1.ElementAt(j))
                    {
                        similarity++;
                        j++;
                        break;
                    }

                    // A smaller modified value means the current original value has no partner.
                    // The outer loop moves on without advancing j.
                    if (imap1.ElementAt(j) < imap.ElementAt(i))
                    {
                        break;
                    }

                    j++;
                }

                // Once the modified sequence is used up, no further pair is possible.
                if (j >= imap1.Count())
                {
                    break;
                }
            }

            // A value shared by both sides can count twice: once in the walk and once here.
            similarity += imap1.Intersect(imap).Count();

            return similarity;
        }

        /// <summary>
        /// Stores the modified-to-original row map in rowMappings and its inverse in
        /// originalRowMap, keyed by sheet id. It requires columnMappings to already hold this
        /// modified sheet's column map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MapSheetRows(Worksheet originalSheet, Worksheet modifiedSheet)
        {
            int originalSheetRow = 0, originalSheetCol = 0;
            int modifiedSheetRow = 0, modifiedSheetCol = 0, tempCol = 0, tempRow = 0;
            // Only the first two outputs are kept. Both calls share tempRow and tempCol, which are
            // simply overwritten.
            ModifiedWorkbookObject.GetSheetSize(modifiedSheet.SheetName, ref modifiedSheetRow, ref modifiedSheetCol, ref tempRow, ref tempCol);
            OriginalWorkbookObject.GetSheetSize(originalSheet.SheetName, ref originalSheetRow, ref originalSheetCol, ref tempRow, ref tempCol);

            #region to remove methodIntransparencyComplexity

            // Equal row counts alone give the identity map, whatever the content. The same array
            // instance is stored in both dictionaries.
            if (modifiedSheetRow == originalSheetRow)
            {
                var arr = new int[modifiedSheetRow];
                for (int i = 0; i < modifiedSheetRow; i++)
                {
                    arr[i] = i;
                }
                rowMappings[modifiedSheet.GetSheetId()] = arr;
                originalRowMap[originalSheet.GetSheetId()] = arr;
                return;
            }

            #endregion to remove methodIntransparencyComplexity

            // Lists the modified column indexes that have an original counterpart (mapping >= 0).
            var columnsToSearch = columnMappings[modifiedSheet.GetSheetId()].Select((x, index) => new { X = x, Index = index }).Where(x => x.X >= 0).Select(x => x.Index).ToList();
            // The result is -1 when the list is empty; that value then reaches AlignSheetRows as
            // modifiedColIndex.
            var startColumn = FindMostVariedColumn(ModifiedWorkbookObject, modifiedSheet.SheetName, columnsToSearch);

            var rowMap = AlignSheetRows(originalSheet, modifiedSheet, startColumn);
            rowMappings[modifiedSheet.GetSheetId()] = rowMap;

            // Original rows that no modified row maps to stay -1. Out-of-range targets are
            // ignored, and if two modified rows share a target, the later one wins.
            var inverseRowMap = new int[originalSheetRow];
            for (int i = 0; i < originalSheetRow; i++)
            {
                inverseRowMap[i] = -1;
            }

            for (int i = 0; i < rowMap.Length; i++)
            {
                if (rowMap[i] >= 0 && rowMap[i] < inverseRowMap.Length)
                {
                    inverseRowMap[rowMap[i]] = i;
                }
            }

            originalRowMap[originalSheet.GetSheetId()] = inverseRowMap;
        }

        /// <summary>
        /// Derives runs of deleted original rows and added modified rows from the row map. Each run
        /// goes to changeRecordInfo as an inclusive 1-based range under the modified sheet's name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportRowChanges(ChangeRecordInfo changeRecordInfo, Worksheet originalSheet, Worksheet modifiedSheet)
        {
            int modifiedSheetRow = 0, modifiedSheetCol = 0, originalSheetRow = 0, originalSheetCol = 0;
            int modifiedTempCol = 0, modifiedTempRow = 0, originalTempCol = 0, originalTempRow = 0;
            // The third outputs, modifiedTempRow and originalTempRow, bound the extension of the
            // row map and the set of original rows that can count as deleted.
            ModifiedWorkbookObject.GetSheetSize(modifiedSheet.SheetName, ref modifiedSheetRow, ref modifiedSheetCol, ref modifiedTempRow, ref modifiedTempCol);
            OriginalWorkbookObject.GetSheetSize(originalSheet.SheetName, ref originalSheetRow, ref originalSheetCol, ref originalTempRow, ref originalTempCol);

            var mappedRows = rowMappings[modifiedSheet.GetSheetId()];
            var mappedColumns = columnMappings[modifiedSheet.GetSheetId()];
            var rowmap = mappedRows;

            // When the map is shorter than modifiedTempRow, trailing modified rows take original
            // rows after the highest mapped one. Original rows with a value or formula in a column
            // present in the column map are collected first and skipped. Max() throws on an empty
            // map.
            if (mappedRows.Length < modifiedTempRow)
            {
                var map = new Dictionary<int, int>();
                var max = mappedRows.Max();
                for (int i = max + 1; i < originalSheetRow; i++)
                {
                    for (int k = 0; k < originalSheetCol; k++)
                    {
                        if (mappedColumns.Contains(k))
                        {
                            var val = OriginalWorkbookObject.GetRawCellValue(originalSheet.SheetName, i, k);
                            var frm = OriginalWorkbookObject.GetCellFormula(originalSheet.SheetName, i, k);

                            if (val.Length > 0 || frm.Length > 0)
                            {
                                map.Add(i, 0);
                                break;
                            }
                        }
                    }
                }

                rowmap = new int[modifiedTempRow];
                Array.Copy(mappedRows, rowmap, mappedRows.Length);

                for (int i = mappedRows.Length; i < modifiedTempRow; i++)
                {
                    // Advances at least once, then past collected rows, and stops at
                    // originalTempRow. Example: max 9 with rows 10 and 11 collected assigns 12.
                    do
                    {
                        max++;
                    } while (map.ContainsKey(max) && max < originalTempRow);

                    if (max < originalTempRow)
                        rowmap[i] = max;
                    else
                        rowmap[i] = -1;
                }
            }

            // Trailing -1 entries are renumbered consecutively after the last matched value, up to
            // originalTempRow. Example: [2,5,-1,-1] becomes [2,5,6,7]. If every entry is -1, the
            // scan stops at index 0 with val -1, so indexes from 1 get 0, 1, and so on.
            if (rowmap[rowmap.Length - 1] == -1)
            {
                var startElementWhichisNotNegativeOneFromEnd = rowmap.Length;
                while (startElementWhichisNotNegativeOneFromEnd > 0 && rowmap[--startElementWhichisNotNegativeOneFromEnd] == -1)
                {
                }

                var val = -1;

                if (startElementWhichisNotNegativeOneFromEnd >= 0)
                {
                    val = rowmap[startElementWhichisNotNegativeOneFromEnd];
                    for (int i = startElementWhichisNotNegativeOneFromEnd + 1; i < originalTempRow && i < rowmap.Length; i++)
                    {
                        rowmap[i] = ++val;
                    }
                }
            }

            // Deleted rows are the original indexes missing from the map. Except keeps the source
            // order and drops repeats, so the result is ascending.
            var origMap = new int[originalTempRow];
            for (int i = 0; i < originalTempRow; i++)
            {
                origMap[i] = i;
            }

            var deletedRows = origMap.Except(rowmap).ToArray();

            int j1 = 0;

            // Groups consecutive deleted indexes into runs, each recorded once as 1-based bounds.
            // Example: [3,4,7] records (4,5) and then (8,8).
            while (j1 < deletedRows.Length)
            {
                var runStart = j1;
                var current = deletedRows[j1];
                while (++j1 < deletedRows.Length && deletedRows[j1] == current + 1)
                {
                    current = deletedRows[j1];
                }
                RecordDeletedRows(changeRecordInfo, modifiedSheet.SheetName, deletedRows[runStart] + 1, deletedRows[j1 - 1] + 1);
            }

            // A run of -1 entries is an added block. j ends one past the run, so runStart+1 to j
            // is its inclusive 1-based range. Example: [0,-1,-1,1] records (2,3).
            var j = 0;
            while (j < rowmap.Length)
            {
                if (rowmap[j] == -1)
                {
                    var runStart = j;
                    do
                    {
                        j++;
                    } while (j < rowmap.Length && rowmap[j] == -1);

                    RecordAddedRows(changeRecordInfo, modifiedSheet.SheetName, runStart + 1, j);
                }
                else
                {
                    j++;
                }
            }
        }

        /// <summary>
        /// Returns the column in columnsToSearch whose cells have the most distinct hashes over all
        /// rows. A tie keeps the earlier column, and an empty list gives -1. The 30-second check
        /// runs before each column, so the result is the best among the columns scanned in time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int FindMostVariedColumn(OpenXmlDetails wrkbk, string sheetName, List<int> columnsToSearch)
        {
            int sheetRows = 0, sheetColumns = 0, tempCol = 0, tempRow = 0;
            wrkbk.GetSheetSize(sheetName, ref sheetRows, ref sheetColumns, ref tempRow, ref tempCol);

            int maximumDistinctRows = -1;
            int maximumDistinctColIndex = -1;
            int[] arr = new int[sheetRows];

            // arr is reused for each column; every row index below sheetRows is rewritten before
            // Distinct runs.
            DateTime startTime = DateTime.Now;
            foreach (var i in columnsToSearch)
            {
                if (DateTime.Now.Subtract(startTime).TotalSeconds > 30) break;
                for (var j = 0; j < sheetRows; j++)
                {
                    // Blank cells, and formulas that become empty once stripped, hash to 0, so all
                    // of them count as one distinct value.
                    var value = 0;
                    var cellFormula = wrkbk.GetCellFormula(sheetName, j, i);
                    if (cellFormula.Length > 0)
                    {
                        // Sheet-qualified reference tokens are cut from the end backward, so
                        // earlier token positions stay valid. Formulas that differ only in sheet
                        // prefixes then hash alike.
                        var sheetRefs = CellReferenceParser.Tokenize(cellFormula);
                        for (var ii = sheetRefs.Count - 1; ii >= 0; ii--)
                        {
                            if (sheetRefs[ii].Kind == FormulaTokenKind.SheetReference || sheetRefs[ii].Kind == FormulaTokenKind.SheetReferenceWithSpace)
                            {
                                cellFormula = cellFormula.Remove(sheetRefs[ii].Position, sheetRefs[ii].Text.Length);
                            }
                        }

                        if (cellFormula.Length > 0)
                            value = cellFormula.GetHashCode();
                    }
                    else
                    {
                        var rawCellValue = wrkbk.GetRawCellValue(sheetName, j, i);
                        if (rawCellValue.Length > 0)
                            value = rawCellValue.GetHashCode();
                    }

                    arr[j] = value;
                }

                // A column counts only if its distinct count strictly beats the best so far.
                var dCount = arr.Distinct().Count();
                if (dCount > maximumDistinctRows)
                {
                    maximumDistinctRows = dCount;
                    maximumDistinctColIndex = i;
                }
            }

            return maximumDistinctColIndex;
        }

        /// <summary>
        /// Returns the modified-to-original row map. Mapped columns left of the anchor may seed
        /// each row's hash. Composite keys of 1 to 15 mapped columns from the anchor are then
        /// scored by how many row hashes both sides share. The best width goes to AlignRows. With
        /// no overlap, a single-column alignment is used if it has few breaks, and otherwise the
        /// positional map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private int[] AlignSheetRows(Worksheet originalSheet, Worksheet modifiedSheet, int modifiedColIndex)
        {
            int modifiedSheetRow = 0, modifiedSheetCol = 0, originalSheetCol = 0;
            int originalSheetRow = 0, tempCol = 0, tempRow = 0;
            ModifiedWorkbookObject.GetSheetSize(modifiedSheet.SheetName, ref modifiedSheetRow, ref modifiedSheetCol, ref tempRow, ref tempCol);
            OriginalWorkbookObject.GetSheetSize(originalSheet.SheetName, ref originalSheetRow, ref originalSheetCol, ref tempRow, ref tempCol);

            #region to remove methodIntransparencyComplexity

            int[] arrModifiedColumn = null;
            int[] arrOriginalColumn = null;

            // This is skipped for an anchor of 0 and also for -1, and then no seed arrays are
            // built.
            if (modifiedColIndex > 0)
            {
                // Counts leading modified columns without an original counterpart. The anchor
                // itself comes from mapped columns, so the loop stops at or before it.
                int upVacantCount = 0;

                while (columnMappings[modifiedSheet.GetSheetId()][upVacantCount] < 0)
                {
                    upVacantCount++;
                }

                // This is the number of columns from the first mapped one up to, but not
                // including, the anchor.
                int smallColCount = modifiedColIndex - upVacantCount;

                if (smallColCount > 0)
                {
                    // The lists are paired by position. Unmapped columns in the range carry -1 on
                    // the original side, and ComputeColumnHashes hashes -1 as 0.
                    List<int> columnIndexModified = columnMappings[modifiedSheet.GetSheetId()].Select((x, index) => new { X = x, Index = index }).Where(x => x.Index >= upVacantCount && x.Index < modifiedColIndex).Select(x => x.Index).ToList();
                    List<int> columnIndexOriginal = columnMappings[modifiedSheet.GetSheetId()].Select((x, index) => new { X = x, Index = index }).Where(x => x.Index >= upVacantCount && x.Index < modifiedColIndex).Select(x => x.X).ToList();

                    arrModifiedColumn = ComputeColumnHashes(ModifiedWorkbookObject, modifiedSheet.SheetName, 0, modifiedSheetRow, columnIndexModified, smallColCount, null);

                    arrOriginalColumn = ComputeColumnHashes(OriginalWorkbookObject, originalSheet.SheetName, 0, originalSheetRow, columnIndexOriginal, smallColCount, null);
                }
            }

            // Mapped columns from the anchor onward, as paired lists: modified indexes and their
            // original counterparts, in the same order.
            var columnsToSearchInModified = columnMappings[modifiedSheet.GetSheetId()].Select((x, index) => new { X = x, Index = index }).Where(x => x.Index >= modifiedColIndex && x.X >= 0).Select(x => x.Index).ToList();
            var columnsToSearchInOrigianl = columnMappings[modifiedSheet.GetSheetId()].Select((x, index) => new { X = x, Index = index }).Where(x => x.Index >= modifiedColIndex && x.X >= 0).Select(x => x.X).ToList();
            #endregion to remove methodIntransparencyComplexity

            // Each candidate key width takes the first n columns of these lists, so at most 15
            // widths are tried.
            var expectedNoOfRows = columnsToSearchInModified.Count;

            expectedNoOfRows = Math.Min(expectedNoOfRows, 15);

            // With no mapped columns from the anchor onward, rows are mapped by position.
            if (expectedNoOfRows == 0)
                return CreateFallbackRowMap(originalSheetRow, modifiedSheetRow);     // This means perhaps original's and modfied both have all the vacant columns. hence it is the same sheet. default mapping will work fine.

            var startTime = DateTime.Now;
            int maximumCommonElements = 0;
            int maximumCommonElementsAtRow = 0;

            // Each width hashes every row of both sheets, starting from the seed hashes, and
            // counts the distinct hashes that appear on both sides. The loop stops after 30
            // seconds.
            for (var expectedNoOfRow = 1; expectedNoOfRow <= expectedNoOfRows; expectedNoOfRow++)
            {
                if (DateTime.Now.Subtract(startTime).TotalSeconds > 30) break;
                var valOriginal = ComputeColumnHashes(OriginalWorkbookObject, originalSheet.SheetName, 0, originalSheetRow, columnsToSearchInOrigianl, expectedNoOfRow, arrOriginalColumn);
                var valModified = ComputeColumnHashes(ModifiedWorkbookObject, modifiedSheet.SheetName, 0, modifiedSheetRow, columnsToSearchInModified, expectedNoOfRow, arrModifiedColumn);
                var val = valOriginal.Intersect(valModified).Count();

                // The comparison is strict, so the smallest width reaching the maximum is kept.
                if (val > maximumCommonElements)
                {
                    maximumCommonElements = val;
                    maximumCommonElementsAtRow = expectedNoOfRow;
                }
            }

            // With some overlap, AlignRows gets the same column lists and seeds as the scoring
            // loop.
            if (maximumCommonElements > 0)
            {
                return AlignRows(originalSheet, modifiedSheet, originalSheetCol, modifiedSheetCol, originalSheetRow, modifiedSheetRow, columnsToSearchInOrigianl, columnsToSearchInModified, maximumCommonElementsAtRow, arrOriginalColumn, arrModifiedColumn);
            }

            //Fallback option, if the above algorithm doesn't match any sequuence
            var initialColmap1 = AlignRows(originalSheet, modifiedSheet, originalSheetCol, modifiedSheetCol, originalSheetRow, modifiedSheetRow, columnsToSearchInOrigianl, columnsToSearchInModified, 1, arrOriginalColumn, arrModifiedColumn);
            // Scores the single-column alignment by counting its breaks.
            var brokenStart = false;
            int startCol = 0;
            int missNumbers = 0;

            // missNumbers grows once for each run of -1 entries and once for each mapped value
            // that is not the successor of the previous one. Example: [0,1,-1,5,6] gives 2, one
            // for the gap and one for the jump to 5.
            for (var i = 0; i < initialColmap1.Length; i++)
            {
                if (initialColmap1[i] == -1)
                {
                    brokenStart = true;
                    continue;
                }
                if (brokenStart)
                    missNumbers++;
                brokenStart = false;

                if (initialColmap1[i] != startCol)
                {
                    missNumbers++;
                    startCol = initialColmap1[i];
                }

                startCol++;
            }

            // A trailing run of -1 is counted here, since no mapped entry follows it.
            if (brokenStart)
                missNumbers++;

            // Accepted when breaks are at most a quarter of the modified rows; for example, 40
            // rows allow 10.
            if (missNumbers <= modifiedSheetRow * 0.25)
                return initialColmap1;
            return CreateFallbackRowMap(originalSheetRow, modifiedSheetRow);
        }

        /// <summary>
        /// Maps the first min(original, modified) indexes to themselves and the rest to -1.
        /// Example: 3 and 5 give [0,1,2,-1,-1].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int[] CreatePartialIdentityMap(int originalSheetCol, int modifiedSheetCol)
        {
            var retVal = new int[modifiedSheetCol];
            for (var k = 0; k < Math.Min(modifiedSheetCol, originalSheetCol); k++)
            {
                retVal[k] = k;
            }
            for (var k = Math.Min(modifiedSheetCol, originalSheetCol); k < modifiedSheetCol; k++)
            {
                retVal[k] = -1;
            }
            return retVal;
        }

        /// <summary>
        /// Gives rows the same positional mapping, used when content gives no usable alignment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int[] CreateFallbackRowMap(int originalRowCount, int modifiedRowCount)
        {
            var retVal = new int[modifiedRowCount];
            for (var k = 0; k < Math.Min(modifiedRowCount, originalRowCount); k++)
            {
                retVal[k] = k;
            }
            for (var k = Math.Min(modifiedRowCount, originalRowCount); k < modifiedRowCount; k++)
            {
                retVal[k] = -1;
            }

            return retVal;
        }

        /// <summary>
        /// Produces one hash per column in [firstColumn, firstColumn+columnCount). Each sums its
        /// cell hashes over rowCount rows from firstRow, and the output is indexed relative to
        /// firstColumn. Negative counts are clamped to 0, which yields an empty array or zero sums.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int[] ComputeRowHashes(OpenXmlDetails wrkbk, string sheetName, int firstColumn, int columnCount, int firstRow, int rowCount)
        {
            if (columnCount < 0)
                columnCount = 0;

            if (rowCount < 00)
                rowCount = 0;

            int[] outputArr = new int[columnCount];
            for (int i = firstColumn; i < firstColumn + columnCount; i++)
            {
                // Each column starts from 0, so an empty column or a zero rowCount gives hash 0.
                long val = 0;
                for (int j = firstRow; j < firstRow + rowCount; j++)
                {
                    long val1 = 0;
                    var value = wrkbk.GetCellFormula(sheetName, j, i);
                    if (value.Length > 0)
                    {
                        var sheetRefs = CellReferenceParser.Tokenize(value);
                        for (var ii = sheetRefs.Count - 1; ii >= 0; ii--)
                        {
                            if (sheetRefs[ii].Kind == FormulaTokenKind.SheetReference || sheetRefs[ii].Kind == FormulaTokenKind.SheetReferenceWithSpace)
                            {
                                value = value.Remove(sheetRefs[ii].Position, sheetRefs[ii].Text.Length);
                            }
                        }
                        if (value.Length > 0)
                            val1 = value.GetHashCode();
                    }
                    else
                    {
                        var value2 = wrkbk.GetRawCellValue(sheetName, j, i);
                        if (value2.Length > 0)
                            val1 = value2.GetHashCode();
                    }

                    // Each cell hash is masked to an unsigned 32-bit value (-1 becomes 0xFFFFFFFF)
                    // before adding. The 56-bit mask keeps the low 32 bits intact, so the result
                    // is the sum modulo 2^32. Addition ignores order, so the same cells in a
                    // different row order give the same hash.
                    val1 &= 0xFFFFFFFFL;
                    val += val1;
                    val &= 0xFFFFFFFFFFFFFF;
                }
                var result = (int)(val & 0xffffffffL);
                outputArr[i - firstColumn] = result;
            }
            return outputArr;
        }

        /// <summary>
        /// Produces one hash per row from fromRow over length rows, summing the cells of the first
        /// columnCount entries of columnIndexes. columnIndexes must hold at least that many
        /// entries. When hashArr is given, each row starts from the entry at the same position,
        /// which adds earlier columns to the key without hashing them again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int[] ComputeColumnHashes(OpenXmlDetails wrkbk, string sheetName, int fromRow, int length, List<int> columnIndexes, int columnCount, int[] hashArr)
        {
            if (columnCount < 00)
                columnCount = 0;

            if (length < 0)
                length = 0;

            int[] outputArr = new int[length];
            for (int i = fromRow; i < fromRow + length; i++)
            {
                long val = 0;

                // Rows past the end of hashArr start from 0. A negative seed is sign-extended, but
                // only its low 32 bits reach the result.
                if (hashArr != null)
                {
                    if (i - fromRow < hashArr.Length)
                        val = hashArr[i - fromRow];
                }

                for (int j = 0; j < columnCount; j++)
                {
                    var cell = columnIndexes[j];
                    long val1 = 0;
                    // A negative column index contributes 0 to the row.
                    if (cell >= 0)
                    {
                        var value = wrkbk.GetCellFormula(sheetName, i, cell);
                        if (value.Length > 0)
                        {
                            var sheetRefs = CellReferenceParser.Tokenize(value);
                            for (var ii = sheetRefs.Count - 1; ii >= 0; ii--)
                            {
                                if (sheetRefs[ii].Kind == FormulaTokenKind.SheetReference || sheetRefs[ii].Kind == FormulaTokenKind.SheetReferenceWithSpace)
                                {
                                    value = value.Remove(sheetRefs[ii].Position, sheetRefs[ii].Text.Length);
                                }
                            }

                            if (value.Length > 0)
                                val1 = value.GetHashCode();
                        }
                        else
                        {
                            var value2 = wrkbk.GetRawCellValue(sheetName, i, cell);
                            if (value2.Length > 0)
                                val1 = value2.GetHashCode();
                        }
                    }

                    val1 &= 0xFFFFFFFFL;
                    val += val1;
                    val &= 0xFFFFFFFFFFFFFF;
                }
                // The result is the low 32 bits of the sum. Column order inside the key does not
                // change it, but the column set does.
                var result = (int)(val & 0xffffffffL);
                outputArr[i - fromRow] = result;
            }
            return outputArr;
        }
    }
}
