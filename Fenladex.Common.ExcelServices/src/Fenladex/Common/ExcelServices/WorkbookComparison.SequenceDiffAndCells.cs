/*
 * Aligns the rows of an original and a modified worksheet, then compares their formulas and
 * constant values cell by cell and adds change records. AlignRows builds a map from each modified
 * row to an original row or -1 in three passes. The first pass pairs equal row hashes and then
 * removes crossings. The second matches each unmapped run inside the gap left by its mapped
 * neighbours, using recursive longest-common-run matching (MatchSegmentIndexes, ComputeDiffIndexes
 * and the two run finders). The third fills what is left, either by position or by the best
 * row-content offset. The Record* methods add range records and store 0-based indexes per sheet
 * name in shared dictionaries; CompareFormulas and CompareCellValues read the deleted ones, along
 * with rowMappings and columnMappings keyed by sheet id, and CompareSheets drives them for each
 * sheet found in both workbooks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using Fenladex.Common.AuditItems;

namespace Fenladex.Common.ExcelServices
{
    public partial class WorkbookComparison
    {
        /// <summary>
        /// Returns an array indexed by modified row whose entry is the matched original row, or -1
        /// when the row is taken as inserted. Every original row is claimed by at most one modified
        /// row, and entries that are not -1 keep their order through the passes, since each gap
        /// fill stays inside the bounds set by its mapped neighbours. The third pass indexes
        /// originalColumnIndexes[0] and modifiedColumnIndexes[0], so both lists need an element
        /// when a gap has more modified rows than free original rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private int[] AlignRows(Worksheet originalWorksheet, Worksheet modifiedWorksheet,
                                int originalLastCol, int modifiedLastCol,
                                int originalLastRow, int modifiedLastRow,
                                List<int> originalColumnIndexes, List<int> modifiedColumnIndexes,
                                int maxCellsToList, int[] originalArrayToSkip, int[] modifiedArrayToSkip)
        {
            // One hash per row, from row 0 up to the last row, built over the listed columns; the
            // skip arrays go to ComputeColumnHashes unchanged, and rows are compared through these
            // values only.
            var originalIndexes = ComputeColumnHashes(OriginalWorkbookObject, originalWorksheet.SheetName, 0, originalLastRow,
                                                originalColumnIndexes, maxCellsToList, originalArrayToSkip);
            var modifiedIndexes = ComputeColumnHashes(ModifiedWorkbookObject, modifiedWorksheet.SheetName, 0, modifiedLastRow,
                                            modifiedColumnIndexes, maxCellsToList, modifiedArrayToSkip);

            // The array lengths come from the last-row values, so each hash array needs at least
            // that many entries.
            var originalArrayLength = originalLastRow;
            var modifiedArrayLength = modifiedLastRow;

            // get common values between the two sheets
            var commonIndices = originalIndexes.Intersect(modifiedIndexes).ToDictionary(v => v);

            // initialize modified to original mapping variables
            var indexMappingDictionary = new Dictionary<int, int>();
            // originalToModified holds, for each modified row, its original row;
            // indexMappingDictionary records which original rows are already claimed.
            // commonIndices comes from Intersect, which yields distinct values, so its
            // ToDictionary cannot hit a duplicate key; it only makes the lookup below quick.
            var originalToModified = new int[modifiedArrayLength];
            for (var i = 0; i < modifiedArrayLength; ++i)
            {
                originalToModified[i] = -1;
                var val = modifiedIndexes[i];
                if (commonIndices.ContainsKey(val))
                {
                    // Linear scan for the first unclaimed original row with the same hash, so
                    // repeated hashes pair off in order: if modified rows 3 and 8 and original
                    // rows 2 and 7 all hash alike, row 3 gets 2 and row 8 gets 7.
                    for (var j = 0; j < originalArrayLength; ++j)
                    {
                        if (originalIndexes[j] == val)
                        {
                            if (indexMappingDictionary.ContainsKey(j))
                            {
                                continue;
                            }
                            indexMappingDictionary.Add(j, 0);
                            originalToModified[i] = j;
                            break;
                        }
                    }
                }
            }
            // Greedy pairing can cross (modified 0 to original 5, modified 1 to original 2).
            // Dropping crossings keeps mapped entries strictly increasing, which the gap bounds
            // below depend on.
            EnforceIncreasingOrder(ref originalToModified);

            // Rebuilds the claimed set from the surviving pairs only, so rows freed by
            // EnforceIncreasingOrder can be claimed again; the survivors are strictly increasing,
            // so no key repeats.
            indexMappingDictionary = originalToModified.Where(j => j != -1).ToDictionary(j => j);

            // Second pass: sweeps until one full sweep assigns nothing new, because a partly
            // filled run can leave smaller runs whose bounds only then become tight.
            var changeFound = true;
            while (changeFound)
            {
                changeFound = false;
                for (var i = 0; i < modifiedArrayLength; ++i)
                {
                    if (originalToModified[i] == -1) // cell has no matching cell in original
                    {
                        // Walks to the end of the run of unmapped rows; after the decrement j is
                        // the last unmapped row of the run, and j + 1 is mapped or past the end.
                        var j = i + 1;
                        while (j < modifiedArrayLength && originalToModified[j] == -1)
                        {
                            ++j;
                        }

                        --j;

                        // The window is the original rows strictly between the neighbours'
                        // matches, or the sheet edges. Example: entry 2 holds 4, rows 3 to 5 are
                        // -1 and entry 6 holds 9, so the window is original rows 5 to 8.
                        var originalMinIndex = 0;
                        var originalMaxIndex = originalArrayLength - 1;

                        if (i > 0)
                        {
                            originalMinIndex = originalToModified[i - 1] + 1;
                        }

                        if (j < modifiedArrayLength - 1)
                        {
                            originalMaxIndex = originalToModified[j + 1] - 1;
                        }

                        // Matches modified rows i..j against the window; entry k of the result
                        // belongs to modified row i + k. A window with no rows (neighbours on
                        // adjacent original rows) gives an empty result.
                        var tempOriginalToModified = MatchSegmentIndexes(modifiedIndexes, originalIndexes,
                                                                                i, j - i + 1, originalMinIndex,
                                                                                originalMaxIndex - originalMinIndex + 1);
                        if (tempOriginalToModified.Length > 0 && tempOriginalToModified.Max() != -1)
                        {
                            for (var k = 0; k < j - i + 1; ++k)
                            {
                                var indexValue = tempOriginalToModified[k];
                                // An original row already claimed is not reused, so a run may be
                                // filled only partly and the rest waits for the next sweep.
                                if (indexValue >= 0 && !indexMappingDictionary.ContainsKey(indexValue))
                                {
                                    indexMappingDictionary.Add(indexValue, 0);
                                    originalToModified[i + k] = indexValue;
                                    changeFound = true;
                                }
                            }
                        }

                        // Resumes after the run; the loop's increment lands on j + 1, which is
                        // mapped, so each run is handled once per sweep.
                        i = j;
                    }
                }
            }
            // Third pass: the gaps the diff could not fill are assigned by position, or by the
            // offset whose row contents overlap most.
            for (var modifiedCounter = 0; modifiedCounter < modifiedArrayLength; ++modifiedCounter)
            {
                if (originalToModified[modifiedCounter] == -1)
                {
                    var startMissingSeqIndex = modifiedCounter;
                    var endMissingSeqIndex = modifiedCounter + 1;
                    while (endMissingSeqIndex < modifiedArrayLength && originalToModified[endMissingSeqIndex] == -1)
                    {
                        ++endMissingSeqIndex;
                    }
                    --endMissingSeqIndex;

                    // Despite the names, prev and next are the first and last free original rows
                    // between the mapped neighbours, the same bounds the second pass used.
                    var prevModifiedMappedIndex = 0;
                    if (startMissingSeqIndex > 0)
                    {
                        prevModifiedMappedIndex = originalToModified[startMissingSeqIndex - 1] + 1;
                    }

                    var nextModifiedMappedIndex = originalArrayLength - 1;
                    if (endMissingSeqIndex < modifiedArrayLength - 1)
                    {
                        nextModifiedMappedIndex = originalToModified[endMissingSeqIndex + 1] - 1;
                    }

                    // Equal counts on both sides map one to one. Example: entry 3 holds 10, rows 4
                    // to 6 are -1 and entry 7 holds 14, so prev is 11, next is 13, both
                    // differences are 2, and rows 4, 5 and 6 get 11, 12 and 13.
                    if ((endMissingSeqIndex - startMissingSeqIndex) == (nextModifiedMappedIndex - prevModifiedMappedIndex))
                    {
                        var counter = 0;
                        for (var i = startMissingSeqIndex; i <= endMissingSeqIndex; ++i)
                        {
                            if (!indexMappingDictionary.ContainsKey(prevModifiedMappedIndex + counter))
                            {
                                indexMappingDictionary.Add((prevModifiedMappedIndex + counter), 0);
                                originalToModified[i] = prevModifiedMappedIndex + counter;
                            }
                            ++counter;
                        }
                    }
                    else if (((endMissingSeqIndex - startMissingSeqIndex) > (nextModifiedMappedIndex - prevModifiedMappedIndex)) && (endMissingSeqIndex - startMissingSeqIndex) >= 0 && (nextModifiedMappedIndex - prevModifiedMappedIndex) >= 0)
                    {
                        // Here the run has more modified rows than there are free original rows,
                        // and both spans are non-negative. Every row of the window is placed, and
                        // the offset is picked by content. Hashes are built for each free original
                        // row and each modified row in the run.
                        var originalRowHashes = new List<int[]>();
                        for (var i = prevModifiedMappedIndex; i <= nextModifiedMappedIndex; ++i)
                        {
                            // Hashes for a single row, starting at the first listed column, with
                            // the width argument capped at 100.
                            originalRowHashes.Add(ComputeRowHashes(OriginalWorkbookObject, originalWorksheet.SheetName,
                                                  originalColumnIndexes[0],
                                                  Math.Min(
                                                          originalLastCol -
                                                          originalColumnIndexes[0] - 1,
                                                          100), i, 1)
                            );
                        }
                        var modifiedRowHashes = new List<int[]>();
                        for (var i = startMissingSeqIndex; i <= endMissingSeqIndex; ++i)
                        {
                            modifiedRowHashes.Add(ComputeRowHashes(ModifiedWorkbookObject, modifiedWorksheet.SheetName,
                                                  modifiedColumnIndexes[0],
                                                  Math.Min(
                                                          modifiedLastCol - modifiedColumnIndexes[0] -
                                                          1, 100), i, 1)
                                );
                        }
                        var maxIndexOfMatchingSubSequence = -1;
                        var countOfMaxMatchingSequence = -1;
                        // The number of offsets is the run length minus the window length plus
                        // one. Example: 5 modified rows and 3 original rows give offsets 0, 1 and
                        // 2, and offset i pairs original row j with modified row i + j.
                        for (var i = 0; i < (modifiedRowHashes.Count - (originalRowHashes.Count - 1)); ++i)
                        {
                            int countOfCurrentSequence;
                            var countOfMatchingSeq = 0;
                            for (var j = 0; j < originalRowHashes.Count; ++j)
                            {
                                int startSeqIndex1 = 0, startSeqIndex2 = 0;
                                // probability that two indexes will match if they overlap completely is virtually zero
                                // to make things simpler, let's just send in the whole length of the index string as the length of the subsequence
                                countOfCurrentSequence = FindLongestMatchingRun(
                                                            modifiedRowHashes[i + j], originalRowHashes[j], 0,
                                                            modifiedRowHashes[i + j].Length, 0,
                                                            originalRowHashes[j].Length, ref startSeqIndex1, ref startSeqIndex2);
                                // The score of an offset is the sum, over the paired rows, of the
                                // longest common run of cell hashes; the start positions it
                                // returns are not used.
                                countOfMatchingSeq += countOfCurrentSequence;
                            }
                            // Strict greater-than keeps the earliest offset on a tie. Scores start
                            // at -1 and are never negative, so the first offset always sets a
                            // valid start row.
                            if (countOfMatchingSeq > countOfMaxMatchingSequence)
                            {
                                countOfMaxMatchingSequence = countOfMatchingSeq;
                                maxIndexOfMatchingSubSequence = i + startMissingSeqIndex;
                            }
                        }

                        // Lays the original window over the chosen block in order; modified rows
                        // of the run outside the block stay -1, which marks them inserted.
                        var counter = 0;
                        for (var i = maxIndexOfMatchingSubSequence; i < maxIndexOfMatchingSubSequence + originalRowHashes.Count; ++i)
                        {
                            if (!indexMappingDictionary.ContainsKey((prevModifiedMappedIndex + counter)))
                            {
                                indexMappingDictionary.Add((prevModifiedMappedIndex + counter), 0);
                                originalToModified[i] = prevModifiedMappedIndex + counter;
                            }
                            ++counter;
                        }
                    }

                    // Skips past the run. Gaps with fewer modified rows than free original rows,
                    // or with crossing bounds, are left -1.
                    modifiedCounter = endMissingSeqIndex;
                }
            }
            return originalToModified;
        }

        // replaces values with -1 so that the remaining values in the array
        // are in ascending order
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EnforceIncreasingOrder(ref int[] origArray)
        {
            // Checks first whether the non-negative entries already rise strictly; the repair
            // below only runs on the first violation found.
            var length = origArray.Length;
            var needToFix = false;
            var lastValue = -1;
            for (var i = 0; i < length; i++)
            {
                if (origArray[i] >= 0)
                {
                    if (origArray[i] <= lastValue)
                    {
                        needToFix = true;
                        break;
                    }
                    lastValue = origArray[i];
                }
            }

            if (needToFix)
            {
                // Forward greedy: keeps an entry only if it is above the last kept one. The count
                // includes entries that were already -1, since -1 is never above the start value
                // of -1.
                var origArray1 = new int[length];
                lastValue = -1;
                var array1Length = 0;
                for (var i = 0; i < length; ++i)
                {
                    if (origArray[i] > lastValue)
                    {
                        origArray1[i] = origArray[i];
                        lastValue = origArray[i];
                    }
                    else
                    {
                        origArray1[i] = -1;
                        ++array1Length;
                    }
                }
                // Backward greedy: keeps a non-negative entry only if it is below the last kept
                // one on its right.
                var origArray2 = new int[length];
                lastValue = int.MaxValue;
                var array2Length = 0;
                for (var i = length - 1; i >= 0; --i)
                {
                    if (origArray[i] >= 0 && origArray[i] < lastValue)
                    {
                        origArray2[i] = origArray[i];
                        lastValue = origArray[i];
                    }
                    else
                    {
                        origArray2[i] = -1;
                        ++array2Length;
                    }
                }
                // Keeps the variant with fewer -1 entries, and the backward one on a tie. Example:
                // [0, 5, 1, 2] becomes [0, 5, -1, -1] forward (two drops) and [0, -1, 1, 2]
                // backward (one drop), so the backward one is kept.
                if (array1Length < array2Length)
                {
                    for (var j = 0; j < length; ++j)
                    {
                        // Writes element by element into the array passed in, so the caller's
                        // array holds the result.
                        origArray[j] = origArray1[j];
                    }
                }
                else
                {
                    for (var j = 0; j < length; ++j)
                    {
                        origArray[j] = origArray2[j];
                    }
                }
            }
        }

        /// <summary>
        /// Returns, for each element of array1's window, an index into the whole of array2 found by
        /// ComputeDiffIndexes. AlignRows passes the modified hashes as array1 and the original
        /// hashes as array2, so each result names an original row. A window with zero or negative
        /// length on either side returns an empty array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int[] MatchSegmentIndexes(int[] array1, int[] array2, int array1StartIndex, int array1Length,
                                                        int array2StartIndex, int array2Length)
        {
            if (array1Length <= 0 || array2Length <= 0)
            {
                return new int[0];
            }
            // The names cross over: values1 is array2's window and values2 is array1's. Both
            // become nullable because ComputeDiffIndexes takes nullable arrays; these ints are
            // never null.
            var values1 = array2.Where(
                (v, i1) => i1 >= array2StartIndex && i1 <= (array2StartIndex + array2Length - 1))
                                .Select(v => (int?)v).ToArray();

            var values2 = array1.Where(
                (v, i1) => i1 >= array1StartIndex && i1 <= (array1StartIndex + array1Length - 1))
                                .Select(v => (int?)v).ToArray();

            var temp_result = ComputeDiffIndexes(values2, values1, 0, values2.Length, 0, values1.Length);
            // ComputeDiffIndexes indexes the slice from 0, so adding array2StartIndex turns those
            // positions into indexes of the whole array.
            return temp_result.Select(v => v + array2StartIndex).ToArray();
        }

        /// <summary>
        /// Divide and conquer: finds the longest common run in the current windows, maps it element
        /// to element, then recurses on the parts before and after it. The result has array1Length
        /// entries; an entry is an index into array2, or -1. Example: [A, B, C] against [X, A, B,
        /// C] finds the run at 0 and 1, no moving match exists, and both side windows are empty, so
        /// the result is [1, 2, 3].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int[] ComputeDiffIndexes(int?[] array1, int?[] array2, int array1StartIndex, int array1Length,
                                                   int array2StartIndex, int array2Length)
        {
            if (array1Length <= 0 || array2Length <= 0)
            {
                return new int[0];
            }
            // Every entry starts at -1, so elements in no run remain unmatched.
            var map1ToMap2 = new int[array1Length].ToArray().Select(item => -1). // for each item, the value at that index is -1
                                                     ToArray();
            int endIdxOfS1 = 0, endIdxOfS2 = 0;
            // Despite the names, the ref outputs are the start positions of the run in each array.
            var length = FindLongestNullableRun(array1, array2, array1StartIndex, array1Length,
                                                               array2StartIndex, array2Length, 
                                                               ref endIdxOfS1, ref endIdxOfS2);
            if (length > 0)
            {
                var match = true;
                // When array2's copy of the run lies further right, this checks whether array2 has
                // the same values at array1's own positions, and if so uses them, so an unmoved
                // block maps to itself. Example: [A, B] against [A, B, A, B] first finds the copy
                // at 2; positions 0 and 1 also match, so the run maps to 0.
                if (endIdxOfS2 > endIdxOfS1)
                {
                    // comparing cells that "moved" from right to left, probably didnt really change
                    match = true;
                    for (var i = 0; i < length; ++i)
                    {
                        var obj1 = array1[i + endIdxOfS1];
                        var obj2 = array2[i + endIdxOfS1];
                        if (obj1 != obj2)
                        {
                            match = false;
                            break;
                        }
                    }
                    if (match)
                    {
                        endIdxOfS2 = endIdxOfS1;
                    }
                }
                // idx1 is where the run starts within this call's map; the stored values are
                // absolute indexes into array2.
                var idx1 = endIdxOfS1 - array1StartIndex;
                for (var i = 0; i < length; ++i)
                {
                    map1ToMap2[i + idx1] = i + endIdxOfS2;
                }
                // The left call covers the elements before the run in both arrays and the right
                // call those after it, so matches found there cannot cross the run.
                var arr1 = ComputeDiffIndexes(array1, array2, array1StartIndex, endIdxOfS1 - array1StartIndex, array2StartIndex,
                                         endIdxOfS2 - array2StartIndex);
                var arr2 = ComputeDiffIndexes(array1, array2, endIdxOfS1 + length, array1StartIndex + array1Length - (endIdxOfS1 + length),
                    endIdxOfS2 + length, array2StartIndex + array2Length - (endIdxOfS2 + length));
                // The left results fill the map before idx1 and the right results follow the run,
                // matching the windows the recursive calls were given.
                if (arr1.Length > 0)
                {
                    for (var i = 0; i < arr1.Length; ++i)
                    {
                        map1ToMap2[i] = arr1[i];
                    }
                }
                if (arr2.Length > 0)
                {
                    for (var i = 0; i < arr2.Length; ++i)
                    {
                        map1ToMap2[idx1 + length + i] = arr2[i];
                    }
                }
            }
            return map1ToMap2;
        }

        /// <summary>
        /// Finds the longest contiguous run common to both windows with a one-row table; a null in
        /// originalArray matches any value. Returns the run length and sets both start positions,
        /// which stay -1 with a length of 0 when nothing matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int FindLongestNullableRun(int?[] originalArray, int?[] modifiedArray, int originalArrayStartIndex, int originalArrayLength,
                                                                 int modifiedArrayStartIndex, int modifiedArrayLength,
                                                                 ref int originalArrayLongestSubStringStartPos,
                                                                 ref int modifiedArrayLongestSubStringStartPos)
        {
            originalArrayLongestSubStringStartPos = -1;
            modifiedArrayLongestSubStringStartPos = -1;
            var len = 0;
            // Slot k + 1 holds the length of the run ending at the current original element and
            // modified element start + k; slot 0 stays 0, so no run reaches back past the window
            // start.
            var lenMatrix = new int[modifiedArrayLength + 1];
            for (var i = originalArrayStartIndex; i < originalArrayStartIndex + originalArrayLength; i++)
            {
                var currentValue = originalArray[i];
                // j runs downward so that slot j - start still holds the previous original
                // element's value when it is read. Example: original [1, 2] against modified [0,
                // 1, 2] gives 1 at slot 2, then 2 at slot 3, so the length is 2 with starts 0 and
                // 1.
                for (var j = (modifiedArrayStartIndex + modifiedArrayLength - 1); j >= modifiedArrayStartIndex; j--)
                {
                    if (!currentValue.HasValue || (modifiedArray[j] == currentValue))
                    {
                        var temp = lenMatrix[j - modifiedArrayStartIndex] + 1;
                        lenMatrix[j - modifiedArrayStartIndex + 1] = temp;
                        // Strict greater-than keeps the first longest run: the earliest original
                        // position, and within it the highest modified position.
                        if (temp > len)
                        {
                            len = temp;
                            originalArrayLongestSubStringStartPos = i - len + 1;
                            modifiedArrayLongestSubStringStartPos = j - len + 1;
                        }
                    }
                    else
                    {
                        lenMatrix[j - modifiedArrayStartIndex + 1] = 0;
                    }
                }
            }
            return len;
        }

        /// <summary>
        /// Same one-row longest-common-run search as FindLongestNullableRun, but only equal values
        /// match; AlignRows uses the length to score how well two rows' cell hashes overlap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int FindLongestMatchingRun(int[] originalArray, int[] modifiedArray, int originalArrayStartIndex, int originalArrayLength,
                                                                int modifiedArrayStartIndex, int modifiedArrayLength,
                                                                ref int originalArrayLongestSubStringStartPos,
                                                                ref int modifiedArrayLongestSubStringStartPos)
        {
            originalArrayLongestSubStringStartPos = -1;
            modifiedArrayLongestSubStringStartPos = -1;
            var len = 0;
            var lenMatrix = new int[modifiedArrayLength + 1];
            for (var i = originalArrayStartIndex; i < originalArrayStartIndex + originalArrayLength; i++)
            {
                var currentValue = originalArray[i];
                for (var j = (modifiedArrayStartIndex + modifiedArrayLength - 1); j >= modifiedArrayStartIndex; j--)
                {
                    if ((modifiedArray[j] == currentValue))
                    {
                        var temp = lenMatrix[j - modifiedArrayStartIndex] + 1;
                        lenMatrix[j - modifiedArrayStartIndex + 1] = temp;
                        if (temp > len)
                        {
                            len = temp;
                            originalArrayLongestSubStringStartPos = i - len + 1;
                            modifiedArrayLongestSubStringStartPos = j - len + 1;
                        }
                    }
                    else
                    {
                        lenMatrix[j - modifiedArrayStartIndex + 1] = 0;
                    }
                }
            }
            return len;
        }

        /// <summary>
        /// Adds a row-range record, then stores the 0-based indexes beginIndex - 1 to endIndex - 1
        /// under the sheet name; rows 3 to 5 are stored as 2, 3 and 4. If beginIndex is above
        /// endIndex the record is still added but no index is stored. Repeated calls append, so an
        /// index can appear more than once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecordAddedRows(ChangeRecordInfo changes, string sheetName, int beginIndex,
                                                     int endIndex)
        {
            changes.GetRecordList().Add(new ChangeRowRangeAdded(sheetName, beginIndex, endIndex));
            var indices = new List<int>();
            for (var rowIndex = beginIndex - 1; rowIndex <= endIndex - 1; ++rowIndex)
            {
                indices.Add(rowIndex);
            }
            if (!addedRowIndexes.ContainsKey(sheetName))
            {
                addedRowIndexes.Add(sheetName, new List<int>());
            }
            addedRowIndexes[sheetName].AddRange(indices);
        }

        /// <summary>
        /// Same as RecordAddedRows for columns: adds the record, then appends the 0-based indexes
        /// beginIndex - 1 to endIndex - 1 to addedColumnIndexes under the sheet name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecordAddedColumns(ChangeRecordInfo changes, string sheetName, int beginIndex,
                                                     int endIndex)
        {
            changes.GetRecordList().Add(new ChangeColumnRangeAdded(sheetName, beginIndex, endIndex));
            var indices = new List<int>();
            for (var columnIndex = beginIndex - 1; columnIndex <= endIndex - 1; ++columnIndex)
            {
                indices.Add(columnIndex);
            }
            if (!addedColumnIndexes.ContainsKey(sheetName))
            {
                addedColumnIndexes.Add(sheetName, new List<int>());
            }
            addedColumnIndexes[sheetName].AddRange(indices);
        }

        /// <summary>
        /// Adds a deleted-row record and stores the 0-based indexes under the sheet name;
        /// CompareFormulas and CompareCellValues check these lists to report what the deleted rows
        /// held.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecordDeletedRows(ChangeRecordInfo changes, string sheetName, int beginIndex,
                                                      int endIndex)
        {
            changes.GetRecordList().Add(new ChangeRowRangeDeleted(sheetName, beginIndex, endIndex));
            var indices = new List<int>();
            for (var rowIndex = beginIndex - 1; rowIndex <= endIndex - 1; ++rowIndex)
            {
                indices.Add(rowIndex);
            }
            if (!deletedRowIndexes.ContainsKey(sheetName))
            {
                deletedRowIndexes.Add(sheetName, new List<int>());
            }
            deletedRowIndexes[sheetName].AddRange(indices);
        }

        /// <summary>
        /// Adds a deleted-column record and stores the 0-based indexes under the sheet name;
        /// CompareFormulas and CompareCellValues read the list for each column of their audit
        /// regions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecordDeletedColumns(ChangeRecordInfo changes, string sheetName, int beginIndex,
                                                       int endIndex)
        {
            changes.GetRecordList().Add(new ChangeColumnRangeDeleted(sheetName, beginIndex, endIndex));
            var indices = new List<int>();
            for (var columnIndex = beginIndex - 1; columnIndex <= endIndex - 1; ++columnIndex)
            {
                indices.Add(columnIndex);
            }
            if (!deletedColumnIndexes.ContainsKey(sheetName))
            {
                deletedColumnIndexes.Add(sheetName, new List<int>());
            }
            deletedColumnIndexes[sheetName].AddRange(indices);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareSheets(ChangeRecordInfo changes)
        {
            var originalWorkbookSheets = OriginalWorkbookObject.Worksheets;
            var modifiedWorkbookSheets = ModifiedWorkbookObject.Worksheets;
            foreach (var modifiedSheet in modifiedWorkbookSheets)
            {
                // sheetIndexMap turns a sheet id into a position in the original workbook's
                // sheets; a negative value means the sheet is missing there, and then nothing is
                // compared.
                var sheetIndex = sheetIndexMap[modifiedSheet.GetSheetId()];

                // only process sheet if sheet exists in both original and modified
                if (sheetIndex >= 0)
                {
                    var originalSheet = originalWorkbookSheets[sheetIndex];
                    // An excluded sheet skips the cell comparisons but still goes on to the
                    // key-item check below.
                    if (!excludedSheetIds.Contains(modifiedSheet.GetSheetId()))
                    {
                        // The sheet name must be in AuditedSheets with a value of true; a missing
                        // name counts as not audited.
                        if (AuditedSheets.ContainsKey(modifiedSheet.SheetName) && AuditedSheets[modifiedSheet.SheetName])
                        {
                            CompareFormulas(changes, originalSheet, modifiedSheet);                            
                            CompareCellValues(changes, originalSheet, modifiedSheet);
                            CompareWorksheetCells(changes, originalSheet, modifiedSheet);
                            ProbeAvailableMemory();
                        }
                    }
                    // Key items are evaluated for any sheet found in both workbooks, whatever its
                    // audit or exclusion state.
                    if (ContainsKeyItems(modifiedSheet.SheetName))
                    {
                        EvaluateKeyItems(changes, originalSheet, modifiedSheet);
                        ProbeAvailableMemory();
                    }
                }
            }                   
        }

        /// <summary>
        /// Reports formula changes inside the modified sheet's formula audit regions. It reads
        /// rowMappings and columnMappings for the modified sheet's id, so both need an entry for
        /// that id. Cells inside named pivot regions are not reported. When enabled, formulas in
        /// deleted rows and columns of the original are reported as deleted first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void CompareFormulas(ChangeRecordInfo changes, Worksheet originalSheet, Worksheet modifiedSheet)
        {
            var modifiedSheedLastCol = 0;
            var modifiedSheedLastRow = 0;

            var originalSheetLastCol = 0;
            var originalSheetLastRow = 0;

            var lastRows = 0;
            var lastColumns = 0;

            // lastRows and lastColumns are shared scratch for both calls; their values are not
            // used afterwards.
            ModifiedWorkbookObject.GetSheetSize(modifiedSheet.SheetName, ref modifiedSheedLastRow, ref modifiedSheedLastCol, ref lastRows, ref lastColumns);
            OriginalWorkbookObject.GetSheetSize(originalSheet.SheetName, ref originalSheetLastRow, ref originalSheetLastCol, ref lastRows, ref lastColumns);

            // Region edges are treated as 1-based with an exclusive right and bottom edge: Left 2
            // and Right 5 give 0-based columns 1 to 3.
            var sheetRanges = GetAuditRegionScans(AuditItemType.GeneralFormula, modifiedSheet, modifiedSheedLastRow, modifiedSheedLastCol);
            var rangeNames = BuildPivotRegions(modifiedSheet);
            foreach (var temp in sheetRanges)
            {
                // process contents of deleted rows and columns if enabled
                if (ProcessContentsOfDeletedRowsAndColumns)
                {
                    // process deleted columns
                    var dictionaryOfHandledPoints = new Dictionary<Point, int>();
                    // The points dictionary above stops a cell at a deleted row and deleted column
                    // crossing from being reported twice within one region. The region's column
                    // position is checked against the deleted list as it stands, and that same
                    // index is read in the original sheet.
                    for (var modifiedColumn = (int)temp.Left - 1; modifiedColumn < (int)temp.Right - 1; ++modifiedColumn)
                    {
                        if (deletedColumnIndexes.ContainsKey(modifiedSheet.SheetName) && deletedColumnIndexes[modifiedSheet.SheetName].Contains(modifiedColumn))
                        {
                            // examine entire column
                            for (var originalRow = 0; originalRow < originalSheetLastRow; ++originalRow)
                            {
                                // Despite the variable name, this formula is read from the
                                // original workbook, over every row of the original's used area.
                                var modifiedFormula = OriginalWorkbookObject.GetCellFormula(originalSheet.SheetName, originalRow, modifiedColumn);
                                var point = new Point(modifiedColumn, originalRow);
                                if (modifiedFormula.Length > 0 && !dictionaryOfHandledPoints.ContainsKey(point))
                                {
                                    // The old value is the original formula, the new value is
                                    // empty, and the cell reference carries the deleted marker.
                                    changes.GetRecordList().Add(new ChangeCellFormulaChanged(modifiedSheet.SheetName, OpenXmlDetails.PointToA1Ref(point) + " : " + "Value has been deleted", modifiedFormula, ""));
                                    dictionaryOfHandledPoints.Add(point, 1);
                                }
                            }
                        }
                    }

                    // process deleted rows
                    for (var modifiedRow = (int)temp.Top - 1; modifiedRow < (int)temp.Bottom - 1;++modifiedRow)
                    {
                        // Same handling for deleted rows: the whole used width of the original
                        // sheet is read at that row index, and points already reported for a
                        // deleted column are skipped.
                        if (deletedRowIndexes.ContainsKey(modifiedSheet.SheetName) && deletedRowIndexes[modifiedSheet.SheetName].Contains(modifiedRow))
                        {
                            // examine entire row
                            for (var originalColumn = 0; originalColumn < originalSheetLastCol; ++originalColumn)
                            {
                                var modifiedFormula = OriginalWorkbookObject.GetCellFormula(originalSheet.SheetName, modifiedRow, originalColumn);
                                var point = new Point(originalColumn, modifiedRow);
                                if (modifiedFormula.Length > 0 && !dictionaryOfHandledPoints.ContainsKey(point))
                                {
                                    changes.GetRecordList().Add(new ChangeCellFormulaChanged(modifiedSheet.SheetName, OpenXmlDetails.PointToA1Ref(point) + " : " + "Value has been deleted", modifiedFormula, ""));
                                    dictionaryOfHandledPoints.Add(point, 1);
                                }
                            }
                        }
                    }
                }

            
                // process by point
                for (var modifiedColumn = (int)temp.Left - 1; modifiedColumn < (int)temp.Right - 1; ++modifiedColumn)
                {
                    for (var modifiedRow = (int)temp.Top - 1; modifiedRow < (int)temp.Bottom - 1; ++modifiedRow)
                    {
                        // Maps the modified position to the original one through the per-sheet
                        // arrays; a position past the array's end counts as -1, meaning no
                        // original cell.
                        var originalRowIndex = modifiedRow < rowMappings[modifiedSheet.GetSheetId()].Length ? rowMappings[modifiedSheet.GetSheetId()][modifiedRow] : -1;
                        var originalColIndex = modifiedColumn < columnMappings[modifiedSheet.GetSheetId()].Length ? columnMappings[modifiedSheet.GetSheetId()][modifiedColumn] : -1;
                        var modifiedFormula = "";
                        // Outside the modified sheet's used area the formula stays empty rather
                        // than being read.
                        if (modifiedRow < modifiedSheedLastRow
                            && modifiedColumn < modifiedSheedLastCol)
                        {
                            modifiedFormula = ModifiedWorkbookObject.GetCellFormula(modifiedSheet.SheetName, modifiedRow, modifiedColumn);
                        }
                        var originalFormula = "";
                        if (originalRowIndex >= 0 && originalColIndex >= 0
                            && originalRowIndex < originalSheetLastRow && originalColIndex < originalSheetLastCol)
                        {
                            originalFormula = OriginalWorkbookObject.GetCellFormula(originalSheet.SheetName, originalRowIndex, originalColIndex);
                        }
                        // Cells with no formula on either side are skipped.
                        if ((modifiedFormula.Length > 0) || (originalFormula.Length > 0))
                        {
                            // An unmapped cell is only reported when
                            // ProcessContentsOfInsertedRowsAndColumns is set. The length test
                            // settles most differences before the ordinal, case-sensitive
                            // comparison.
                            if ((ProcessContentsOfInsertedRowsAndColumns || (originalRowIndex >= 0 && originalColIndex >= 0))
                                && ((modifiedFormula.Length != originalFormula.Length) || (string.Compare(modifiedFormula, originalFormula, StringComparison.Ordinal) != 0)))
                            {
                                var rangeNameToUse = "";
                                // Contains takes the 1-based column, then the row; a cell inside
                                // any named pivot region produces no record.
                                foreach (var range in rangeNames)
                                {
                                    if (range.Value.Contains(modifiedColumn + 1, modifiedRow + 1))
                                    {
                                        rangeNameToUse = range.Key;
                                        break;
                                    }
                                }
                                if (rangeNameToUse.Length == 0)
                                {
                                    // Point stores the column as X and the row as Y, which is the
                                    // order PointToA1Ref is given.
                                    var point = new Point(modifiedColumn, modifiedRow);
                                    changes.GetRecordList().Add(new ChangeCellFormulaChanged(
                                                                modifiedSheet.SheetName, OpenXmlDetails.PointToA1Ref(point),
                                                                originalFormula,
                                                                modifiedFormula
                                                                ));
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Reports changes to constant (non-formula) cell values in the modified sheet's constant
        /// audit regions. It uses the same region walk, pivot exclusion and row and column mappings
        /// as CompareFormulas. Each record carries the raw values, the data types, the formatted
        /// values and the modified workbook's Date1904 flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void CompareCellValues(ChangeRecordInfo changes, Worksheet originalSheet, Worksheet modifiedSheet)
        {
            var modifiedSheedLastCol = 0;
            var modifiedSheedLastRow = 0;

            var originalSheetLastCol = 0;
            var originalSheetLastRow = 0;

            var lastRows = 0;
            var lastColumns = 0;

            ModifiedWorkbookObject.GetSheetSize(modifiedSheet.SheetName, ref modifiedSheedLastRow, ref modifiedSheedLastCol, ref lastRows, ref lastColumns);
            OriginalWorkbookObject.GetSheetSize(originalSheet.SheetName, ref originalSheetLastRow, ref originalSheetLastCol, ref lastRows, ref lastColumns);

            var sheetRanges = GetAuditRegionScans(AuditItemType.GeneralConstants, modifiedSheet, modifiedSheedLastRow, modifiedSheedLastCol);
            var rangeNames = BuildPivotRegions(modifiedSheet);
            foreach (var temp in sheetRanges)
            {

                // process contents of deleted rows and columns if enabled
                if (ProcessContentsOfDeletedRowsAndColumns)
                {
                    // process deleted columns
                    var dictionaryOfHandledPoints = new Dictionary<Point, int>();
                    for (var modifiedColumn = (int)temp.Left - 1; modifiedColumn < (int)temp.Right - 1; ++modifiedColumn)
                    {
                        if (deletedColumnIndexes.ContainsKey(modifiedSheet.SheetName) && deletedColumnIndexes[modifiedSheet.SheetName].Contains(modifiedColumn))
                        {
                            // examine entire column
                            for (var originalRow = 0; originalRow < originalSheetLastRow; ++originalRow)
                            {
                                // In this branch every read is from the original workbook,
                                // whatever the variable names say; cells holding a formula are
                                // skipped here because CompareFormulas reports them.
                                var modifiedDataType = CellDataType.None;
                                var modifiedFormula = OriginalWorkbookObject.GetCellFormula(originalSheet.SheetName, originalRow, modifiedColumn);
                                var modifiedValue = OriginalWorkbookObject.GetRawCellValue(originalSheet.SheetName, originalRow, modifiedColumn);
                                var point = new Point(modifiedColumn, originalRow);
                                if (modifiedFormula.Length == 0 && modifiedValue.Length > 0 && !dictionaryOfHandledPoints.ContainsKey(point))
                                {
                                    var modifiedFormattedValue = OriginalWorkbookObject.GetCellValue(originalSheet.SheetName, originalRow, modifiedColumn, ref modifiedDataType);
                                    // The original's raw value, type and formatted text are the
                                    // old side, and the new side is empty.
                                    changes.GetRecordList().Add(new ChangeEnteredCellValueChanged(modifiedSheet.SheetName, OpenXmlDetails.PointToA1Ref(point) + " : " + "Value has been deleted", modifiedValue, "", modifiedDataType.ToString(), "", modifiedFormattedValue, "", ModifiedWorkbookObject.Date1904));
                                    dictionaryOfHandledPoints.Add(point, 1);
                                }
                            }
                        }
                    }

                    // process deleted rows
                    for (var modifiedRow = (int)temp.Top - 1; modifiedRow < (int)temp.Bottom - 1; ++modifiedRow)
                    {
                        if (deletedRowIndexes.ContainsKey(modifiedSheet.SheetName) && deletedRowIndexes[modifiedSheet.SheetName].Contains(modifiedRow))
                        {
                            // examine entire row
                            for (var originalColumn = 0; originalColumn < originalSheetLastCol; ++originalColumn)
                            {
                                // Same as the column case, for each original column along a
                                // deleted row; the shared points dictionary keeps crossing cells
                                // to one record.
                                var modifiedDataType = CellDataType.None;
                                var modifiedFormula = OriginalWorkbookObject.GetCellFormula(originalSheet.SheetName, modifiedRow, originalColumn);
                                var modifiedValue = OriginalWorkbookObject.GetRawCellValue(originalSheet.SheetName, modifiedRow, originalColumn);
                                var point = new Point(originalColumn, modifiedRow);
                                if (modifiedFormula.Length == 0 && modifiedValue.Length > 0 && !dictionaryOfHandledPoints.ContainsKey(point))
                                {
                                    var modifiedFormattedValue = OriginalWorkbookObject.GetCellValue(originalSheet.SheetName, modifiedRow, originalColumn, ref modifiedDataType);
                                    changes.GetRecordList().Add(new ChangeEnteredCellValueChanged(modifiedSheet.SheetName, OpenXmlDetails.PointToA1Ref(point) + " : " + "Value has been deleted", modifiedValue, "", modifiedDataType.ToString(), "", modifiedFormattedValue, "", ModifiedWorkbookObject.Date1904));
                                    dictionaryOfHandledPoints.Add(point, 1);
                                }
                            }
                        }
                    }
                }
                // Per-cell comparison over the region, mapping each modified position to its
                // original row and column.
                for (var modifiedColumn = (int)temp.Left - 1; modifiedColumn < (int)temp.Right - 1; ++modifiedColumn)
                {
                    for (var modifiedRow = (int)temp.Top - 1; modifiedRow < (int)temp.Bottom - 1; ++modifiedRow)
                    {
                        var originalRowIndex = modifiedRow < rowMappings[modifiedSheet.GetSheetId()].Length ? rowMappings[modifiedSheet.GetSheetId()][modifiedRow] : -1;
                        var originalColIndex = modifiedColumn < columnMappings[modifiedSheet.GetSheetId()].Length ? columnMappings[modifiedSheet.GetSheetId()][modifiedColumn] : -1;
                        var modifiedDataType = CellDataType.None;
                        var modifiedFormula = "";
                        if (modifiedRow < modifiedSheedLastRow
                            && modifiedColumn < modifiedSheedLastCol)
                        {
                            modifiedFormula = ModifiedWorkbookObject.GetCellFormula(modifiedSheet.SheetName, modifiedRow, modifiedColumn);
                        }

                        // Only cells with no formula in the modified sheet are compared here; a
                        // formula cell is left to CompareFormulas.
                        if (modifiedFormula.Length == 0)
                        {
                            if (ProcessContentsOfInsertedRowsAndColumns || (originalRowIndex >= 0 && originalColIndex >= 0))
                            {
                                // cell value has been changed
                                var modifiedValue = ModifiedWorkbookObject.GetRawCellValue(modifiedSheet.SheetName, modifiedRow, modifiedColumn);
                                var originalValue = "";
                                // Without a mapped cell inside the original's used area the
                                // original value stays empty, so any non-empty modified value
                                // counts as changed.
                                if (originalRowIndex >= 0 && originalColIndex >= 0
                                    && originalRowIndex < originalSheetLastRow && originalColIndex < originalSheetLastCol)
                                {
                                    originalValue = OriginalWorkbookObject.GetRawCellValue(originalSheet.SheetName, originalRowIndex, originalColIndex);
                                }                                
                                // Both sides empty means nothing to report.
                                if (modifiedValue.Length > 0 || originalValue.Length > 0)
                                {
                                    if ((modifiedValue.Length != originalValue.Length) ||
                                        (string.Compare(modifiedValue, originalValue, StringComparison.Ordinal) != 0))
                                    {
                                        var rangeNameToUse = "";
                                        foreach (var range in rangeNames)
                                        {
                                            if (range.Value.Contains(modifiedColumn + 1, modifiedRow + 1))
                                            {
                                                rangeNameToUse = range.Key;
                                                break;
                                            }
                                        }
                                        if (rangeNameToUse.Length == 0)
                                        {
                                            // Formatted values and data types are fetched only
                                            // once a change is confirmed and outside any pivot
                                            // region; GetCellValue returns the type through its
                                            // ref argument, and the original type stays None when
                                            // there is no mapped cell.
                                            var modifiedFormattedValue = ModifiedWorkbookObject.GetCellValue(modifiedSheet.SheetName, modifiedRow, modifiedColumn, ref modifiedDataType);
                                            var originalDataType = CellDataType.None;
                                            var originalFormattedValue = "";
                                            if (originalRowIndex >= 0 && originalColIndex >= 0
                                                && originalRowIndex < originalSheetLastRow && originalColIndex < originalSheetLastCol)
                                            {
                                                originalFormattedValue = OriginalWorkbookObject.GetCellValue(originalSheet.SheetName, originalRowIndex, originalColIndex, ref originalDataType);
                                            }

                                            var point = new Point(modifiedColumn, modifiedRow);
                                            // The old side (original) comes before the new side
                                            // (modified) for value, type and formatted text.
                                            changes.GetRecordList().Add(new ChangeEnteredCellValueChanged(
                                                                         modifiedSheet.SheetName,
                                                                         OpenXmlDetails.PointToA1Ref(point), originalValue, modifiedValue,
                                                                         originalDataType.ToString(), modifiedDataType.ToString(), originalFormattedValue, modifiedFormattedValue,
                                                                         ModifiedWorkbookObject.Date1904
                                                                         ));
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
