using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.XPath;
using Fenladex.Common.AuditItems;
using Fenladex.Common.ExcelServices.Properties;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Compares an original workbook with its modified version.
    /// </summary>
    public partial class WorkbookComparison
    {
        #region Public and Internal methods
        #region Audit conditions
        /// <summary>
        /// Add the default audit exceptions also known as audit all conditions
        /// to check changes made to each sheet and workbook object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeAuditExceptions()
        {
            AuditExceptions = new Collection<AuditExceptionItem>();
            List<AuditItemType> exceptions = new List<AuditItemType>();

            exceptions.Add(AuditItemType.GeneralConstants);
            exceptions.Add(AuditItemType.GeneralDataformat);
            exceptions.Add(AuditItemType.GeneralFormula);
            exceptions.Add(AuditItemType.GeneralMetadata);
            exceptions.Add(AuditItemType.GeneralName);
            exceptions.Add(AuditItemType.GeneralRelatedContent);
            exceptions.Add(AuditItemType.GeneralStyle);
            exceptions.Add(AuditItemType.GeneralValue);

            AuditExceptions.Add(
                new AuditExceptionItem(
                    exceptions.AsReadOnly(),
                    Properties.Resources.WorkbookObject,
                    false));

            foreach (AlertConditionItem alertCondition in this.AlertConditions)
            {
                exceptions = new List<AuditItemType>();

                foreach (AuditItemType alertType in alertCondition.AlertTypes)
                {
                    exceptions.Add(alertType);
                }

                AuditExceptions.Add(
                    new AuditExceptionItem(
                        exceptions.AsReadOnly(),
                        alertCondition.Location,
                        alertCondition.GenerateAlert));
            }
        }

        /// <summary>
        /// Process the audit exception.
        /// </summary>
        /// <param name="item">The specific audit exception item.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void ApplyAuditException(AuditExceptionItem item)
        {
            string moduleName = string.Empty;
            string rangeOrAddress = string.Empty;

            string auditScope = item.Location.Trim();
            string[] scopes = auditScope.Split('!');
            if (scopes.Length == 2)
            {
                moduleName = scopes[0].Trim('\'');
            }

            rangeOrAddress = scopes[scopes.Length - 1];

            // If the module name is empty or the range is an empty range between
            // two locations, then it's populated below with an entire worksheet.
            Rectangle regionBounds = Rectangle.Empty;
            bool isWorkbookScope = false;

            if (string.Compare(
                rangeOrAddress,
                Properties.Resources.WorkbookObject,
                StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                isWorkbookScope = true;
            }
            else
            {
                regionBounds = FormulaParsing.CellReferenceParser.ParseRange(rangeOrAddress);
            }

            if (moduleName.Length > 0 || !isWorkbookScope)
            {
                // These exception types are only allowed for the whole workbook.
                if (item.ExceptionTypes.Contains(AuditItemType.GeneralConstants) ||
                    item.ExceptionTypes.Contains(AuditItemType.GeneralName) ||
                    item.ExceptionTypes.Contains(AuditItemType.GeneralRelatedContent) ||
                    item.ExceptionTypes.Contains(AuditItemType.GeneralStyle))
                {
                    throw new NotSupportedException(Resources.InvalidAuditExceptionType);
                }
            }

            foreach (AuditItemType auditType in item.ExceptionTypes)
            {
                // Value type exceptions are not applied to the sheet regions
                if (auditType == AuditItemType.GeneralValue)
                {
                    continue;
                }

                foreach (Worksheet sheet in ModifiedWorkbookObject.Worksheets)
                {
                    // The sheet name will be provided when it was specified along with the range. 
                    // Continue if the sheet string doesn't match when sheet name is provided
                    if (moduleName.Length > 0 &&
                        string.Compare(sheet.SheetName, moduleName, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        continue;
                    }

                    // Preset the full range if the specified range is for the workbook
                    if (isWorkbookScope)
                    {
                        regionBounds = new Rectangle(1, 1, MaxColumnCount, MaxRowCount);
                    }

                    // If the scope is a named range
                    if (regionBounds == Rectangle.Empty)
                    {
                        string newSheetName = string.Empty;
                        string oldSheetName = string.Empty;

                        // get named range in the given workbook in the current sheet
                        Rectangle namedRange = FindDefinedRange(ModifiedWorkbookObject, auditScope, ref newSheetName);
                        Rectangle originalRange = FindDefinedRange(OriginalWorkbookObject, auditScope, ref oldSheetName);
                        if (namedRange != Rectangle.Empty && originalRange != Rectangle.Empty)
                        {
                            if (item.AuditChanges)
                            {
                                int width = Math.Min(originalRange.Width, namedRange.Width);
                                int height = Math.Min(originalRange.Height, namedRange.Height);
                                Rectangle minRectangle = new Rectangle(namedRange.X, namedRange.Y, width, height);
                                // remove any additions if named range has decreased
                                this.regionsByAuditType[auditType][newSheetName].Exclude(minRectangle);
                            }
                            else
                            {
                                // remove any additions if named range has decreased
                                this.regionsByAuditType[auditType][newSheetName].Exclude(namedRange);
                            }

                            if (item.AuditChanges)
                            {
                                if (!this.ChangesByType.ContainsKey(auditType))
                                {
                                    this.ChangesByType.Add(
                                        auditType,
                                        new List<ChangeDetails.RegionChange>());
                                }

                                originalRange.Offset(-1, -1);
                                namedRange.Offset(-1, -1);
                                this.ChangesByType[auditType].Add(
                                    new ChangeDetails.RegionChange(
                                        auditScope,
                                        oldSheetName,
                                        originalRange,
                                        newSheetName,
                                        namedRange));
                            }
                        }
                    }
                    else
                    {
                        // Set or remove the region from the exclusion/inclusion zone
                        if (item.AuditChanges)
                        {
                            regionsByAuditType[auditType][sheet.SheetName].Union(regionBounds);
                        }
                        else
                        {
                            regionsByAuditType[auditType][sheet.SheetName].Exclude(regionBounds);
                        }
                    }

                    // No need to go beyond this point, the workbook or named ranges have
                    // been processed if the module name is empty
                    if (moduleName.Length > 0 || regionBounds == Rectangle.Empty)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Get the range of cells for the given named range. The sheet is also returned as there
        /// can be multiple instances of the same named range.
        /// </summary>
        /// <param name="openXmlDetails">To deterime which workbook we're looking at.</param>
        /// <param name="namedRange">Searching by the named range.</param>
        /// <param name="sheetName">The sheet information in the case of multiple named ranges across sheets.</param>
        /// <returns>The named range details</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Rectangle FindDefinedRange(OpenXmlDetails openXmlDetails, string namedRange, ref string sheetName)
        {
            sheetName = "";
            string localSheetName = "";
            // named ranges could be formatted as Sheet1!NamedRange. Extract the sheet name
            if (namedRange.Contains('!'))
            {
                string[] sheetAndNamedRange = namedRange.Split('!');
                localSheetName = sheetAndNamedRange[0];
                namedRange = sheetAndNamedRange[1];
            }

            Rectangle regionBounds = Rectangle.Empty;
            
            foreach (DefinedName definedName in openXmlDetails.DefinedNames)
            {
                if (definedName.SheetName.Equals(localSheetName, StringComparison.OrdinalIgnoreCase) && definedName.RangeName.Equals(namedRange, StringComparison.OrdinalIgnoreCase))
                {
                    string range = definedName.Definition.TrimStart('=');
                    string[] rangeParts = range.Split('!');
                    if (rangeParts.Length == 2)
                    {
                        sheetName = rangeParts[0].Trim('\'');
                    }
                    regionBounds = FormulaParsing.CellReferenceParser.ParseRange(rangeParts[rangeParts.Length - 1]);
                    break;    
                }
            }
            return regionBounds;
        }

        /// <summary>
        /// Initialize the audit exceptions
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRegions()
        {
            // Reinitialize the exclusion/inclusion zones
            ResetRegions();

            List<AuditItemType> auditTypes = new List<AuditItemType>
                                                 {
                                                     AuditItemType.GeneralConstants,
                                                     AuditItemType.GeneralDataformat,
                                                     AuditItemType.GeneralFormula,
                                                     AuditItemType.GeneralMetadata,
                                                     AuditItemType.GeneralName,
                                                     AuditItemType.GeneralRelatedContent,
                                                     AuditItemType.GeneralStyle,
                                                     AuditItemType.GeneralValue
                                                 };

            // Add audit type to the exclusion/inclusion zones with bounds of the contents for all worksheets
            foreach (AuditItemType auditType in auditTypes)
            {
                this.regionsByAuditType.Add(auditType, new Dictionary<string, Region>());
            }

            foreach (Worksheet worksheet in this.ModifiedWorkbookObject.Worksheets)
            {
                Rectangle regionBounds = new Rectangle(1, 1, MaxColumnCount, MaxRowCount);

                foreach (AuditItemType auditType in auditTypes)
                {
                    if (!this.regionsByAuditType[auditType].ContainsKey(worksheet.SheetName))
                    {
                        regionsByAuditType[auditType].Add(worksheet.SheetName, new Region());
                    }

                    this.regionsByAuditType[auditType][worksheet.SheetName].MakeEmpty();

                    if (regionBounds != Rectangle.Empty)
                    {
                        regionsByAuditType[auditType][worksheet.SheetName].Union(regionBounds);
                    }
                }
            }
        }

        /// <summary>
        /// This sets the regions to assert against. These need to be reinitialized to
        /// avoid memory leaks. The regions are defined by AuditItemType
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ResetRegions()
        {
            // Dispose the existing regions; failures here are ignored.
            try
            {
                foreach (AuditItemType auditType in this.regionsByAuditType.Keys)
                {
                    foreach (Region region in this.regionsByAuditType[auditType].Values)
                    {
                        region.Dispose();
                    }
                }
            }
            catch
            {
            }

            this.regionsByAuditType = new Dictionary<AuditItemType, Dictionary<string, Region>>();
            this.ChangesByType = new Dictionary<AuditItemType, List<ChangeDetails.RegionChange>>();
        }

        /// <summary>
        /// Gets the worksheet from the original workbook (identified by the
        /// specified sheet name) using a precompiled mapping.
        /// </summary>
        /// <param name="sheetName">The sheet we're mapping from.</param>
        /// <returns>The mapping we'll do to.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Worksheet GetMatchingModifiedSheet(string sheetName)
        {
            foreach (Worksheet sheet in this.OriginalWorkbookObject.Worksheets)
            {
                if (sheet.SheetName.Equals(sheetName, StringComparison.OrdinalIgnoreCase))
                {
                    int match = this.originalToModifiedSheetIndex[sheet.GetSheetId()];
                    if (match >= 0)
                    {
                        return this.ModifiedWorkbookObject.Worksheets[match];
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the worksheet from the modified workbook (identified by the
        /// specified sheet name) using a precompiled mapping.
        /// </summary>
        /// <param name="sheetName">The sheet we're mapping from.</param>
        /// <returns>The mapping we'll do to.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Worksheet GetMatchingOriginalSheet(string sheetName)
        {
            foreach (Worksheet sheet in this.ModifiedWorkbookObject.Worksheets)
            {
                if (sheet.SheetName.Equals(sheetName, StringComparison.OrdinalIgnoreCase))
                {
                    int match = this.sheetIndexMap[sheet.GetSheetId()];
                    if (match >= 0)
                    {
                        return this.OriginalWorkbookObject.Worksheets[match];
                    }
                    return null;
                }
            }

            return null;
        }
        #endregion Audit conditions

        #region Regions
        /// <summary>
        /// Check whether changes exist within the given region.
        /// </summary>
        /// <param name="auditType">The specific audit type</param>
        /// <returns>True if changes exist, else false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasRegionContent(AuditItemType auditType)
        {
            foreach (Region region in this.regionsByAuditType[auditType].Values)
            {
                using (System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix())
                foreach (RectangleF rectangleF in region.GetRegionScans(matrix))
                {
                    if (!rectangleF.IsEmpty)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion Regions
        #endregion Public and Internal methods

        #region Private Methods
        #region KeyItems
        /// <summary>
        /// Checks at a sheet level for the presence of a key item. This can be useful for some
        /// checks to speed up the analysis. The downside is we're looking at the full sheet
        /// range.
        /// </summary>
        /// <param name="sheetName">The sheet name to check in.</param>
        /// <returns>True if there's reference to a key item in the sheet.</returns>
        private bool IsSheetAudited(string sheetName)
        {
            if ((this.ForcedSheets.ContainsKey(sheetName) && this.ForcedSheets[sheetName])
                || (this.AuditedSheets.ContainsKey(sheetName) && this.AuditedSheets[sheetName])
                || this.ContainsKeyItems(sheetName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks at a sheet level for the presence of a skiprange item in the configuration file.
        /// This can be useful for some checks to speed up the analysis. The downside is we're
        /// looking at the full sheet range.
        /// </summary>
        /// <param name="sheetName">The sheet name to check in.</param>
        /// <returns>True if there's reference to a key item in the sheet.</returns>
        private bool IsSheetForcedOrKeyed(string sheetName)
        {
            if ((this.ForcedSheets.ContainsKey(sheetName) && this.ForcedSheets[sheetName])
                || this.ContainsKeyItems(sheetName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks for the presence of a key item anywhere in the KeyItems collection.
        /// </summary>
        /// <param name="sheetName">The sheet name to check in.</param>
        /// <returns>True if there's reference to a key item in the sheet.</returns>
        private bool ContainsKeyItems(string sheetName)
        {
            foreach (KeyItem item in this.KeyItems)
            {
                string moduleName = string.Empty;
                string rangeOrAddress = string.Empty;

                string auditScope = item.Location.Trim();
                string[] scopes = auditScope.Split('!');
                if (scopes.Length == 2)
                {
                    moduleName = scopes[0].Trim('\'');
                }

                rangeOrAddress = scopes[scopes.Length - 1];

                Rectangle regionBounds = FormulaParsing.CellReferenceParser.ParseRange(rangeOrAddress);

                // it might be either a named range or a range address.
                if (regionBounds == Rectangle.Empty)
                {
                    regionBounds = FindDefinedRange(this.ModifiedWorkbookObject, auditScope, ref moduleName);
                    if (regionBounds == Rectangle.Empty)
                    {
                        moduleName = string.Empty;
                    }
                }

                if (moduleName.Equals(sheetName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion KeyItems

        #region Misc.
        /// <summary>
        /// Sledgehammer to clear the memory and try and recover some memory.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.GC.Collect")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ProbeAvailableMemory()
        {
            MemoryFailPoint memoryCheck = null;

            // Force Garbage Collection
            GC.Collect();
            GC.WaitForPendingFinalizers();

            int memoryToCheck = 700;

            while (memoryToCheck > 0)
            {
                try
                {
                    memoryCheck = new MemoryFailPoint(memoryToCheck);
                }
                catch (InsufficientMemoryException)
                {
                    memoryToCheck -= 20;
                    continue;
                }
                catch (NotImplementedException)
                {
                    // Mono has no memory gate: there is nothing to probe.
                }
                break;
            }

            if (memoryCheck != null)
            {
                memoryCheck.Dispose();
            }
        }
        #endregion Misc.
        #endregion Private Methods
    }

    /// <summary>
    /// The incremental contains information about changes and operations that the macro
    /// has performed. The information compiled within the incremental is used to identify the
    /// changes between file A and file B.
    /// </summary>
    public class ChangeRecordInfo : IDisposable
    {
        /// <summary>
        /// Collection of all recorded changes.
        /// </summary>
        private List<ChangeRecord> changes;

        /// <summary>
        /// Gets a list of all changes found in the Excel workbook.
        /// </summary>
        public ReadOnlyCollection<ChangeRecord> Changes
        {
            get
            {
                return changes.AsReadOnly();
            }
        }

        /// <summary>
        /// Initializes a new instance of the ChangeRecordInfo class.
        /// </summary>
        internal ChangeRecordInfo()
        {
            changes = new List<ChangeRecord>();
        }

        /// <summary>
        /// Destructor method of the ChangeRecordInfo class.
        /// </summary>
        ~ChangeRecordInfo()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Disposes the change record list.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clears the change record list.
        /// </summary>
        /// <param name="disposing">True if user is disposing the object else false.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.GC.Collect")]
        protected virtual void Dispose(bool disposing)
        {
            if (changes != null)
            {
                changes.Clear();
                changes = null;
            }
        }

        /// <summary>
        /// Used to retrieve the list of changes
        /// </summary>
        /// <returns>The current list of changes</returns>
        internal List<ChangeRecord> GetRecordList()
        {
            return changes;
        }
    }

    /// <summary>
    /// Information about specific changes in comparison between two excel files
    /// </summary>
    public class ChangeRecord
    {
        /// <summary>
        /// Initializes a new instance of the ChangeRecord class.
        /// </summary>
        internal ChangeRecord()
        {
        }

        /// <summary>
        /// Converts a value stored as an Excel serial date back to a date and time when its data type is a date.
        /// </summary>
        /// <param name="value">The stored value.</param>
        /// <param name="dataType">The name of the value's CellDataType.</param>
        /// <param name="date1904">True if the workbook counts days from 1904.</param>
        /// <returns>The date text, or the value itself when it is not a date.</returns>
        internal static string ConvertFromSerialDate(string value, string dataType, bool date1904)
        {
            if (!string.IsNullOrEmpty(value) && string.Equals(dataType, CellDataType.DateTime.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                DateTime dt = ByteStreamUtilities.ByteStreamHelpers.ToExcelDate(value, date1904);

                // Round to the nearest second.
                if (dt.Millisecond >= 500)
                {
                    dt = dt.AddSeconds(1.0);
                }

                return dt.ToString(@"MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
            }

            return value;
        }
    }

    /// <summary>
    /// Notes about an external link which has been changed.
    /// </summary>
    public class ChangeExternalLinkChanged : ChangeRecord
    {
        /// <summary>
        /// Contains the address of the external link in original file.
        /// </summary>
        private string oldExternalLink;

        /// <summary>
        /// Contains the address of the external link in modified file.
        /// </summary>
        private string newExternalLink;

        /// <summary>
        /// Initializes a new instance of the ChangeExternalLinkChanged class.
        /// </summary>
        /// <param name="oldExternalLink">Address of the external link in original file.</param>
        /// <param name="newExternalLink">Address of the external link in modified file.</param>
        internal ChangeExternalLinkChanged(string oldExternalLink, string newExternalLink)
        {
            this.OldExternalLink = oldExternalLink;
            this.NewExternalLink = newExternalLink;
        }

        /// <summary>
        /// Gets the address of the external link in the original file.
        /// </summary>
        public string OldExternalLink
        {
            get
            {
                return this.oldExternalLink;
            }

            internal set
            {
                this.oldExternalLink = value;
            }
        }

        /// <summary>
        /// Gets the address of the external link in the modified file.
        /// </summary>
        public string NewExternalLink
        {
            get
            {
                return this.newExternalLink;
            }

            internal set
            {
                this.newExternalLink = value;
            }
        }
    }
}
