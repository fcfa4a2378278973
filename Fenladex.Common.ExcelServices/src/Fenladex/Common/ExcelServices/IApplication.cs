/*
 * Wraps a hidden Excel automation instance to create, open and cache writable workbooks, and
 * prepares working copies of workbook files for inspection. GetWorkbookDetails copies a file into
 * TempPathRoot. Open XML workbooks are then decrypted and, for binary ones, resaved through Excel.
 * Legacy workbooks are decrypted, repaired and converted to .xlsx, first by an external converter
 * run from a batch script and, failing that, by Excel. The shared hidden Excel instance is built
 * lazily and gets the current PasswordList each time the properties or workbook methods reach it,
 * while conversions use their own short-lived instances. Workbooks from CreateWorkbook and
 * OpenWritableWorkbook stay cached by file name until CloseWorkbook, and Dispose releases Excel
 * and optionally deletes TempPathRoot.
 */
#define CODE_ANALYSIS

namespace Fenladex.Common.ExcelServices
{
    #region Namespace Imports
    
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using Excel = Microsoft.Office.Interop.Excel;
    using Fenladex.Common.FileUtils;
    using Fenladex.Common.ExcelServices.Properties;
    using NamedOptions;
    using WorkbookWriters;

    #endregion
    /// <summary>
    /// Owns the hidden Excel instance, the workbook cache and the temporary folder; Dispose must be
    /// called when finished so Excel is released and the folder cleanup runs.
    /// </summary>
    public class IApplication: IDisposable
    {
        #region Private Fields

    /// <summary>
    /// Created on first access by the properties or workbook methods; set back to null by Dispose,
    /// after which the next access creates a new instance.
    /// </summary>
    private HiddenExcelApplication hiddenExcelApp;

    /// <summary>
    /// Cache of writable workbooks keyed by the Name that FileUtility.GetFileProperties reports;
    /// every entry added here carries false as its Key, and the Value is what a repeat create or
    /// open returns.
    /// </summary>
    private Dictionary<string, KeyValuePair<bool, IWritableWorkbook>> papWbReferences;

    /// <summary>
    /// Folder that receives every working copy, converted file and conversion folder; it starts as
    /// the system temp path.
    /// </summary>
    private string tempPathRoot;

    private bool repairWorkbookOnOpen;

    /// <summary>
    /// Set once by a constructor to a fresh collection; the getter exposes it so callers can add
    /// passwords later.
    /// </summary>
    private Collection<string> passwordList;

    /// <summary>
    /// Read only by CleanupTempRootPath during disposal; false unless set through the property.
    /// </summary>
    private bool deleteTempPathRootOnClose;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="IApplication"/> class.
        /// </summary>
        public IApplication()
        {
            this.papWbReferences = new Dictionary<string, KeyValuePair<bool, IWritableWorkbook>>();
            this.tempPathRoot = Path.GetTempPath();
            this.PasswordList = new Collection<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IApplication"/> class.
        /// </summary>
        /// <param name="passwordList">A <see cref="ReadOnlyCollection"/> that contains aditional passwords to be used.</param>
        public IApplication(ReadOnlyCollection<string> passwordList)
        {
            this.papWbReferences = new Dictionary<string, KeyValuePair<bool, IWritableWorkbook>>();
            this.tempPathRoot = Path.GetTempPath();
            this.PasswordList = new Collection<string>();

            // Passwords are copied into a new collection, so later changes to the caller's
            // collection don't reach this instance; a null argument makes the foreach throw
            // NullReferenceException.
            foreach (string pwd in passwordList)
            {
                this.PasswordList.Add(pwd);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IApplication"/> class.
        /// </summary>
        /// <param name="passwordList">A <see cref="Collection"/> that contains aditional passwords to be used.</param>
        public IApplication(Collection<string> passwordList)
        {
            this.papWbReferences = new Dictionary<string, KeyValuePair<bool, IWritableWorkbook>>();
            this.tempPathRoot = Path.GetTempPath();
            this.PasswordList = new Collection<string>();

            // Same copy as the ReadOnlyCollection overload, with the same NullReferenceException
            // on a null argument.
            foreach (string pwd in passwordList)
            {
                this.PasswordList.Add(pwd);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating the maximum number of rows in a worksheet, supported by the installed version of Microsoft Excel
        /// </summary>
        public int MaximumRows
        {
            get
            {
                // Builds the hidden Excel instance on first use from a snapshot array of the
                // passwords; on later calls it re-sends the live PasswordList, so passwords added
                // after construction still reach it.
                if (this.hiddenExcelApp == null)
                {
                    this.hiddenExcelApp = new HiddenExcelApplication(CollectionExtensions.ConvertToArray(this.PasswordList));
                }
                else
                {
                    this.hiddenExcelApp.SetPasswordList(this.PasswordList);
                }

                return this.hiddenExcelApp.MaximumRows;
            }
        }

        /// <summary>
        /// Gets a value indicating the maximum number of columns in a worksheet, supported by the installed version of Microsoft Excel.
        /// </summary>
        public int MaximumColumns
        {
            get
            {
                // Same lazy creation and password refresh as MaximumRows.
                if (this.hiddenExcelApp == null)
                {
                    this.hiddenExcelApp = new HiddenExcelApplication(CollectionExtensions.ConvertToArray(this.PasswordList));
                }
                else
                {
                    this.hiddenExcelApp.SetPasswordList(this.PasswordList);
                }

                return this.hiddenExcelApp.MaximumColumns;
            }
        }
        
        /// <summary>
        /// Gets <see cref="WorkbookComparison"/> used to compare two <see cref="WritableWorkbook"/>.
        /// </summary>
        public WorkbookComparison WorkbookComparison
        {
            get
            {
                // A new comparison object is built on every get, each bound to this instance.
                return new WorkbookComparison(this);
            }
        }

        /// <summary>
        /// Gets the underlying HiddenExcelApplication.
        /// </summary>
        public HiddenExcelApplication HiddenExcelApplication
        {
            get
            {
                // Same lazy creation and password refresh as MaximumRows, so callers always get an
                // instance that holds the current passwords.
                if (this.hiddenExcelApp == null)
                {
                    this.hiddenExcelApp = new HiddenExcelApplication(CollectionExtensions.ConvertToArray(this.PasswordList));
                }
                else
                {
                    this.hiddenExcelApp.SetPasswordList(this.PasswordList);
                }

                return this.hiddenExcelApp;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether damaged workbooks should be repaired when opened.
        /// </summary>
        public bool RepairWorkbookOnOpen
        {
            get
            {
                return this.repairWorkbookOnOpen;
            }

            set
            {
                this.repairWorkbookOnOpen = value;
            }
        }

        /// <summary>
        /// Gets a <see cref="Collection"/> that contains additional passwords to be used within all <see cref="WritableWorkbook"/> instances.
        /// </summary>
        public Collection<string> PasswordList
        {
            get
            {
                // The collection itself is mutable even though the setter is private; additions
                // take effect the next time the hidden Excel instance is reached.
                return this.passwordList;
            }

            private set
            {
                this.passwordList = value;
            }
        }

        /// <summary>
        /// Gets or sets a String that represents the top level path used when copying :Excel Files into temporary folders before opening them.
        /// </summary>
        public string TempPathRoot
        {
            get
            {
                return this.tempPathRoot;
            }

            set
            {
                // Not validated here; SetupTempRootPath creates the folder on demand before each
                // copy into it.
                this.tempPathRoot = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the temporary top-level folder, and underlying destination folders should be 
        /// deleted when the <see cref="IApplication"/> is closed.
        /// </summary>
        public bool DeleteTempPathRootOnClose
        {
            get
            {
                return this.deleteTempPathRootOnClose;
            }

            set
            {
                // With the default TempPathRoot, which is the system temp folder, setting this
                // makes Dispose try to delete that whole folder recursively.
                this.deleteTempPathRootOnClose = value;
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Determines whether the specified file is an Excel Workbook
        /// </summary>
        /// <param name="filePath">Full path to the file</param>
        /// <returns>True if the file is an Excel Workbook (.xls or .xlsx)</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool IsExcelWorkbook(string filePath)
        {
            // Stays empty unless a remote copy is made, which tells the finally block whether
            // there is anything to delete.
            string tempFileName = "";
            
            try
            {
                // An HTTP path that exists is first copied to a local temp file with a braced GUID
                // name ending in .tmp, and the format check then runs on that copy.
                if (FileUtility.IsHttp(filePath) && FileUtility .FileExists (filePath))
                {
                    bool fileCopySuccessful = false;
                    tempFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture) + ".tmp");
                    FileUtility.CopyFile(filePath, tempFileName, true, false, ref fileCopySuccessful);
                    filePath = tempFileName;
                }
                
                // True for either a legacy binary workbook or an Excel Open XML package; any other
                // file, or any exception along the way, falls through to false.
                if (LegacyFile.IsLegacyFile(filePath) || OpenXmlFile.IsExcelOpenXmlFile(filePath))
                {
                    return true;
                }
            }
            catch
            {
            } 
            finally
            {
                // Cleanup failures are swallowed so they never change the result.
                try
                {
                    if (tempFileName.Length > 0 && File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Returns Details about an Excel Workbook
        /// </summary>
        /// <param name="workbookPath">The path of the Excel Workbook</param>
        /// <returns>An open XML OpenXmlDetails object which details the Excel workbook</returns>
        public OpenXmlDetails GetWorkbookDetails(string workbookPath)
        {
            // Passes the same path as the original, so the details report the file's own location.
            return GetWorkbookDetails(workbookPath, workbookPath);
        }

        /// <summary>
        /// Returns Details about an Excel Workbook
        /// </summary>
        /// <param name="workbookPath">The path of the Excel Workbook</param>
        /// <param name="originalWorkbookPath">The original path of the Excel Workbook</param>
        /// <returns>An OpenXmlDetails object which details the Excel workbook</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public OpenXmlDetails GetWorkbookDetails(string workbookPath, string originalWorkbookPath)
        {
            // Throws before any temp folder or copy is made.
            if (!FileUtility.FileExists(workbookPath))
            {
                throw new FileNotFoundException("Workbook file does not exist.", workbookPath);
            }

            string fileCopyName = "";
            OpenXmlDetails result = null;

            try
            {
                // Create a working copy of the file
                FileInformation fileDetails = FileUtility.GetFileProperties(workbookPath);
                // Null properties mean the file couldn't be read; this is reported as an access
                // failure rather than a missing file.
                if (fileDetails == null)
                {
                    throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToOpenWorkbookError, workbookPath));
                }

                if (!this.SetupTempRootPath())
                {
                    throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToCreateRootTempFolder, workbookPath));
                }

                // The working copy keeps the source extension, e.g. a source Book1.xls becomes
                // {guid}.xls in TempPathRoot, so the format checks below see the same file type.
                fileCopyName = Path.Combine(this.TempPathRoot, Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture) + Path.GetExtension(workbookPath));
                bool success = false;
                FileUtility.CopyFile(workbookPath, fileCopyName, true, false, ref success);
                // Timestamps are copied across so the working copy carries the source file's
                // creation, access and write times.
                File.SetCreationTime(fileCopyName, fileDetails.CreationTime);
                File.SetLastAccessTime(fileCopyName, fileDetails.LastAccessTime);
                File.SetLastWriteTime(fileCopyName, fileDetails.LastWriteTime);

                // If it's an open XML workbook, handle it as such - else handle it as a legacy file type.
                if (OpenXmlFile.IsOpenXmlFile(fileCopyName))
                {
                    // An Open XML package that isn't an Excel one leaves result null and is
                    // rejected below.
                    if (OpenXmlFile.IsExcelOpenXmlFile(fileCopyName))
                    {
                        result = this.ProcessOpenXmlExcelFile(fileCopyName, string.IsNullOrEmpty(originalWorkbookPath) ? workbookPath : originalWorkbookPath);
                    }
                }
                else
                {
                    // Anything that isn't Open XML is treated as a legacy workbook; in both
                    // branches an empty originalWorkbookPath falls back to workbookPath.
                    result = this.ProcessLegacyExcelFile(fileCopyName, string.IsNullOrEmpty(originalWorkbookPath) ? workbookPath : originalWorkbookPath);
                }

                // A null result from either branch, such as a failed legacy conversion, becomes an
                // ArgumentException.
                if (result == null)
                {
                    throw new ArgumentException("File does not appear to be a valid Excel file");
                }
            }
            finally
            {
                // The working copy is deleted only on failure; on success it stays in
                // TempPathRoot, because the processing methods decrypt it in place and pass it
                // into the returned details.
                if (result == null)
                {
                    try
                    {
                        if (File.Exists(fileCopyName))
                        {
                            File.Delete(fileCopyName);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Closes the specified Excel Workbook
        /// </summary>
        /// <param name="workbookPath">The path of the Excel Workbook</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void CloseWorkbook(string workbookPath)
        {
            // The path must still be readable, since the cache key comes from its file properties;
            // an unreadable path throws even when a workbook is cached for it.
            FileInformation fileDetails = FileUtility.GetFileProperties(workbookPath);
            if (fileDetails == null)
            {
                throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToOpenWorkbookError, workbookPath));
            }

            // Only the cache entry is dropped and no call is made on the workbook itself, so a
            // later create or open for the same file builds a new WorkbookWriter.
            if (this.papWbReferences.ContainsKey(fileDetails.Name))
            {
                this.papWbReferences.Remove(fileDetails.Name);
            }
        }

        /// <summary>
        /// Creates a specified <see cref="WritableWorkbook"/>.
        /// </summary>
        /// <param name="workbookPath">The path of the Excel Workbook</param>
        /// <returns>An WritableWorkbook</returns>
        public IWritableWorkbook CreateWorkbook(string workbookPath)
        {
            // Same lazy creation and password refresh as the properties.
            if (this.hiddenExcelApp == null)
            {
                this.hiddenExcelApp = new HiddenExcelApplication(CollectionExtensions.ConvertToArray(this.PasswordList));
            }
            else
            {
                this.hiddenExcelApp.SetPasswordList(this.PasswordList);
            }

            FileInformation wbk = null;

            // An existing file is looked up in the cache first; a path with no file yet skips the
            // lookup and always creates a workbook.
            if (FileUtility.FileExists(workbookPath))
            {
                wbk = FileUtility.GetFileProperties(workbookPath);
                if (wbk == null)
                {
                    throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToOpenWorkbookError, workbookPath));
                }
            }

            if (wbk != null && this.papWbReferences.ContainsKey(wbk.Name) && this.papWbReferences[wbk.Name].Value != null)
            {
                return this.papWbReferences[wbk.Name].Value;
            }

            // The second WorkbookWriter argument is true here and false in OpenWritableWorkbook,
            // the only difference between the wrappers the two methods build.
            Excel.Workbook w = hiddenExcelApp.CreateWorkbook(workbookPath);
            IWritableWorkbook retWbk = new WorkbookWriter(w, true);

            if (retWbk != null)
            {
                if (wbk == null)
                {
                    // A new path had no properties before creation, so they are read again now; if
                    // still unreadable this throws after the workbook has been created, and
                    // nothing is cached.
                    wbk = FileUtility.GetFileProperties(workbookPath);
                    if (wbk == null)
                    {
                        throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToOpenWorkbookError, workbookPath));
                    }
                }

                // Cached with false as its Key, like every entry added in this class.
                this.papWbReferences.Add(wbk.Name, new KeyValuePair<bool, IWritableWorkbook>(false, retWbk));
            }

            return retWbk;
        }

        /// <summary>
        /// Open's a <see cref="WritableWorkbook"/> from a disk file.
        /// </summary>
        /// <param name="workbookPath">The path of the Excel Workbook</param>
        /// <returns>A WritableWorkbook</returns>
        public IWritableWorkbook OpenWritableWorkbook(string workbookPath)
        {
            // Same lazy creation and password refresh as the properties.
            if (this.hiddenExcelApp == null)
            {
                this.hiddenExcelApp = new HiddenExcelApplication(CollectionExtensions.ConvertToArray(this.PasswordList));
            }
            else
            {
                this.hiddenExcelApp.SetPasswordList(this.PasswordList);
            }

            // Unlike CreateWorkbook, the file must already be readable; otherwise this throws
            // before Excel is asked to open anything.
            FileInformation wbk = FileUtility.GetFileProperties(workbookPath);
            if (wbk == null)
            {
                throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToOpenWorkbookError, workbookPath));
            }

            // A cached writer for the same Name is returned as is, so repeat opens share one
            // wrapper until CloseWorkbook drops it.
            if (this.papWbReferences.ContainsKey(wbk.Name) && this.papWbReferences[wbk.Name].Value != null)
            {
                return this.papWbReferences[wbk.Name].Value;
            }

            Excel.Workbook w = hiddenExcelApp.OpenWorkbook(workbookPath, false, true);
            IWritableWorkbook retWbk = new WorkbookWriter(w, false);

            if (retWbk != null)
            {
                this.papWbReferences.Add(wbk.Name, new KeyValuePair<bool, IWritableWorkbook>(false, retWbk));
            }

            return retWbk;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes of resources used by this class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed because all cleanup has just run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of resources used by this class.
        /// </summary>
        /// <param name="disposing">A value indicating whether to perform the default disposing actions.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected virtual void Dispose(bool disposing)
        {
            // Whatever the value of disposing, the Excel instance is released and cleared, so a
            // later property access would start a new one.
            if (this.hiddenExcelApp != null)
            {
                this.hiddenExcelApp.Dispose();
                this.hiddenExcelApp = null;
            }

            // Remove the temporary folder if required
            this.CleanupTempRootPath();
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Makes a second copy of the working file, decrypts it with PasswordList and, for binary
        /// packages, resaves it through Excel, returning details that point at that final copy.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private OpenXmlDetails ProcessOpenXmlExcelFile(string fileName, string originalWorkbookPath)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            // Size and open-password flag are taken before any decryption, so they describe the
            // file as it arrived.
            long length = fileInfo.Length;
            bool hasopenPassword = OpenXmlFile.HasFileOpenPassword(fileName);
            // Timestamps are captured so they can be restored after fileName is decrypted in place
            // further down.
            DateTime createTime = File.GetCreationTime(fileName);
            DateTime lastAccess = File.GetLastAccessTime(fileName);
            DateTime lastWrite = File.GetLastWriteTime(fileName);

            if (!this.SetupTempRootPath())
            {
                throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToCreateRootTempFolder, originalWorkbookPath));
            }

            string tempFileName = Path.Combine(this.TempPathRoot, Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture)) + Path.GetExtension(fileName);
            File.Copy(fileName, tempFileName);

            // Decryption overwrites the copy in place; a false result means no password in
            // PasswordList worked, which aborts with an access error.
            if (OpenXmlFile.IsEncrypted(tempFileName) && !OpenXmlFile.DecryptFile(tempFileName, tempFileName, this.PasswordList))
            {
                throw new UnauthorizedAccessException("Invalid password supplied");
            }

            if (OpenXmlFile.IsBinaryOpenXmlFile(tempFileName))
            {
                // If it's a binary XML file, then there's a good chance it has corruption so we'll convert it to fix the problem before 
                // trying to manipulate it

                string convertedFile = this.ResaveBinaryFile(tempFileName);
                // An empty result means both Excel attempts failed; the binary copy is then kept
                // and used as is.
                if (!string.IsNullOrEmpty(convertedFile))
                {
                    File.Delete(tempFileName);
                    tempFileName = convertedFile;
                }

                // Checked again on whichever file is now current: the resaved .xlsx, or after a
                // failed resave the copy already decrypted above.
                if (OpenXmlFile.IsEncrypted(tempFileName) && !OpenXmlFile.DecryptFile(tempFileName, tempFileName, this.PasswordList))
                {
                    throw new UnauthorizedAccessException("Invalid password supplied");
                }
            }

            // fileName is the caller's working copy, so decrypting it in place changes that copy
            // only; the saved timestamps are then put back.
            if (OpenXmlFile.IsEncrypted(fileName))
            {
                OpenXmlFile.DecryptFile(fileName, fileName, this.PasswordList);
                File.SetCreationTime(fileName, createTime);
                File.SetLastAccessTime(fileName, lastAccess);
                File.SetLastWriteTime(fileName, lastWrite);
            }

            // The empty second argument reflects that no conversion folder is involved for Open
            // XML input.
            OpenXmlDetails result = new OpenXmlDetails(tempFileName, "", originalWorkbookPath, length, hasopenPassword, new NamedFlag(fileName, false));

            return result;
        }

        /// <summary>
        /// Opens the file in a fresh hidden Excel instance and saves it as .xlsx under
        /// TempPathRoot, returning that path, or an empty string if neither attempt saved.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private string ResaveBinaryFile(string fileName)
        {
            if (!this.SetupTempRootPath())
            {
                throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToCreateRootTempFolder, fileName));
            }

            // Resave bogus file as an xlsx using Excel
            string tempConvertedFile = Path.Combine(this.TempPathRoot, Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture)) + ".xlsx";

            bool workbookSaved = false;

            // Two attempts: i = 0 loads normally and i = 1 asks Excel to repair; each uses its own
            // instance disposed by the using block, so the repair run starts with a new Excel
            // instance.
            for (int i = 0; i < 2; i++)
            {
                using (HiddenExcelApplication excel = new HiddenExcelApplication())
                {
                    // The version check sits outside the try, so an Excel older than 12 ends the
                    // whole call with NotSupportedException instead of moving on to the repair
                    // attempt.
                    if (excel.Version < 12)
                    {
                        throw new NotSupportedException(Resources.InvalidExcelVersionMessage);
                    }

                    try
                    {
                        Excel.XlCorruptLoad xlsCorruptLoad = Excel.XlCorruptLoad.xlNormalLoad;
                        if (i == 1)
                        {
                            xlsCorruptLoad = Excel.XlCorruptLoad.xlRepairFile;
                        }

                        // Any exception from opening or saving is swallowed and the loop moves on
                        // to the repair attempt.
                        Excel.Workbook xlWorkbook = excel.OpenWorkbook(fileName, true, false, xlsCorruptLoad);
                        if (xlWorkbook != null)
                        {
                            if (excel.SaveWorkbookAs(xlWorkbook, tempConvertedFile))
                            {
                                workbookSaved = true;
                            }

                            excel.CloseWorkbook(xlWorkbook);
                        }

                        // A save after the normal load skips the repair attempt.
                        if (workbookSaved)
                        {
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            if (!workbookSaved)
            {
                tempConvertedFile = "";
            }

            return tempConvertedFile;
        }
        
        /// <summary>
        /// Converts a legacy workbook to a new .xlsx in TempPathRoot after decrypting and repairing
        /// a copy, trying the external converter first and Excel second; returns null if neither
        /// produces an Open XML file.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private OpenXmlDetails ProcessLegacyExcelFile(string fileName, string originalWorkbookPath)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            long length = fileInfo.Length;
            // Size and open-password flag are read before decryption, so they describe the file as
            // it arrived.
            bool hasopenPassword = LegacyFile.HasFileOpenPassword(fileName);
            DateTime createTime = File.GetCreationTime(fileName);
            DateTime lastAccess = File.GetLastAccessTime(fileName);
            DateTime lastWrite = File.GetLastWriteTime(fileName);

            string tempDestinationPath = "";
            if (!this.SetupTempRootPath())
            {
                throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Resources.UnableToCreateRootTempFolder, originalWorkbookPath));
            }

            // Braced-GUID names for a working copy with the source extension and for a folder that
            // holds the converters' fixed-name files, so each call gets its own folder.
            string tempWorkingFile = Path.Combine(this.TempPathRoot, Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture)) + Path.GetExtension(fileName);
            string tempConverterPath = Path.Combine(this.TempPathRoot, Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture));

            File.Copy(fileName, tempWorkingFile);

            // Determine if the file is encrypted and decrypt if necessary
            bool conversionSuccessfulUsingLibrary = true;
            // Both success flags start true, so a converter that is never tried reports success
            // with a time of 0; e.g. when the library converts, AutomationConversionSuccessful
            // stays true and AutomationConversionTime stays 0.
            double conversionTimeUsingLibrary = 0;
            bool conversionSuccessfulUsingAutomation = true;
            double conversionTimeUsingAutomation = 0;

            OpenXmlDetails result;

            try
            {
                Directory.CreateDirectory(tempConverterPath);

                // Shared workbooks go through DecryptFile too; a false return aborts with an
                // access error, and the finally block still removes the temporary files.
                if (LegacyFile.IsEncrypted(tempWorkingFile) || LegacyFile.IsSharedWorkbook(tempWorkingFile))
                {
                    if (!LegacyFile.DecryptFile(tempWorkingFile, tempWorkingFile, this.PasswordList))
                    {
                        throw new UnauthorizedAccessException("Invalid password supplied");
                    }
                }

                // The repair writes over the working copy in place before either converter sees
                // it.
                if (LegacyFile.IsCorrupted(tempWorkingFile))
                {
                    LegacyFile.FixCorruptedFile(tempWorkingFile, tempWorkingFile);
                }

                // Convert the file into the temporary file using the command line converter, if the file doesn't convert to modern XML,
                // or the converter isn't installed then we'll just use Microsoft Excel to do the job
                DateTime conversionStart = DateTime.Now;

                string tempConvertedFile = "";
                // When the tool check fails, tempConvertedFile stays empty and the library pass
                // counts as failed after taking almost no time.
                if (ExistsAndSupportsPureConversion())
                {
                    tempConvertedFile = ConvertWorkbookUsingLibrary(tempWorkingFile, tempConverterPath);
                }

                DateTime conversionFinish = DateTime.Now;
                TimeSpan conversionDuration = conversionFinish.Subtract(conversionStart);
                conversionTimeUsingLibrary = conversionDuration.TotalSeconds;

                // Check it converted and the output file is valid
                if (tempConvertedFile.Length == 0 || !OpenXmlFile.IsOpenXmlFile(tempConvertedFile))
                {
                    // The converter failed, so attempt to use Excel to do the conversion
                    conversionSuccessfulUsingLibrary = false;

                    // Use Excel as a final fall back
                    try
                    {
                        // The folder is emptied and recreated so leftovers from the library pass,
                        // such as its batch file and copied workbook, can't be taken for Excel's
                        // output.
                        if (Directory.Exists(tempConverterPath))
                        {
                            Directory.Delete(tempConverterPath, true);
                        }
                    }
                    catch
                    {
                    }

                    Directory.CreateDirectory(tempConverterPath);
                    conversionStart = DateTime.Now;
                    tempConvertedFile = ConvertWorkbookUsingExcel(tempWorkingFile, tempConverterPath);
                    conversionFinish = DateTime.Now;
                    conversionDuration = conversionFinish.Subtract(conversionStart);
                    conversionTimeUsingAutomation = conversionDuration.TotalSeconds;

                    // Check it converted and the output file is valid
                    if (tempConvertedFile.Length == 0 || !OpenXmlFile.IsOpenXmlFile(tempConvertedFile))
                    {
                        conversionSuccessfulUsingAutomation = false;
                    }
                }

                // Output from either converter is copied to a new .xlsx name in TempPathRoot,
                // because the finally block deletes the conversion folder.
                if (tempConvertedFile.Length > 0 && OpenXmlFile.IsOpenXmlFile(tempConvertedFile))
                {
                    tempDestinationPath = Path.Combine(this.TempPathRoot, Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture)) + ".xlsx";
                    File.Copy(tempConvertedFile, tempDestinationPath);
                }
            }
            finally
            {
                // Cleanup the temporary conversion directory
                try
                {
                    // Runs on success and on exceptions; cleanup errors are swallowed so they
                    // don't hide the exception that is already propagating.
                    if (Directory.Exists(tempConverterPath))
                    {
                        Directory.Delete(tempConverterPath, true);
                    }
                }
                catch
                {
                }

                try
                {
                    if (File.Exists(tempWorkingFile))
                    {
                        File.Delete(tempWorkingFile);
                    }
                }
                catch
                {
                }
            }

            // An empty destination means both conversions failed; null is returned and
            // GetWorkbookDetails turns it into an ArgumentException.
            result = null;
            if (!string.IsNullOrEmpty(tempDestinationPath))
            {
                if (LegacyFile.IsEncrypted(fileName))
                {
                    // Decrypts the caller's working copy in place, then restores its timestamps;
                    // the call's return value is not checked.
                    LegacyFile.DecryptFile(fileName, fileName, this.PasswordList, false);
                    File.SetCreationTime(fileName, createTime);
                    File.SetLastAccessTime(fileName, lastAccess);
                    File.SetLastWriteTime(fileName, lastWrite);
                }

                // ConversionRequired is set for every legacy input, together with the success and
                // timing of each converter.
                result = new OpenXmlDetails(tempDestinationPath, tempConverterPath, originalWorkbookPath, length, hasopenPassword, new NamedFlag(fileName, true));
                result.ConversionRequired = true;
                result.OfcConversionSuccessful = conversionSuccessfulUsingLibrary;
                result.OfcConversionTime = conversionTimeUsingLibrary;
                result.AutomationConversionSuccessful = conversionSuccessfulUsingAutomation;
                result.AutomationConversionTime = conversionTimeUsingAutomation;
            }

            return result;
        }

        /// <summary>
        /// Runs an external converter over a fixed-name copy through a generated batch file, then
        /// polls the folder for an .xlsx or .xlsm output; returns that path or an empty string.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static string ConvertWorkbookUsingLibrary(string fileName, string destinationDirectory)
        {
            // Copy the workbook to the temp folder.
            string tempConversionWorkbook = Path.Combine(destinationDirectory, "FenladexConversionCommands.xls");
            // The batch script and the output search below both rely on this fixed name; File.Copy
            // throws if it already exists in the folder.
            File.Copy(fileName, tempConversionWorkbook);

            // Create a command file for the converter
            string workingDirectory = Path.GetDirectoryName(tempConversionWorkbook);
            // The folder path is written unquoted into the batch file, so any cmd metacharacter in
            // it makes the method return an empty string instead of running the script.
            if (workingDirectory.IndexOfAny(new char[] { '&', '|', '<', '>', '^', '"', '%' }) >= 0)
            {
                return "";
            }

            List<string> oxcFileLines = new List<string>();
            oxcFileLines.Add("@ECHO OFF");
            oxcFileLines.Add("SET RUNDIR=" + workingDirectory);
            oxcFileLines.Add("CD\\");
            oxcFileLines.Add("");
            oxcFileLines.Add("CD %RUNDIR%");
            oxcFileLines.Add("@ m.o.OpenXml.Converter -s %RUNDIR% -e .xls, .xlsx, .xlsm");
            oxcFileLines.Add("@ rem If .xlsm exists - then convert");
            // Renames a doubled-extension output to .xlsm so the .xlsm search below can find it.
            oxcFileLines.Add("if exist FenladexConversionCommands.xlsm.xlxs MOVE /Y FenladexConversionCommands.xlsm.xlxs FenladexConversionCommands.xlsm");
            oxcFileLines.Add("");
            oxcFileLines.Add("@rem pause");
            oxcFileLines.Add("CD " + workingDirectory);
            oxcFileLines.Add("");
            oxcFileLines.Add("@rem pause");
            oxcFileLines.Add("@rem pause");
            oxcFileLines.Add("@rem pause");
            File.WriteAllLines(Path.Combine(workingDirectory, "FenladexConversionCommands.BAT"), oxcFileLines.ToArray());

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = "cmd.exe";
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // cmd /C starts a nested cmd that runs the batch file by its full path; the process
            // starts in the assembly's folder, and the script itself changes to the conversion
            // folder.
            startInfo.Arguments = " /C cmd /C " + Path.Combine(workingDirectory, "FenladexConversionCommands.BAT") +
                                  " FenladexConversionCommands.BAT";
            startInfo.WorkingDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            Process exeProcess = null;
            try
            {
                // The call blocks until the script exits; a failure to start is swallowed, and the
                // polling below then finds nothing.
                exeProcess = Process.Start(startInfo);
                if (exeProcess != null)
                {
                    exeProcess.WaitForExit();
                    exeProcess.Dispose();
                }
            }
            catch
            {
            }

            DateTime validationStart = DateTime.Now;
            string outputFileName = "";

            // Polls every 100 ms for at most about 5 seconds, preferring an .xlsx match over
            // .xlsm; e.g. a file that appears after 2.3 s is found on the next pass, while no file
            // by 5 s yields an empty string.
            while (outputFileName.Length == 0 && DateTime.Now.Subtract(validationStart).TotalSeconds <= 5)
            {
                string[] filesInDirectory = Directory.GetFiles(workingDirectory, "FenladexConversionCommands*.xlsx");
                if (filesInDirectory.Length > 0)
                {
                    outputFileName = filesInDirectory[0];
                }

                if (outputFileName.Length == 0)
                {
                    filesInDirectory = Directory.GetFiles(workingDirectory, "FenladexConversionCommands*.xlsm");
                    if (filesInDirectory.Length > 0)
                    {
                        outputFileName = filesInDirectory[0];
                    }
                }

                if (outputFileName.Length == 0)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }

            return outputFileName;
        }

        /// <summary>
        /// Opens a .tmp copy in a fresh hidden Excel instance and saves it as a fixed-name .xlsx in
        /// the same folder, returning that path or an empty string.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static string ConvertWorkbookUsingExcel(string fileName, string destinationDirectory)
        {
            // Copy the original file to the temp folder.
            string convertedOutputFile = "";
            // File.Copy throws if this name already exists, which the caller prevents by deleting
            // and recreating the folder first.
            File.Copy(fileName, Path.Combine(destinationDirectory, "FenladexConversionCommands.tmp"));

            // Same two-attempt pattern as ResaveBinaryFile: a normal load first, then a repair
            // load, each in its own Excel instance.
            for (int i = 0; i < 2; i++)
            {
                using (HiddenExcelApplication excel = new HiddenExcelApplication())
                {
                    // Outside the try, so an Excel older than 12 throws NotSupportedException out
                    // of the method and up through the legacy conversion.
                    if (excel.Version < 12)
                    {
                        throw new NotSupportedException(Resources.InvalidExcelVersionMessage);
                    }

                    try
                    {
                        Excel.XlCorruptLoad xlsCorruptLoad = Excel.XlCorruptLoad.xlNormalLoad;
                        if (i == 1)
                        {
                            xlsCorruptLoad = Excel.XlCorruptLoad.xlRepairFile;
                        }

                        Excel.Workbook xlWorkbook = excel.OpenWorkbook(Path.Combine(destinationDirectory, "FenladexConversionCommands.tmp"), true, false, xlsCorruptLoad);
                        if (xlWorkbook != null)
                        {
                            convertedOutputFile = Path.Combine(destinationDirectory, "FenladexConversionCommands.xlsx");
                            // A failed save clears the path so the loop goes on to the repair
                            // attempt.
                            if (!excel.SaveWorkbookAs(xlWorkbook, convertedOutputFile))
                            {
                                convertedOutputFile = "";
                            }

                            excel.CloseWorkbook(xlWorkbook);
                        }

                        if (convertedOutputFile.Length > 0)
                        {
                            break;
                        }
                    }
                    catch
                    {
                        // Any exception also clears the path, so only a reported save leaves a
                        // non-empty result.
                        convertedOutputFile = "";
                    }
                }
            }

            return convertedOutputFile;
        }

        /// <summary>
        /// Probes for the external tool by running it with /help through cmd, discarding the output
        /// and treating exit code 0 as present.
        /// </summary>
        private static bool ExistsAndSupportsPureConversion()
        {
            ProcessStartInfo utilVersionProcessInfo = new ProcessStartInfo();
            utilVersionProcessInfo.FileName = "cmd.exe";
            utilVersionProcessInfo.WindowStyle = ProcessWindowStyle.Hidden;
            utilVersionProcessInfo.Arguments = " /C cmd /C utilversion.exe /help > nul";
            utilVersionProcessInfo.WorkingDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            Process exeProcess = null;
            int exitCode = -1;
            try
            {
                exeProcess = Process.Start(utilVersionProcessInfo);
                if (exeProcess != null)
                {
                    exeProcess.WaitForExit();
                    exitCode = exeProcess.ExitCode;
                    exeProcess.Dispose();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }

            // A missing tool gives cmd a non-zero exit code, and a failure to start cmd leaves -1;
            // both read as not available.
            return (exitCode == 0);
        }

        /// <summary>
        /// Creates TempPathRoot if it is missing and reports any failure as false instead of
        /// throwing, so callers raise their own access error naming the workbook.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool SetupTempRootPath()
        {
            bool result = true;
            try
            {
                if (!Directory.Exists(this.TempPathRoot))
                {
                    Directory.CreateDirectory(this.TempPathRoot);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Deletes TempPathRoot recursively only when DeleteTempPathRootOnClose is set; errors,
        /// such as files still in use, are swallowed so Dispose always completes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void CleanupTempRootPath()
        {
            try
            {
                if (this.DeleteTempPathRootOnClose && Directory.Exists(this.TempPathRoot))
                {
                    Directory.Delete(this.TempPathRoot, true);
                }
            }
            catch
            {
            }
        }
        
        #endregion
    }
}
