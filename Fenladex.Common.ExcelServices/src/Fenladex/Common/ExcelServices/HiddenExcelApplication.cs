using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// An invisible instance of Microsoft Excel used to open, create and save workbooks.
    /// </summary>
    public class HiddenExcelApplication : IDisposable
    {
        private Excel.Application application;

        private Collection<string> passwords;

        /// <summary>
        /// Initializes a new instance of the <see cref="HiddenExcelApplication"/> class.
        /// </summary>
        public HiddenExcelApplication()
            : this(new string[0])
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HiddenExcelApplication"/> class.
        /// </summary>
        /// <param name="passwordList">The passwords tried when a workbook is opened.</param>
        public HiddenExcelApplication(string[] passwordList)
        {
            this.passwords = new Collection<string>(passwordList);
            this.application = new Excel.Application();
            this.application.Visible = false;
        }

        /// <summary>
        /// Gets the major version number of Excel.
        /// </summary>
        public double Version
        {
            get
            {
                return double.Parse(this.application.Version, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the number of rows of a worksheet in this version of Excel.
        /// </summary>
        public int MaximumRows
        {
            get
            {
                return this.Version < 12 ? 65536 : 1048576;
            }
        }

        /// <summary>
        /// Gets the number of columns of a worksheet in this version of Excel.
        /// </summary>
        public int MaximumColumns
        {
            get
            {
                return this.Version < 12 ? 256 : 16384;
            }
        }

        /// <summary>
        /// Sets the passwords tried when a workbook is opened.
        /// </summary>
        public void SetPasswordList(Collection<string> passwordList)
        {
            this.passwords = new Collection<string>(CollectionExtensions.ConvertToArray(passwordList));
        }

        /// <summary>
        /// Opens a workbook, trying each password until one fits.
        /// </summary>
        public Excel.Workbook OpenWorkbook(string path, bool readOnly, bool updateLinks)
        {
            return this.OpenWorkbook(path, readOnly, updateLinks, Excel.XlCorruptLoad.xlNormalLoad);
        }

        /// <summary>
        /// Opens a workbook, trying each password until one fits, repairing it when asked.
        /// </summary>
        public Excel.Workbook OpenWorkbook(string path, bool readOnly, bool updateLinks, Excel.XlCorruptLoad corruptLoad)
        {
            for (int i = 0; ; i++)
            {
                object password = i < this.passwords.Count ? this.passwords[i] : Type.Missing;
                try
                {
                    return this.application.Workbooks.Open(path, updateLinks ? 3 : 0, readOnly, Type.Missing, password, Type.Missing, true,
                        Type.Missing, Type.Missing, false, false, Type.Missing, false, Type.Missing, corruptLoad);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    if (i >= this.passwords.Count - 1)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a workbook and saves it at the given path.
        /// </summary>
        public Excel.Workbook CreateWorkbook(string path)
        {
            Excel.Workbook workbook = this.application.Workbooks.Add(Type.Missing);
            if (!this.SaveWorkbookAs(workbook, path))
            {
                this.CloseWorkbook(workbook);
                throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture, Properties.Resources.UnableToCreateWorkbookError, path));
            }

            return workbook;
        }

        /// <summary>
        /// Saves the workbook at the given path in the format its extension names.
        /// </summary>
        public bool SaveWorkbookAs(Excel.Workbook workbook, string path)
        {
            Excel.XlFileFormat format = Excel.XlFileFormat.xlOpenXMLWorkbook;
            string extension = Path.GetExtension(path).ToUpperInvariant();
            if (extension == ".XLS")
            {
                format = Excel.XlFileFormat.xlExcel8;
            }
            else if (extension == ".XLSM")
            {
                format = Excel.XlFileFormat.xlOpenXMLWorkbookMacroEnabled;
            }

            try
            {
                workbook.SaveAs(path, format, Type.Missing, Type.Missing, false, false, Excel.XlSaveAsAccessMode.xlNoChange,
                    Excel.XlSaveConflictResolution.xlLocalSessionChanges, false, Type.Missing, Type.Missing, false);
                return true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes the workbook without saving it.
        /// </summary>
        public void CloseWorkbook(Excel.Workbook workbook)
        {
            workbook.Close(false, Type.Missing, Type.Missing);
        }

        /// <summary>
        /// Closes Excel.
        /// </summary>
        public void Dispose()
        {
            if (this.application != null)
            {
                this.application.Quit();
                this.application = null;
            }

            GC.SuppressFinalize(this);
        }
    }
}
