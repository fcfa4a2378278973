#define CODE_ANALYSIS

namespace Fenladex.Common.ExcelServices
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    using Fenladex.Common;
    using Fenladex.Common.AuditItems;
    using Fenladex.Common.ExcelServices.Properties;
    using Fenladex.Common.FileUtils;

    // <summary>
    //   Compares to versions of a Workbook creating lists of changes made,
    //   and provides additional methods for navigating the sheets, cells
    //   and ranges involved
    // </summary>
    // <remarks>
    // <para>
    // The typical application is to set the path of the original version of the Workbook (the 
    // version before the changes) as the 'OriginalVersionPath', set the path of the 
    // modified version of the Workbook as the 'ModifiedVersionPath', then
    // execute the compare by calling the Compare() method.
    // </para>
    // </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class WorkbookComparison
    {
        private const string wildcardToken = "*";

        private const int MaxRowCount = 1048576;

        private const int MaxColumnCount = 16384;

        private IApplication excelApplication;

        private Dictionary<string, int[]> originalRowMap;

        private Dictionary<string, int[]> rowMappings;

        private Dictionary<string, int[]> originalColumnMap;

        private Dictionary<string, int[]> columnMappings;

        private Dictionary<string, int> sheetIndexMap;

        private Dictionary<string, int> originalToModifiedSheetIndex;

        private Dictionary<string, List<int>> addedRowIndexes;

        private Dictionary<string, List<int>> addedColumnIndexes;

        private Dictionary<string, List<int>> deletedRowIndexes;

        private Dictionary<string, List<int>> deletedColumnIndexes;

        private List<string> excludedSheetIds;

        private Dictionary<AuditItemType, Dictionary<string, Region>> regionsByAuditType;

        private Dictionary<AuditItemType, List<ChangeDetails.RegionChange>> ChangesByType;

        private Dictionary<string, bool> AuditedSheets;

        private Dictionary<string, bool> ForcedSheets;

        private string originalVersionPath;

        private string modifiedVersionPath;

        private string originalSourceLocation;

        private string modifiedSourceLocation;

        private Collection<AuditExceptionItem> auditExceptions;

        private Collection<AlertConditionItem> alertConditions;

        private Collection<KeyItem> keyItems;

        private Collection<string> disabledRangeDetection;
        
        private bool processInsertedRowsAndColumns;

        private bool processDeletedRowsAndColumns;

        private bool includeSystemChanges;

        private OpenXmlDetails originalWorkbook;

        private OpenXmlDetails modifiedWorkbook;

        /// <summary>
        /// Initializes a new instance of the WorkbookComparison class
        /// </summary>
        ///  <param name="excelApp">The current instance of the Excel
        /// Applications</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal WorkbookComparison(IApplication excelApp)
        {
            this.addedRowIndexes = new Dictionary<string, List<int>>();
            this.addedColumnIndexes = new Dictionary<string, List<int>>();
            this.deletedRowIndexes = new Dictionary<string, List<int>>();
            this.deletedColumnIndexes = new Dictionary<string, List<int>>();
            this.regionsByAuditType =
                new Dictionary<AuditItemType, Dictionary<string, Region>>();
            this.ChangesByType =
                new Dictionary<AuditItemType, List<ChangeDetails.RegionChange>>();
            this.ForcedSheets = new Dictionary<string, bool>();
            this.AuditedSheets = new Dictionary<string, bool>();

            this.excelApplication = excelApp;

            this.DisabledRangeDetection = new Collection<string>();
            this.AuditExceptions = new Collection<AuditExceptionItem>();
            this.AlertConditions = new Collection<AlertConditionItem>();
            this.KeyItems = new Collection<KeyItem>();
        }

        /// <summary>
        /// Gets or sets the path of the original
        /// version of the Workbook
        /// </summary>
        public string OriginalVersionPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.originalVersionPath;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.originalVersionPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the path of the modified
        /// version of the workbook
        /// </summary>
        public string ModifiedVersionPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.modifiedVersionPath;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.modifiedVersionPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the source location str that is 
        /// to be attached back to the AuditChange instances generated.
        /// Note that this will be ignored if the original workbook
        /// is initialized other than from the path
        /// </summary>
        public string OriginalSourceLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.originalSourceLocation;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.originalSourceLocation = value;
            }
        }

        /// <summary>
        /// Gets or sets the source location for the modified Workbook
        /// </summary>
        public string ModifiedSourceLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.modifiedSourceLocation;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.modifiedSourceLocation = value;
            }
        }

        /// <summary>
        /// Gets exceptions to the general rule. Exceptions are
        /// used last (in the order that they exist in this collection when
        /// change audit items are generated)
        /// </summary>
        public Collection<AuditExceptionItem> AuditExceptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.auditExceptions;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.auditExceptions = value;
            }
        }

        /// <summary>
        /// Gets or sets alert conditions - these are the only ranges that alerts will be
        /// generated for - if there are any alert conditions it is assumed that 
        /// we are generating an alert - this is list of rules, if that rule
        /// matches the range is added, if not it is ignored
        /// </summary>
        public Collection<AlertConditionItem> AlertConditions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.alertConditions;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.alertConditions = value;
            }
        }

        /// <summary>
        /// Gets items that are not scanned for changes
        /// </summary>
        public Collection<KeyItem> KeyItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.keyItems;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.keyItems = value;
            }
        }

        /// <summary>
        /// Gets or sets ranges that are not to be scanned for potential
        /// data dependent audit items in the Workbook
        /// </summary>
        public Collection<string> DisabledRangeDetection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.disabledRangeDetection;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.disabledRangeDetection = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the contents (values and formulas) of the
        /// individual cells in the inserted rows and columns will be 
        /// processed with the same subroutines that are used to detect
        /// changed cell contents. This setting
        /// can produce a large number of audit items
        /// because a row or column insertion can potentially
        /// disrupt all cell values. Default is false.
        /// </summary>
        public bool ProcessContentsOfInsertedRowsAndColumns
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.processInsertedRowsAndColumns;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.processInsertedRowsAndColumns = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the contents (values and formulas) of
        /// the individual cells in the deleted rows and columns will
        /// be processed with the same subroutines that are used to detect
        /// changed cell contents. This setting
        /// can produce a large number of audit items
        /// because a row or column deletion can potentially
        /// disrupt all cell values. Default is false.
        /// </summary>
        public bool ProcessContentsOfDeletedRowsAndColumns
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.processDeletedRowsAndColumns;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.processDeletedRowsAndColumns = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether
        /// to include changes that are system generated.
        /// These are deletions and/or additions of
        /// ranges that result as a by-product of other
        /// inserts and deletes.
        /// </summary>
        public bool IncludeSystemGeneratedChanges
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.includeSystemChanges;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.includeSystemChanges = value;
            }
        }

        /// <summary>
        /// Gets or sets the original version of the workbook
        /// </summary>
        public OpenXmlDetails OriginalWorkbookObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.originalWorkbook;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.originalWorkbook = value;
            }
        }

        /// <summary>
        /// Gets or sets the modified version of the workbook
        /// </summary>
        public OpenXmlDetails ModifiedWorkbookObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.modifiedWorkbook;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.modifiedWorkbook = value;
            }
        }

        #region Capabilities which deligate to the application class

        /// <summary>
        /// Gets or sets the root of the temporary path for
        /// all instances used by the application
        /// </summary>
        public string TempPathRoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.excelApplication.TempPathRoot;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.excelApplication.TempPathRoot = value;
            }
        }

        /// <summary>
        /// Gets or sets DeleteTempPathRootOnClose -
        /// Pass through to the Application object.
        /// </summary>
        public bool DeleteTempPathRootOnClose
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.excelApplication.DeleteTempPathRootOnClose;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.excelApplication.DeleteTempPathRootOnClose = value;
            }
        }

        #endregion

        #region Execution and related methods

        #region Account for Structural Cell Movements - MAIN COMPARE

        /// <summary>
        /// Compares the current instance to the specified original
        /// and modified workbooks, adds actual XML changes as indicated
        /// by the file paths or file-access objects added
        /// </summary>
        /// <returns>The changes detected between the two versions</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChangeRecordInfo Compare()
        {
            try
            {
                if (this.originalRowMap != null)
                {
                    this.originalRowMap.Clear();
                    this.originalRowMap = null;
                }

                if (this.rowMappings != null)
                {
                    this.rowMappings.Clear();
                    this.rowMappings = null;
                }

                if (this.originalColumnMap != null)
                {
                    this.originalColumnMap.Clear();
                    this.originalColumnMap = null;
                }

                if (this.columnMappings != null)
                {
                    this.columnMappings.Clear();
                    this.columnMappings = null;
                }

                if (string.IsNullOrEmpty(this.OriginalVersionPath)
                    && this.OriginalWorkbookObject == null)
                {
                    throw new NotSupportedException(
                        Resources.OrignalWorkbookVersionNotSpecified);
                }

                if (string.IsNullOrEmpty(this.ModifiedVersionPath)
                    && this.ModifiedWorkbookObject == null)
                {
                    throw new NotSupportedException(
                        Resources.ModifiedWorkbookVersionNotSpecified);
                }

                if (this.OriginalWorkbookObject == null)
                {
                    this.OriginalWorkbookObject =
                        this.excelApplication.GetWorkbookDetails(
                        this.OriginalVersionPath,
                        this.OriginalSourceLocation);
                }

                if (this.ModifiedWorkbookObject == null)
                {
                    this.ModifiedWorkbookObject =
                        this.excelApplication.GetWorkbookDetails(
                        this.ModifiedVersionPath,
                        this.ModifiedSourceLocation);
                }

                // Ensure the original and the new version's paths will match
                // If the Temp path root was changed we need to change
                // it on the WOrkbook objects
                this.OriginalWorkbookObject.TempPathRoot =
                    this.excelApplication.TempPathRoot;

                this.ModifiedWorkbookObject.TempPathRoot =
                    this.excelApplication.TempPathRoot;

                // We are not going to clean this up ourselves (let the client do it)
                this.OriginalWorkbookObject.DeleteTempPathRootOnClose = false;

                this.ModifiedWorkbookObject.DeleteTempPathRootOnClose = false;

                ChangeRecordInfo listChanges = new ChangeRecordInfo();

                if ((this.OriginalWorkbookObject != null)
                    && (this.ModifiedWorkbookObject != null))
                {
                    this.ComputeChangedSheets();

                    this.rowMappings =
                        new Dictionary<string, int[]>();

                    this.columnMappings =
                        new Dictionary<string, int[]>();

                    this.originalRowMap =
                        new Dictionary<string, int[]>();
                    this.originalColumnMap =
                        new Dictionary<string, int[]>();

                    this.CompareSheetStructure(listChanges);

                    this.AlignSheets(listChanges);

                    this.CompareSheets(listChanges);

                    this.CompareCellContents(listChanges);

                    this.CompareDefinedNames(listChanges);

                    this.CompareCodeModules(listChanges);

                    this.CompareDataConnections(listChanges);

                    this.CheckRuleViolations(listChanges);

                    this.CollectExternalLinkChanges(listChanges);
                }

                return listChanges;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
            finally
            {
                this.ResetRegions();
            }
        }

        #endregion

        #region Alert Conditions - Scan the values to create new ChangeRecords

        /// <summary>
        /// Gets ChangeRecord instances that represent alerts generated
        /// by the AlertConditions rules, DisabledRangeDetection and
        /// AuditException items
        /// </summary>
        /// <returns>ChangeRecord objects representing the change of 
        /// values in the detected cells requiring an alert condition</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChangeRecordInfo GenerateAlerts()
        {
            Collection<AuditExceptionItem> savedExceptions = new Collection<AuditExceptionItem>();
            foreach (AuditExceptionItem item in this.AuditExceptions)
            {
                savedExceptions.Add(new AuditExceptionItem(item));
            }

            Collection<KeyItem> savedKeyItems = new Collection<KeyItem>();
            foreach (KeyItem item in this.KeyItems)
            {
                savedKeyItems.Add(new KeyItem(item));
            }

            this.KeyItems.Clear();

            try
            {
                this.InitializeAuditExceptions();

                if (this.AlertConditions.Count > 0)
                {
                    return this.Compare();
                }

                return new ChangeRecordInfo();
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(exception.Message, exception);
            }
            finally
            {
                this.AuditExceptions = savedExceptions;
                this.KeyItems = savedKeyItems;
            }
        }

        #endregion
        
        /// <summary>
        /// Gets the new address (when a range is shifted) based
        /// on an address in the original worksheet and worksheet name
        /// </summary>
        /// <param name="sheetName">Name of the sheet</param>
        /// <param name="address">address in the original</param>
        /// <returns>new address of a range shifted</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point GetAdjustedAddressFromOriginal(
            string sheetName,
            Point address)
        {
            Point newAddress = new Point(-1, -1);
            string originalSheetId = string.Empty;

            foreach (Worksheet ws in this.OriginalWorkbookObject.Worksheets)
            {
                if (ws.SheetName.Equals(
                    sheetName,
                    StringComparison.OrdinalIgnoreCase))
                {
                    originalSheetId = ws.GetSheetId();
                    break;
                }
            }

            if (originalSheetId.Length > 0)
            {
                if (address.Y >= 0)
                {
                    if (!this.originalRowMap.ContainsKey(originalSheetId) || this.originalRowMap[originalSheetId].Length == 0)
                    {
                        newAddress.Y = address.Y;
                    }
                    else if (address.Y < this.originalRowMap[originalSheetId].Length)
                    {
                        newAddress.Y =
                            this.originalRowMap[originalSheetId][address.Y];
                    }
                    else
                    {
                        newAddress.Y = address.Y
                            - this.originalRowMap[originalSheetId].Length
                                + 1
                                + this.originalRowMap[originalSheetId][
                                this.originalRowMap[originalSheetId].Length - 1];
                    }
                }

                if (address.X >= 0)
                {
                    if (!this.originalColumnMap.ContainsKey(originalSheetId) || this.originalColumnMap[originalSheetId].Length == 0)
                    {
                        newAddress.X = address.X;
                    }
                    else if (address.X < this.originalColumnMap[originalSheetId].Length)
                    {
                        newAddress.X = this.originalColumnMap[originalSheetId][address.X];
                    }
                    else
                    {
                        newAddress.X = address.X
                            - this.originalColumnMap[originalSheetId].Length
                            + 1
                            + this.originalColumnMap[originalSheetId][
                            this.originalColumnMap[originalSheetId].Length - 1];
                    }
                }
            }

            return newAddress;
        }

        /// <summary>
        /// Gets the new address (when a range is shifted) based
        /// on an address in the modified worksheet and worksheet name
        /// </summary>
        /// <param name="sheetName">Name of the sheet</param>
        /// <param name="address">address in the Modified version</param>
        /// <returns>new address of a range shifted</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point GetAdjustedAddressFromModified(
            string sheetName,
            Point address)
        {
            Point newAddress = new Point(-1, -1);
            string modifiedSheetId = string.Empty;

            foreach (Worksheet ws in this.ModifiedWorkbookObject.Worksheets)
            {
                if (ws.SheetName.Equals(
                    sheetName,
                    StringComparison.OrdinalIgnoreCase))
                {
                    modifiedSheetId = ws.GetSheetId();
                    break;
                }
            }

            if (modifiedSheetId.Length > 0)
            {
                if (address.Y >= 0)
                {
                    if (!this.rowMappings.ContainsKey(modifiedSheetId) || this.rowMappings[modifiedSheetId].Length == 0)
                    {
                        newAddress.Y = address.Y;
                    }
                    else if (address.Y < this.rowMappings[modifiedSheetId].Length)
                    {
                        newAddress.Y =
                            this.rowMappings[modifiedSheetId][address.Y];
                    }
                    else
                    {
                        newAddress.Y = address.Y
                            - this.rowMappings[modifiedSheetId].Length
                                + 1
                            + this.rowMappings[modifiedSheetId][
                                this.rowMappings[modifiedSheetId].Length - 1];
                    }
                }

                if (address.X >= 0)
                {
                    if (!this.columnMappings.ContainsKey(modifiedSheetId) || this.columnMappings[modifiedSheetId].Length == 0)
                    {
                        newAddress.X = address.X;
                    }
                    else if (address.X < this.columnMappings[modifiedSheetId].Length)
                    {
                        newAddress.X =
                            this.columnMappings[modifiedSheetId][address.X];
                    }
                    else
                    {
                        newAddress.X = address.X
                            - this.columnMappings[modifiedSheetId].Length + 1
                            + this.columnMappings[modifiedSheetId][
                            this.columnMappings[modifiedSheetId].Length - 1];
                    }
                }
            }

            return newAddress;
        }

        /// <summary>
        /// Reports the sheets that were renamed, deleted, added
        /// and moved between the original and the modified workbook
        /// </summary>
        /// <param name="changes">The changed list of audit items</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage(
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity")]
        private void CompareSheetStructure(ChangeRecordInfo changes)
        {
            this.MatchWorksheets();
            this.FindUnchangedSheets();

            if (!this.HasRegionContent(AuditItemType.GeneralMetadata))
            {
                return;
            }

            Collection<Worksheet> listOrigSheets = this.OriginalWorkbookObject.Worksheets;
            Collection<Worksheet> listModSheets = this.ModifiedWorkbookObject.Worksheets;

            // Sheets that are common between the two and have been renamed
            int indexMod;
            for (indexMod = 0; indexMod < listModSheets.Count; indexMod++)
            {
                Worksheet wsMod = listModSheets[indexMod];
                if (this.sheetIndexMap[wsMod.GetSheetId()] >= 0)
                {
                    Worksheet wsOrg =
                        listOrigSheets[this.sheetIndexMap[wsMod.GetSheetId()]];
                    if (wsMod.SheetName != wsOrg.SheetName)
                    {
                        changes.GetRecordList().Add(
                            new ChangeSheetRenamed(
                            wsOrg.SheetName,
                            wsMod.SheetName,
                            indexMod + 1));
                    }
                }
            }

            // Report deleted sheets
            int indexOrig;
            for (indexOrig = 0; indexOrig < listOrigSheets.Count; indexOrig++)
            {
                Worksheet wsOrig = listOrigSheets[indexOrig];
                if (this.originalToModifiedSheetIndex[wsOrig.GetSheetId()] < 0)
                {
                    changes.GetRecordList().Add(new ChangeSheetDeleted(wsOrig.SheetName, indexOrig + 1));

                    if (this.ProcessContentsOfDeletedRowsAndColumns)
                    {
                        // Add cell value and cell formula change records
                        // for the sheet
                        this.ReportDeletedSheetCells(changes, wsOrig.SheetName);
                    }
                }
            }

            // Report added sheets
            for (indexMod = 0; indexMod < listModSheets.Count; indexMod++)
            {
                Worksheet wsMod = listModSheets[indexMod];
                if (this.sheetIndexMap[wsMod.GetSheetId()] < 0)
                {
                    changes.GetRecordList().Add(new ChangeSheetAdded(wsMod.SheetName, indexMod + 1));

                    if (this.ProcessContentsOfInsertedRowsAndColumns)
                    {
                        // Add cell value and cell formula change records
                        // for the sheet
                        this.ReportAddedSheetCells(changes, wsMod.SheetName);
                    }
                }
            }

            // Now report moved sheets, start by picking the sheets that
            // still exist in both versions.
            List<int> sheetsInOriginalOrder = new List<int>();
            List<int> sheetsInModifiedOrder = new List<int>();
            for (indexOrig = 0; indexOrig < listOrigSheets.Count; indexOrig++)
            {
                int index =
                    this.originalToModifiedSheetIndex[listOrigSheets[indexOrig].GetSheetId()];
                if (index >= 0)
                {
                    sheetsInOriginalOrder.Add(indexOrig);
                }
            }

            for (indexMod = 0; indexMod < listModSheets.Count; indexMod++)
            {
                int originalIndex = this.sheetIndexMap[listModSheets[indexMod].GetSheetId()];
                if (originalIndex >= 0)
                {
                    sheetsInModifiedOrder.Add(originalIndex);
                }
            }

            // Compute the shift position of each sheet that exists in both versions.
            List<int> shifts = new List<int>();
            for (int i = 0; i < sheetsInModifiedOrder.Count; i++)
            {
                for (int j = 0; j < sheetsInOriginalOrder.Count; j++)
                {
                    if (sheetsInModifiedOrder[i] == sheetsInOriginalOrder[j])
                    {
                        shifts.Add(j - i); // use the shift position to identify the sheets
                        break;
                    }
                }
            }

            // Now deal with the sheets that have been moved.
            // We use the longest shift to move first and adjust
            // toward both directions
            int max = int.MinValue;
            int maxindex = 0;
            while (max != 0)
            {
                if (max != int.MinValue)
                {
                    for (int i = 0; i < sheetsInOriginalOrder.Count; i++)
                    {
                        if (sheetsInModifiedOrder[maxindex] == sheetsInOriginalOrder[i])
                        {
                            // add changes and adjust shift position
                            changes.GetRecordList().Add(new ChangeSheetMoved(
                                listOrigSheets[sheetsInOriginalOrder[i]].SheetName,
                                i + 1,
                                maxindex + 1));
                            shifts[maxindex] = 0;

                            // adjust
                            int amount = System.Math.Abs(max);
                            if (max > 0)
                            {
                                for (int j = maxindex + 1;
                                    j < shifts.Count && amount > 0;
                                    j++)
                                {
                                    if (shifts[j] != 0)
                                    {
                                        shifts[j]++;
                                        amount--;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = maxindex - 1;
                                    j >= 0 && amount > 0;
                                    j--)
                                {
                                    if (shifts[j] != 0)
                                    {
                                        shifts[j]--;
                                        amount--;
                                    }
                                }
                            }

                            break;
                        }
                    }
                }

                // find out the max value
                max = 0;
                maxindex = 0;
                for (int i = 0; i < shifts.Count; i++)
                {
                    if (System.Math.Abs(shifts[i]) > System.Math.Abs(max))
                    {
                        max = shifts[i];
                        maxindex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Adds audit items for all cell values and 
        /// cell formulas of a deleted sheet
        /// </summary>
        /// <param name="changes">List of changes</param>
        /// <param name="sheetName">The name of the deleted sheet</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportDeletedSheetCells(ChangeRecordInfo changes, string sheetName)
        {
            int columnCount = 0;
            int rowCount = 0;
            int lastColumns = 0;
            int lastRows = 0;

            if (this.OriginalWorkbookObject.GetSheetSize(
                sheetName,
                ref rowCount,
                ref columnCount,
                ref lastRows,
                ref lastColumns))
            {
                for (int cIndex = 0; cIndex < columnCount; cIndex++)
                {
                    for (int rIndex = 0; rIndex < rowCount; rIndex++)
                    {
                        CellDataType cType = CellDataType.None;
                        string formula =
                            this.OriginalWorkbookObject.GetCellFormula(sheetName, rIndex, cIndex);
                        string value =
                            this.OriginalWorkbookObject.GetRawCellValue(sheetName, rIndex, cIndex);

                        if ((formula.Length > 0) || (value.Length > 0))
                        {
                            string displayValue =
                                this.OriginalWorkbookObject.GetCellValue(sheetName, rIndex, cIndex, ref cType);

                            if (formula.Length > 0)
                            {
                                changes.GetRecordList().Add(new ChangeCellFormulaChanged(
                                    sheetName,
                                    OpenXmlDetails.PointToA1Ref(new Point(cIndex, rIndex))
                                        + Resources.STRING_DELETED,
                                    formula,
                                    string.Empty));
                            }

                            if ((formula.Length == 0) && (value.Length > 0))
                            {
                                changes.GetRecordList().Add(new ChangeEnteredCellValueChanged(
                                    sheetName,
                                    OpenXmlDetails.PointToA1Ref(new Point(cIndex, rIndex))
                                        + Resources.ENTEREDVALUEREMOVED,
                                    value,
                                    string.Empty,
                                    cType.ToString(),
                                    Resources.DATATYPEDELETED,
                                    displayValue,
                                    string.Empty,
                                    this.OriginalWorkbookObject.Date1904));
                            }

                            if ((formula.Length > 0) && (value.Length > 0))
                            {
                                changes.GetRecordList().Add(new ChangeCalculatedCellValueChanged(
                                    sheetName,
                                    OpenXmlDetails.PointToA1Ref(new Point(cIndex, rIndex))
                                        + Resources.STRING_CALCULATEDVALUEREMOVED,
                                    value,
                                    string.Empty,
                                    cType.ToString(),
                                    Resources.DATATYPEDELETED,
                                    displayValue,
                                    string.Empty,
                                    this.OriginalWorkbookObject.Date1904));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds audit items for all cell values and 
        /// cell formulas of an added sheet
        /// </summary>
        /// <param name="changes">List of changes</param>
        /// <param name="sheetName">The name of the added sheet</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportAddedSheetCells(ChangeRecordInfo changes, string sheetName)
        {
            int columnCount = 0;
            int rowCount = 0;
            int lastColumns = 0;
            int lastRows = 0;

            if (this.ModifiedWorkbookObject.GetSheetSize(
                sheetName,
                ref rowCount,
                ref columnCount,
                ref lastRows,
                ref lastColumns))
            {
                for (int cIndex = 0; cIndex < columnCount; cIndex++)
                {
                    for (int rIndex = 0; rIndex < rowCount; rIndex++)
                    {
                        CellDataType cType = CellDataType.None;
                        string formula =
                            this.ModifiedWorkbookObject.GetCellFormula(sheetName, rIndex, cIndex);
                        string value =
                            this.ModifiedWorkbookObject.GetRawCellValue(sheetName, rIndex, cIndex);

                        if ((formula.Length > 0) || (value.Length > 0))
                        {
                            string displayValue =
                                this.ModifiedWorkbookObject.GetCellValue(sheetName, rIndex, cIndex, ref cType);

                            if (formula.Length > 0)
                            {
                                changes.GetRecordList().Add(new ChangeCellFormulaChanged(
                                    sheetName,
                                    OpenXmlDetails.PointToA1Ref(new Point(cIndex, rIndex)),
                                    string.Empty,
                                    formula));
                            }

                            if ((formula.Length == 0) && (value.Length > 0))
                            {
                                changes.GetRecordList().Add(new ChangeEnteredCellValueChanged(
                                    sheetName,
                                    OpenXmlDetails.PointToA1Ref(new Point(cIndex, rIndex)),
                                    string.Empty,
                                    value,
                                    Resources.ENTEREDVALUEADDED,
                                    cType.ToString(),
                                    string.Empty,
                                    displayValue,
                                    this.ModifiedWorkbookObject.Date1904));
                            }

                            if ((formula.Length > 0) && (value.Length > 0))
                            {
                                changes.GetRecordList().Add(new ChangeCalculatedCellValueChanged(
                                    sheetName,
                                    OpenXmlDetails.PointToA1Ref(new Point(cIndex, rIndex)),
                                    string.Empty,
                                    value,
                                    Resources.CALCULATEDVALUEADDED,
                                    cType.ToString(),
                                    string.Empty,
                                    displayValue,
                                    this.ModifiedWorkbookObject.Date1904));
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
