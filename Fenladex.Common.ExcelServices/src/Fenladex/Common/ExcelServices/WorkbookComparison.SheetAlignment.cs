/*
 * Pairs each worksheet of the modified workbook with one in the original workbook, drops pairs
 * judged unchanged, and for the rest builds row and column index maps and records added and
 * deleted rows and columns into a change record. MatchWorksheets fills sheetIndexMap and
 * originalToModifiedSheetIndex. FindUnchangedSheets reads the second map to fill excludedSheetIds,
 * and AlignSheets needs both, so the three must run in that order. ComputeSheetAlignment settles
 * disabled, inserted and deleted sheets directly; otherwise it aligns columns from a header row
 * found in each sheet, maps rows, then reports column and row changes.
 */
using System;


using System.Linq;



using System.IO.Packaging;

using System.Drawing.Imaging;

using System.Text.RegularExpressions;

using System.Collections.Generic;

namespace Fenladex.Common.ExcelServices
{
   public partial class WorkbookComparison
   {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
      private void MatchWorksheets()
      {
         // Keyed by modified sheet id; each value is an index into the original Worksheets list,
         // or -1 when no original sheet is paired. Because filtered is built in worksheet order, a
         // filtered index equals an original worksheet index. Add throws if two modified sheets
         // share an id.
         this.sheetIndexMap = new Dictionary<string, int>();

         // Counts how often each first token of an original sheet id occurs, so the second
         // matching pass can avoid ambiguous values. Every sheet id is split on spaces and must
         // yield at least three tokens.
         var sheetCount = new Dictionary<string, int>();

         foreach (var original in this.OriginalWorkbookObject.Worksheets)
         {
            var splat = original.GetSheetId().Split(' ');
            var sn = splat[0];

            if (sheetCount.ContainsKey(sn))
            {
               sheetCount[sn]++;
            }
            else
            {
               sheetCount.Add(sn, 1);
            }
         }

         var filtered = new List<string>();

         foreach (var original in this.OriginalWorkbookObject.Worksheets)
         {
            var splat = original.GetSheetId().Split(' ');
            var sn = splat[0];
            var name = splat[1];
            var relId = splat[2];
            // A first token shared by several original sheets is replaced by "NOSN", so a modified
            // sheet cannot be paired through it. For example, two originals with sn "5" both
            // become "NOSN".
            if (sheetCount[sn] > 1)
            {
               sn = "NOSN";
            }

            filtered.Add(sn + " " + name + " " + relId);
         }

         var used = new List<int>();

         // Matching is greedy in modified-sheet order. A sheet first takes the earliest unused
         // original with the same name token. Only if none exists does it take the earliest unused
         // original with the same sn token. The used list keeps any original from being claimed
         // twice.
         foreach (var modified in this.ModifiedWorkbookObject.Worksheets)
         {
            this.sheetIndexMap.Add(modified.GetSheetId(), -1);

            var splat = modified.GetSheetId().Split(' ');

            for (var i = 0; i < filtered.Count; i++)
            {
               var filteredSplat = filtered[i].Split(' ');

               if (splat[1] == filteredSplat[1] && used.Contains(i) == false)
               {
                  this.sheetIndexMap[modified.GetSheetId()] = i;

                  used.Add(i);

                  break;
               }
            }

            if (this.sheetIndexMap[modified.GetSheetId()] == -1)
            {
               for (var i = 0; i < filtered.Count; i++)
               {
                  var filteredSplat = filtered[i].Split(' ');

                  if (splat[0] == filteredSplat[0] && used.Contains(i) == false)
                  {
                     this.sheetIndexMap[modified.GetSheetId()] = i;

                     used.Add(i);

                     break;
                  }
               }
            }
         }

         // Collects the original indexes that no modified sheet claimed in the two token passes.
         var missingIndexes = new List<int>();

         for (var i = 0; i < filtered.Count; i++)
         {
            missingIndexes.Add(i);
         }

         foreach (var v in this.sheetIndexMap.Values)
         {
            if (missingIndexes.Contains(v))
            {
               missingIndexes.Remove(v);
            }
         }

         // Unclaimed originals are paired by position. Index 0 goes to the first modified sheet if
         // that sheet is unmatched. Index k goes to the modified sheet right after the one mapped
         // to k-1, if that sheet is unmatched. The indexes run in ascending order and the map is
         // updated in place, so a chain can extend. For example, with originals A,B,C and modified
         // A,X,C, B (index 1) goes to X because modified A holds 0.
         foreach (var missingIndex in missingIndexes)
         {
            if (missingIndex == 0)
            {
               if (this.sheetIndexMap[this.ModifiedWorkbookObject.Worksheets[0].GetSheetId()] == -1)
               {
                  this.sheetIndexMap[this.ModifiedWorkbookObject.Worksheets[0].GetSheetId()] = 0;
               }
            }
            else
            {
               for (var i = 0; i < this.ModifiedWorkbookObject.Worksheets.Count; i++)
               {
                  if (this.sheetIndexMap[this.ModifiedWorkbookObject.Worksheets[i].GetSheetId()] == missingIndex - 1)
                  {
                     if (i < this.ModifiedWorkbookObject.Worksheets.Count - 1)
                     {
                        if (this.sheetIndexMap[this.ModifiedWorkbookObject.Worksheets[i + 1].GetSheetId()] == -1)
                        {
                           this.sheetIndexMap[this.ModifiedWorkbookObject.Worksheets[i + 1].GetSheetId()] = missingIndex;
                        }
                     }

                     break;
                  }
               }
            }
         }

         // Inverse lookup keyed by original sheet id, holding the position in the modified
         // Worksheets list, or -1 when unpaired. Add throws if two original sheets share an id.
         this.originalToModifiedSheetIndex = new Dictionary<string, int>();
         foreach (var original in this.OriginalWorkbookObject.Worksheets)
         {
            this.originalToModifiedSheetIndex.Add(original.GetSheetId(), -1);
         }

         foreach (var key in this.sheetIndexMap.Keys)
         {
            var value = this.sheetIndexMap[key];

            if (value >= 0)
            {
               var originalSheetId = this.OriginalWorkbookObject.Worksheets[value].GetSheetId();

               var modifiedSheetId = key;

               // Linear search turns the modified sheet id back into its list position.
               for (var i = 0; i < this.ModifiedWorkbookObject.Worksheets.Count; i++)
               {
                  if (this.ModifiedWorkbookObject.Worksheets[i].GetSheetId() == modifiedSheetId)
                  {
                     this.originalToModifiedSheetIndex[originalSheetId] = i;
                     break;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Excludes any worksheets identified that have not been modified in the current comparison.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void FindUnchangedSheets()
      {
         // Only paired sheets are considered. A pair is excluded when its modified sheet is not
         // audited, or when it is audited and both sheets give equal sheet hash codes. Unpaired
         // sheets are never added.
         this.excludedSheetIds = new List<string>();

         foreach (var worksheet in this.OriginalWorkbookObject.Worksheets)
         {
            var j = this.originalToModifiedSheetIndex[worksheet.GetSheetId()];

            if (j >= 0)
            {
               var modified = this.ModifiedWorkbookObject.Worksheets[j];

               if (this.IsSheetAudited(modified.SheetName))
               {
                  var origCode = this.OriginalWorkbookObject.GetSheetHashCode(worksheet.SheetName);

                  var modiCode = this.ModifiedWorkbookObject.GetSheetHashCode(modified.SheetName);

                  if (origCode == modiCode)
                  {
                     this.excludedSheetIds.Add(modified.GetSheetId());
                  }
               }
               else
               {
                  this.excludedSheetIds.Add(modified.GetSheetId());
               }
            }
         }
      }

      /// <summary>
      /// Visits pairs in original-sheet order and aligns only those that are not excluded and that
      /// IsSheetForcedOrKeyed accepts. Modified sheets with no original partner are not aligned
      /// here. Add throws if columnMappings or rowMappings already hold the id, so these
      /// dictionaries must not carry entries for these sheets from an earlier run.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void AlignSheets(ChangeRecordInfo e)
      {
         var originalWorksheets = this.OriginalWorkbookObject.Worksheets;

         var modifiedWorksheets = this.ModifiedWorkbookObject.Worksheets;

         foreach (var original in originalWorksheets)
         {
            var j = this.originalToModifiedSheetIndex[original.GetSheetId()];

            if (j >= 0)
            {
               var modified = modifiedWorksheets[j];

               if (!this.excludedSheetIds.Contains(modified.GetSheetId()))
               {
                  if (this.IsSheetForcedOrKeyed(modified.SheetName))
                  {
                     // Empty placeholders make sure both entries exist before
                     // ComputeSheetAlignment and its callees read or replace them by indexer.
                     this.columnMappings.Add(modified.GetSheetId(), new int[0]);

                     this.rowMappings.Add(modified.GetSheetId(), new int[0]);

                     this.ComputeSheetAlignment(e, original, modified);

                     ProbeAvailableMemory();
                  }
               }
            }
         }
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void ComputeSheetAlignment(ChangeRecordInfo e, Worksheet orig, Worksheet modi)
      {
         var disabled = false;
         foreach (var disabledRange in this.DisabledRangeDetection)
         {
            // Turns each wildcard entry into a regex. "$" is dropped, metacharacters are escaped,
            // "?" becomes any single character, "*" becomes ".*" and "&" becomes a character
            // class. Dots are escaped before "?" and "*" add their own unescaped dots. For
            // example, "Sheet*.x" becomes "Sheet.*\.x".
            var regexText = disabledRange.Trim()
                                         .Replace("$", String.Empty)
                                         .Replace(".", @"\.")
                                         .Replace("?", ".")
                                         .Replace("*", ".*")
                                         .Replace("[", @"\[")
                                         .Replace("]", @"\]")
                                         .Replace("(", @"\(")
                                         .Replace(")", @"\)")
                                         .Replace("{", @"\{")
                                         .Replace("}", @"\}")
                                         .Replace("-", @"\-")
                                         .Replace("+", @"\+")
                                         .Replace("^", @"\^")
                                         .Replace("&", "[&]");

            // Fixed literal substitutions then widen certain exact escaped fragments into broader
            // patterns. Each one fires only when its exact text is present after the escaping
            // above.
            regexText = regexText.Replace("CM\\-(.*?)\\-[A-Z]+[\\s]+EPD[0-9]+\\-PI[0-9]+\\-", "EPD[0-9]+\\-PI[0-9]+\\-")
                                 .Replace("A004\\-HE\\-", "A004\\-[A-Z0-9]+\\-");

            regexText = regexText.Replace(".*Table[_][0-9]+.*_[0-9]+_[0-9]+", ".*Table_[0-9]+_[0-9]+_[0-9]+")
                                 .Replace("HE_DC15_0309_\\[G\\-Constant\\]_2014\\-07\\-09", "A001\\-D03\\-_00[0-9]_\\[G\\-Constant\\]_20[0-9]+\\-[0-9]+\\-[0-9]+");

            regexText = regexText.Replace("HE_DC15_0309", "A001\\-D03\\-C140003")
                                 .Replace("HE_DC15_3131 - RD__A386_LeanAI", "A004\\-D00\\-C130004");
            // Text that trims to empty is skipped, since it would form an empty group that matches
            // every sheet name.
            if (regexText.Length > 0)
            {
               // The "^\z" alternative matches only an empty name, so an empty sheet name counts
               // as disabled. The grouped part is unanchored and may match anywhere in the name,
               // ignoring case. For example, "Summary*" matches "Old Summary 2".
               var disabledPattern = new Regex("^\\z|(" + regexText + ")", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

               if (disabledPattern.IsMatch(modi.SheetName))
               {
                  disabled = true;

                  break;
               }
            }
         }

         int origSheetHeight = 0;

         int origSheetWidth = 0;

         int modiSheetHeight = 0;

         int modiSheetWidth = 0;

         int temporarySheetHeight = 0, temporarySheetWidth = 0;

         // GetSheetSize fills four values by reference. Only height and width are used here; the
         // two temporary values are overwritten by the second call and then ignored.
         this.ModifiedWorkbookObject.GetSheetSize(modi.SheetName, ref modiSheetHeight, ref modiSheetWidth, ref temporarySheetHeight, ref temporarySheetWidth);

         this.OriginalWorkbookObject.GetSheetSize(orig.SheetName, ref origSheetHeight, ref origSheetWidth, ref temporarySheetHeight, ref temporarySheetWidth);

         // A disabled sheet gets identity maps sized to the larger dimension, and nothing is
         // recorded. For example, 10 original rows against 12 modified rows give row map 0..11.
         if (disabled)
         {
            var rowIndexes = new int[Math.Max(modiSheetHeight, origSheetHeight)];

            for (var i = 0; i < rowIndexes.Length; i++)
            {
               rowIndexes[i] = i;
            }

            this.rowMappings[modi.GetSheetId()] = rowIndexes;

            var columnIndexes = new int[Math.Max(modiSheetWidth, origSheetWidth)];

            for (var i = 0; i < columnIndexes.Length; i++)
            {
               columnIndexes[i] = i;
            }

            this.columnMappings[modi.GetSheetId()] = columnIndexes;

            return;
         }

         // An original of zero size means the sheet was inserted; a modified sheet of zero size
         // means it was deleted. If both are zero, the maps stay empty and nothing is recorded.
         var inserted = origSheetWidth == 0 && origSheetHeight == 0;

         var deleted = modiSheetHeight == 0 && modiSheetWidth == 0;

         if (inserted && deleted)
         {
            this.rowMappings[modi.GetSheetId()] = new int[0];

            this.columnMappings[modi.GetSheetId()] = new int[0];

            return;
         }

         // Deletion is recorded as 1-based inclusive ranges covering every original row and
         // column.
         if (!inserted && deleted)
         {
            this.rowMappings[modi.GetSheetId()] = new int[0];

            this.columnMappings[modi.GetSheetId()] = new int[0];

            this.RecordDeletedRows(e, modi.SheetName, 1, origSheetHeight);

            this.RecordDeletedColumns(e, modi.SheetName, 1, origSheetWidth);

            return;
         }

         // Every row and column of a new sheet maps to -1 (no original). For example, a 5-row by
         // 3-column sheet gets five -1 rows, records rows 1..5 as added, and records columns 1..3
         // as added.
         if (inserted)
         {
            var localIndexes = new int[modiSheetHeight];

            for (var i = 0; i < localIndexes.Length; i++)
            {
               localIndexes[i] = -1;
            }

            this.rowMappings[modi.GetSheetId()] = localIndexes;

            this.RecordAddedRows(e, modi.SheetName, 1, modiSheetHeight);

            localIndexes = new int[modiSheetWidth];

            for (var i = 0; i < localIndexes.Length; i++)
            {
               localIndexes[i] = -1;
            }

            this.columnMappings[modi.GetSheetId()] = localIndexes;

            this.RecordAddedColumns(e, modi.SheetName, 1, modiSheetWidth);

            return;
         }

         // ReportColumnChanges reads both columnMappings and rowMappings, so it runs after
         // AlignColumns and MapSheetRows have replaced the placeholders.
         this.AlignColumns(orig, modi);

         this.MapSheetRows(orig, modi);

         this.ReportColumnChanges(e, orig, modi);

         this.ReportRowChanges(e, orig, modi);
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void AlignColumns(Worksheet orig, Worksheet modi)
      {
         int modiSheetHeight = 0;

         int modiSheetWidth = 0;

         int origSheetHeight = 0;

         int origSheetWidth = 0;

         int temporarySheetHeight = 0, temporarySheetWidth = 0;

         this.ModifiedWorkbookObject.GetSheetSize(modi.SheetName, ref modiSheetHeight, ref modiSheetWidth, ref temporarySheetHeight, ref temporarySheetWidth);

         this.OriginalWorkbookObject.GetSheetSize(orig.SheetName, ref origSheetHeight, ref origSheetWidth, ref temporarySheetHeight, ref temporarySheetWidth);

         // Equal widths give identity maps in both directions with no header search. A paired
         // insertion and deletion that leaves the width unchanged is therefore mapped as identity.
         // The same array instance is stored in both dictionaries, so changing one changes the
         // other.
         if (modiSheetWidth == origSheetWidth)
         {
            var sameIndexes = new int[modiSheetWidth];

            for (var i = 0; i < modiSheetWidth; i++)
            {
               sameIndexes[i] = i;
            }

            this.columnMappings[modi.GetSheetId()] = sameIndexes;

            this.originalColumnMap[orig.GetSheetId()] = sameIndexes;

            return;
         }

         var origHeaderIndex = 0;

         var modiHeaderIndex = 0;

         // FindHeaderRow picks, within the first 20 original rows, the row with the most distinct
         // cell values. Its length equals the original width, so it is empty only when that width
         // is zero.
         var origHeader = FindHeaderRow(this.OriginalWorkbookObject, orig.SheetName, 20, ref origHeaderIndex);

         // Starting at zero means a candidate must score above zero to be chosen. Otherwise
         // modiHeaderIndex stays 0.
         var bestScore = 0;

         if (origHeader.Length > 0)
         {
            var probes = 0;

            var r = 0;

            // Scans modified rows from the top, skipping empty rows through GetRowHashes, for at
            // most 200 non-empty probes. It keeps the row scoring best against the original
            // header, and a score of int.MaxValue ends the scan at once.
            while (r < modiSheetHeight && probes < 200)
            {
               var foundRow = 0;

               var candidate = GetRowHashes(this.ModifiedWorkbookObject, modi.SheetName, r, ref foundRow);

               probes++;

               var score = ComputeSequenceSimilarity(origHeader, candidate);

               if (score > bestScore)
               {
                  bestScore = score;

                  modiHeaderIndex = foundRow;

                  if (bestScore == int.MaxValue)
                  {
                     break;
                  }
               }

               // When no non-empty row remains, foundRow stays equal to r, so the scan still
               // advances by one row.
               r = foundRow + 1;
            }
         }

         // The reverse pass matches the modified sheet's most varied row against original rows.
         // Because bestScore carries over, it must beat the first pass, and a win replaces both
         // header indexes together.
         if (bestScore != int.MaxValue)
         {
            var modiHeaderRow = 0;

            var modiHeader = FindHeaderRow(this.ModifiedWorkbookObject, modi.SheetName, 20, ref modiHeaderRow);

            if (modiHeader.Length > 0)
            {
               var probes = 0;

               var r = 0;

               while (r < origSheetHeight && probes < 200)
               {
                  var foundRow = 0;

                  origHeader = GetRowHashes(this.OriginalWorkbookObject, orig.SheetName, r, ref foundRow);

                  probes++;

                  var score = ComputeSequenceSimilarity(origHeader, modiHeader);

                  if (score > bestScore)
                  {
                     bestScore = score;

                     origHeaderIndex = foundRow;

                     modiHeaderIndex = modiHeaderRow;

                     if (bestScore == int.MaxValue)
                     {
                        break;
                     }
                  }

                  r = foundRow + 1;
               }
            }
         }

         // The result is indexed by modified column and holds the original column index, or -1.
         var alignment = this.ComputeSequenceAlignment(orig, modi, origHeaderIndex, modiHeaderIndex);

         this.columnMappings[modi.GetSheetId()] = alignment;

         // Builds the inverse map indexed by original column. Targets outside the original width
         // are ignored, and a later modified column overwrites an earlier one with the same
         // target. For example, alignment [0,-1,1] with original width 2 gives [0,2].
         var reverseIndexes = new int[origSheetWidth];

         for (var i = 0; i < origSheetWidth; i++)
         {
            reverseIndexes[i] = -1;
         }

         for (var i = 0; i < alignment.Length; i++)
         {
            if (alignment[i] >= 0 && alignment[i] < reverseIndexes.Length)
            {
               reverseIndexes[alignment[i]] = i;
            }
         }

         this.originalColumnMap[orig.GetSheetId()] = reverseIndexes;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void ReportColumnChanges(ChangeRecordInfo e, Worksheet orig, Worksheet modi)
      {
         int modiSheetHeight = 0;

         int modiSheetWidth = 0;

         int origSheetHeight = 0;

         int origSheetWidth = 0;

         int modiTemporaryHeight = 0, modiTemporaryWidth = 0;

         int origTemporaryHeight = 0, origTemporaryWidth = 0;

         this.ModifiedWorkbookObject.GetSheetSize(modi.SheetName, ref modiSheetHeight, ref modiSheetWidth, ref modiTemporaryHeight, ref modiTemporaryWidth);

         this.OriginalWorkbookObject.GetSheetSize(orig.SheetName, ref origSheetHeight, ref origSheetWidth, ref origTemporaryHeight, ref origTemporaryWidth);

         var columnMap = this.columnMappings[modi.GetSheetId()];

         var rowMap = this.rowMappings[modi.GetSheetId()];

         var extendedMap = columnMap;

         // When the map is shorter than the modified temporary width, it is extended. Original
         // columns beyond the last mapped one are marked used if they hold a value or formula in a
         // row that appears in the row map.
         if (columnMap.Length < modiTemporaryWidth)
         {
            var usedColumns = new Dictionary<int, int>();

            var lastColumn = columnMap.Max();

            for (var c = lastColumn + 1; c < origSheetWidth; c++)
            {
               for (var r = 0; r < origSheetHeight; r++)
               {
                  if (rowMap.Contains(r))
                  {
                     var value = this.OriginalWorkbookObject.GetRawCellValue(orig.SheetName, r, c);

                     var formula = this.OriginalWorkbookObject.GetCellFormula(orig.SheetName, r, c);

                     if (value.Length > 0 || formula.Length > 0)
                     {
                        usedColumns.Add(c, 0);

                        break;
                     }
                  }
               }
            }

            extendedMap = new int[modiTemporaryWidth];

            Array.Copy(columnMap, extendedMap, columnMap.Length);

            // Each extra modified column takes the next original column after lastColumn that is
            // not used, or -1 once past the original temporary width. For example, map [0,1],
            // modified temporary width 4, original temporary width 5 and used {2} give [0,1,3,4].
            for (var i = columnMap.Length; i < modiTemporaryWidth; i++)
            {
               do
               {
                  lastColumn++;
               }
               while (usedColumns.ContainsKey(lastColumn) && lastColumn < origTemporaryWidth);

               extendedMap[i] = lastColumn < origTemporaryWidth ? lastColumn : -1;
            }
         }

         // A trailing run of -1 is replaced by consecutive values after the last mapped entry,
         // bounded by the original temporary width. For example, [0,-1,-1] becomes [0,1,2].
         if (extendedMap[extendedMap.Length - 1] == -1)
         {
            var index = extendedMap.Length;

            do
            {
               if (index <= 0)
               {
                  break;
               }

               index--;
            }
            while (extendedMap[index] == -1);

            var lastValue = extendedMap[index];

            while (++index < origTemporaryWidth && index < extendedMap.Length)
            {
               extendedMap[index] = ++lastValue;
            }
         }

         var allColumns = new int[origTemporaryWidth];

         for (var i = 0; i < origTemporaryWidth; i++)
         {
            allColumns[i] = i;
         }

         // Except removes duplicates and keeps the ascending order of allColumns, so this lists,
         // in order, original columns that no modified column maps to.
         var deletedColumns = allColumns.Except(extendedMap).ToArray();

         // Consecutive deleted indexes are grouped into runs, and each run is recorded once as a
         // 1-based inclusive range. For example, [2,3,7] records columns 3..4 and 8..8.
         var position = 0;

         while (position < deletedColumns.Length)
         {
            var start = position;

            position++;

            while (position < deletedColumns.Length && deletedColumns[position] == deletedColumns[position - 1] + 1)
            {
               position++;
            }

            this.RecordDeletedColumns(e, modi.SheetName, deletedColumns[start] + 1, deletedColumns[position - 1] + 1);
         }

         var current = 0;

         // Each run of -1 is recorded as added columns. Here current is the exclusive 0-based end,
         // so start+1..current is the 1-based inclusive range. For example, [0,-1,-1,1] records
         // 2..3.
         while (current < extendedMap.Length)
         {
            if (extendedMap[current] == -1)
            {
               var start = current;

               do
               {
                  current++;
               }
               while (current < extendedMap.Length && extendedMap[current] == -1);

               this.RecordAddedColumns(e, modi.SheetName, start + 1, current);
            }
            else
            {
               current++;
            }
         }
      }

      /// <summary>
      /// Returns cell hashes for the first row at or after startRow that has any non-empty raw
      /// value, and sets foundRow to that row. If no such row exists, it returns an empty array and
      /// foundRow stays at startRow. Empty cells hash to 0. String hash codes are not guaranteed to
      /// stay the same across processes, so these values are only compared within one run.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private static int[] GetRowHashes(OpenXmlDetails openXmlInfo, string worksheetName, int startRow, ref int foundRow)
      {
         int worksheetHeight = 0, worksheetWidth = 0, limitOne = 0, limitTwo = 0;

         openXmlInfo.GetSheetSize(worksheetName, ref worksheetHeight, ref worksheetWidth, ref limitOne, ref limitTwo);

         foundRow = startRow;

         var colCount = worksheetWidth;

         var rowCount = worksheetHeight;

         var row = new int[colCount];

         var empty = true;

         for (var r = startRow; r < rowCount; r++)
         {
            for (var c = 0; c < colCount; c++)
            {
               // The row buffer is reused for each scanned row, so every cell is reset before
               // reading.
               row[c] = 0;
               var value = openXmlInfo.GetRawCellValue(worksheetName, r, c);

               if (value.Length > 0)
               {
                  row[c] = value.GetHashCode();

                  empty = false;
               }
            }

            if (empty == false)
            {
               foundRow = r;

               break;
            }
         }

         if (empty == false)
         {
            return row;
         }

         return new int[0];
      }

      /// <summary>
      /// Scans the first min(height, rowsLimit) rows and returns a copy of the first row with the
      /// most distinct hashes; empty cells count together as the single value 0. For example, cells
      /// "a","","b" score 3. With no rows scanned, it returns all zeros and seekIndex stays -1.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private static int[] FindHeaderRow(OpenXmlDetails openXmlInfo, string worksheetName, int rowsLimit, ref int seekIndex)
      {
         int worksheetHeight = 0, worksheetWidth = 0, temporarySheetHeight = 0, temporarySheetWidth = 0;

         openXmlInfo.GetSheetSize(worksheetName, ref worksheetHeight, ref worksheetWidth, ref temporarySheetHeight, ref temporarySheetWidth);

         var mostVaried = -1;

         seekIndex = -1;

         var colCount = worksheetWidth;

         var rowCount = worksheetHeight;

         var row = new int[colCount];

         var mostVariedRow = new int[colCount];

         for (var r = 0; r < Math.Min(rowCount, rowsLimit); r++)
         {
            for (var c = 0; c < colCount; c++)
            {
               var value = openXmlInfo.GetRawCellValue(worksheetName, r, c);

               if (value.Length > 0)
               {
                  row[c] = value.GetHashCode();
               }
               else
               {
                  row[c] = 0;
               }
            }

            var diff = row.Distinct().Count();

            if (diff > mostVaried)
            {
               mostVaried = diff;

               seekIndex = r;

               // A copy is needed because row is overwritten on the next iteration.
               Array.Copy(row, mostVariedRow, colCount);
            }
         }

         return mostVariedRow;
      }

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private int[] ComputeSequenceAlignment(Worksheet orig, Worksheet modi, int prevIdx, int nextIdx)
      {
         int worksheetHeightModified = 0, worksheetWidthModified = 0, temporarySheetHeight = 0, temporarySheetWidth = 0;

         int worksheetWidth = 0, worksheetHeight = 0;

         this.ModifiedWorkbookObject.GetSheetSize(modi.SheetName, ref worksheetHeightModified, ref worksheetWidthModified, ref temporarySheetHeight, ref temporarySheetWidth);

         this.OriginalWorkbookObject.GetSheetSize(orig.SheetName, ref worksheetHeight, ref worksheetWidth, ref temporarySheetHeight, ref temporarySheetWidth);

         // The number of rows below both header rows, capped at 100, bounds the window sizes
         // tried. prevIdx and nextIdx are the original and modified header rows.
         var limit = Math.Min((worksheetHeight - prevIdx), (worksheetHeightModified - nextIdx));
         limit = Math.Min(limit, 100);

         if (limit == 0)
         {
            return CreatePartialIdentityMap(worksheetWidth, worksheetWidthModified);
         }

         var startTime = DateTime.Now;

         var maxMatches = 0;

         var bestOffset = 0;

         // Tries window sizes from 1 to limit under a 30-second wall-clock budget. It counts
         // distinct hash values common to both windows and keeps the smallest size that reaches
         // the highest count. For example, if sizes 3 and 5 both give 4 matches, 3 is kept.
         for (var offset = 1; offset <= limit; offset++)
         {
            if (DateTime.Now.Subtract(startTime).TotalSeconds > 30)
            {
               break;
            }

            var originalRows = ComputeRowHashes(this.OriginalWorkbookObject, orig.SheetName, 0, worksheetWidth, prevIdx, offset);

            var modifiedRows = ComputeRowHashes(this.ModifiedWorkbookObject, modi.SheetName, 0, worksheetWidthModified, nextIdx, offset);

            var currMatches = originalRows.Intersect(modifiedRows).Count();

            if (currMatches > maxMatches)
            {
               maxMatches = currMatches;

               bestOffset = offset;
            }
         }

         if (maxMatches > 0)
         {
            return this.AlignColumns(orig, modi, worksheetWidth, worksheetWidthModified, worksheetHeight, worksheetHeightModified, prevIdx, nextIdx, bestOffset);
         }

         // With no common rows, columns are aligned from the top with window 1. The result is then
         // judged by counting discontinuities.
         var allModified = this.AlignColumns(orig, modi, worksheetWidth, worksheetWidthModified, worksheetHeight, worksheetHeightModified, 0, 0, 1);

         var wasNegative = false;

         var changes = 0;

         var matchedIdx = 0;

         // Each run of -1 adds one change, and each jump away from the expected next original
         // index adds one. For example, [0,1,-1,5,6] counts the gap and the jump to 5, giving 2
         // changes. Against width 5 the limit is 1.25, so that map is rejected.
         for (var i = 0; i < allModified.Length; i++)
         {
            if (allModified[i] == -1)
            {
               wasNegative = true;

               continue;
            }

            if (wasNegative)
            {
               changes++;
            }

            wasNegative = false;

            if (allModified[i] != matchedIdx)
            {
               changes++;

               matchedIdx = allModified[i];
            }

            matchedIdx++;
         }

         // A run of -1 at the end of the map still counts as one change.
         if (wasNegative)
         {
            changes++;
         }

         // Another check if any comparisons here are necessary or should we just use a sequential comparison:
         if (changes <= (worksheetWidthModified * 0.25))
         {
            return allModified;
         }

         return CreatePartialIdentityMap(worksheetWidth, worksheetWidthModified);
      }
   }
}
