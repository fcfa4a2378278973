using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.Office.Interop.Excel;

using FormulaParsing;
using Fenladex.Common.ExcelServices;
using Fenladex.Common.ExcelServices.Properties;

using Point = System.Drawing.Point;


namespace WorkbookWriters
{
	#region internal class WorkbookWriter

/// <summary>
	/// Excel 2007/2010 workbook implementation for the IWritableWorkbook interface.
	/// </summary>
	internal class WorkbookWriter : IWritableWorkbook
	{

		private _Workbook m_Workbook = null;

		#region constructor

		/// <summary>
		/// Constructs a 2007 workbook writer instance.
		/// </summary>
		/// <param name="workbook">
		/// Native workbook object.
		/// </param>
		/// <param name="clear">
		/// Flag to clear the existing sheet contents.
		/// </param>
		internal WorkbookWriter(Workbook workbook, bool clear)
		{
			if (workbook == null) throw new ArgumentNullException("workbook");

			m_Workbook = workbook;

			if (clear)
			{
				//delete all but one sheet, rename remaining sheet to default name
				while (m_Workbook.Worksheets.Count > 1)
				{
					((_Worksheet)m_Workbook.Worksheets[m_Workbook.Worksheets.Count]).Delete();
				}
				((_Worksheet)m_Workbook.Worksheets[1]).Name = "Sheet1";
			}
		}

		#endregion constructor


		#region IWorkbook properties

		/// <summary>
		/// Workbook name.
		/// </summary>
		public string Name
		{
			get 
			{
				if (m_Workbook != null)
				{
					return m_Workbook.Name;
				}
				return "";
			}
		}

		/// <summary>
		/// Full path to workbook.
		/// </summary>
		public string FullName
		{
			get
			{
				if (m_Workbook != null)
				{
					return m_Workbook.FullName;
				}
				return "";
			}
		}

		/// <summary>
		/// Workbook title.
		/// </summary>
		public string Title
		{
			get
			{
				if (m_Workbook != null)
				{
					return m_Workbook.Title;
				}
				return "";
			}
			set
			{
				if (m_Workbook != null)
				{
					m_Workbook.Title = value;
				}
			}
		}

		/// <summary>
		/// Number of sheets in the workbook.
		/// </summary>
		public int SheetCount
		{
			get
			{
				if (m_Workbook != null)
				{
					return m_Workbook.Worksheets.Count;
				}
				return 0;
			}
		}

		#endregion IWorkbook properties
		

		#region IWorkbook methods

		/// <summary>
		/// Saves the workbook, if necessary.
		/// </summary>
		public void Save()
		{
			if ((m_Workbook != null) && !m_Workbook.Saved && !m_Workbook.ReadOnly)
			{
				//activate first sheet before saving to prevent cell pointer from getting lost
				_Worksheet sheet = (_Worksheet)m_Workbook.Worksheets[1];
				if (sheet != null)
				{
					sheet.Activate();
				}

				//create save as parameters
				object format = System.Type.Missing;
				switch (System.IO.Path.GetExtension(m_Workbook.FullName).ToUpperInvariant())
				{
					case ".XLS":
						{
							//get app version
							int version = 0;
							string[] versionParts = m_Workbook.Application.Version.Split('.');
							if (versionParts.Length > 0)
							{
								version = int.Parse(versionParts[0], CultureInfo.InvariantCulture);
							}

							//Excel 2007 and newer need the explicit 97-2003 format for legacy files
							if (version < 12)
							{
								format = Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal;
							}
							else
							{
								format = Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel8;
							}
							break;
						}
					case ".XLSX":
						format = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook;
						break;
					case ".XLTX":
						format = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLTemplate;
						break;
				}

				m_Workbook.SaveAs(m_Workbook.FullName, format, Type.Missing, Type.Missing,
					false, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
					Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlLocalSessionChanges,
					false, Type.Missing, Type.Missing, false);
			}
		}

		#endregion IWorkbook methods


		#region IWritableWorkbook methods

		/// <summary>
		/// Adds a sheet to the workbook.
		/// </summary>
		/// <param name="sheetName">
		/// Sheet name.
		/// </param>
		/// <returns>
		/// Index of new sheet, or -1 if error.
		/// </returns>
		public int AddSheet(string sheetName)
		{
			if (m_Workbook != null)
			{
				//if sheet exists, return existing index
				for (int i = 0; i < m_Workbook.Worksheets.Count; i++)
				{
					if (string.Compare(((_Worksheet)m_Workbook.Worksheets[i + 1]).Name, sheetName, StringComparison.CurrentCultureIgnoreCase) == 0)
					{
						return i;
					}
				}

				//sheet doesn't exist, so create it after all other sheets and set name
				_Worksheet sheet = (_Worksheet)m_Workbook.Worksheets.Add(Type.Missing, m_Workbook.Worksheets[m_Workbook.Worksheets.Count], Type.Missing, XlSheetType.xlWorksheet);
				sheet.Name = sheetName;

				//find insertion place
				int idx = -1;
				for (int i = 0; i < m_Workbook.Worksheets.Count; i++)
				{
					if (((_Worksheet)m_Workbook.Worksheets[i + 1]).Name == sheetName)
					{
						idx = i;
						break;
					}
				}

				return idx;
			}
			return -1;
		}

		/// <summary>
		/// Deletes a sheet from the workbook.
		/// </summary>
		/// <param name="index">
		/// Zero-based sheet index.
		/// </param>
		public void DeleteSheet(int index)
		{
			if ((m_Workbook != null) && (index < m_Workbook.Worksheets.Count) && (m_Workbook.Worksheets.Count > 1))
			{
				((_Worksheet)m_Workbook.Worksheets[index + 1]).Delete();
			}
		}

		/// <summary>
		/// Retrieves the sheet name at the specified index.
		/// </summary>
		/// <param name="index">
		/// Zero-based sheet index.
		/// </param>
		/// <returns>
		/// Sheet name, or empty string if error.
		/// </returns>
		public string GetSheetName(int index)
		{
			string name = "";

			if ((m_Workbook != null) && (index < m_Workbook.Worksheets.Count))
			{
				name = ((_Worksheet)m_Workbook.Worksheets[index + 1]).Name;
			}

			return name;
		}

		/// <summary>
		/// Sets the sheet name at the specified index.
		/// </summary>
		/// <param name="index">
		/// Zero-based sheet index.
		/// </param>
		/// <param name="name">
		/// Sheet name.
		/// </param>
		public void SetSheetName(int index, string name)
		{
			if ((m_Workbook != null) && (index < m_Workbook.Worksheets.Count))
			{
				((_Worksheet)m_Workbook.Worksheets[index + 1]).Name = name;
			}
		}

		/// <summary>
		/// Sets the cell text.
		/// </summary>
		/// <param name="sheetIndex">
		/// Zero-based sheet index.
		/// </param>
		/// <param name="rowIndex">
		/// Zero-based row index.
		/// </param>
		/// <param name="columnIndex">
		/// Zero-based column index.
		/// </param>
		/// <param name="text">
		/// Cell text.
		/// </param>
		public void SetCellText(int sheetIndex, int rowIndex, int columnIndex, string text)
		{
			if ((m_Workbook != null) && (sheetIndex < m_Workbook.Worksheets.Count))
			{
				_Worksheet worksheet = (_Worksheet)m_Workbook.Worksheets[sheetIndex + 1];
				try
				{
					worksheet.get_Range(CellReferenceParser.PointToReference(new Point(columnIndex + 1, rowIndex + 1)), Type.Missing).set_Value(Type.Missing, text);
				}
				catch (COMException comEx)
				{
					//swallow bad coordinate exception (occasionally shows up in Excel 2007)
					if (comEx.ErrorCode != -2146827284)
					{
						throw;
					}
				}
			}
		}
		
		/// <summary>
		/// Autofits rows within the specified range.
		/// </summary>
		/// <param name="sheetIndex">
		/// Zero-based sheet index.
		/// </param>
		/// <param name="startRowIndex">
		/// Zero-based start row index.
		/// </param>
		/// <param name="endRowIndex">
		/// Zero-based end row index.
		/// </param>
		public void AutoFitRows(int sheetIndex, int startRowIndex, int endRowIndex)
		{
			if ((m_Workbook != null) && (sheetIndex < m_Workbook.Worksheets.Count))
			{
				_Worksheet worksheet = (_Worksheet)m_Workbook.Worksheets[sheetIndex + 1];
				try
				{
					string start = CellReferenceParser.PointToReference(new Point(-1, startRowIndex + 1));
					string end = CellReferenceParser.PointToReference(new Point(-1, endRowIndex + 1));
					start = start.Substring(0, start.IndexOf(':'));
					end = end.Substring(0, end.IndexOf(':'));
					worksheet.get_Range(start + ":" + end, Type.Missing).Rows.AutoFit();
				}
				catch (COMException comEx)
				{
					//swallow bad coordinate exception (occasionally shows up in Excel 2007)
					if (comEx.ErrorCode != -2146827284)
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Autofits columns within the specified range.
		/// </summary>
		/// <param name="sheetIndex">
		/// Zero-based sheet index.
		/// </param>
		/// <param name="startColumnIndex">
		/// Zero-based start column index.
		/// </param>
		/// <param name="endColumnIndex">
		/// Zero-based end column index.
		/// </param>
		public void AutoFitColumns(int sheetIndex, int startColumnIndex, int endColumnIndex)
		{
			if ((m_Workbook != null) && (sheetIndex < m_Workbook.Worksheets.Count))
			{
				_Worksheet worksheet = (_Worksheet)m_Workbook.Worksheets[sheetIndex + 1];
				try
				{
					string start = CellReferenceParser.PointToReference(new Point(startColumnIndex + 1, -1));
					string end = CellReferenceParser.PointToReference(new Point(endColumnIndex + 1, -1));
					start = start.Substring(0, start.IndexOf(':'));
					end = end.Substring(0, end.IndexOf(':'));
					worksheet.get_Range(start + ":" + end, Type.Missing).Columns.AutoFit();
				}
				catch (COMException comEx)
				{
					//swallow bad coordinate exception (occasionally shows up in Excel 2007)
					if (comEx.ErrorCode != -2146827284)
					{
						throw;
					}
				}
			}
		}
		
		/// <summary>
		/// Sets the sheet contents with the specified XML formatted data.
		/// </summary>
		/// <param name="sheetIndex">
		/// Zero-based sheet index.
		/// </param>
		/// <param name="startRowIndex">
		/// Zero-based start row index.
		/// </param>
		/// <param name="startColumnIndex">
		/// Zero-based start column index.
		/// </param>
		/// <param name="endRowIndex">
		/// Zero-based end row index.
		/// </param>
		/// <param name="endColumnIndex">
		/// Zero-based end column index.
		/// </param>
		/// <param name="data">
		/// XML formatted data.
		/// </param>
		public void SetSheetXmlData(int sheetIndex, int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex, string data)
		{
			if ((m_Workbook != null) && (sheetIndex < m_Workbook.Worksheets.Count))
			{
				_Worksheet worksheet = (_Worksheet)m_Workbook.Worksheets[sheetIndex + 1];
				try
				{
					string start = CellReferenceParser.PointToReference(new Point(startColumnIndex + 1, startRowIndex + 1));
					string end = CellReferenceParser.PointToReference(new Point(endColumnIndex + 1, endRowIndex + 1));
					worksheet.get_Range(start + ":" + end, Type.Missing).set_Value(XlRangeValueDataType.xlRangeValueXMLSpreadsheet, data);
				}
				catch(Exception ex)
				{
					throw new UnauthorizedAccessException(string.Format(CultureInfo.CurrentCulture,
                        Resources.UnableToSetSheetDataError, worksheet.Name), ex);
				}
			}
		}

		/// <summary>
		/// Adds row to sheet with the specified row index.
		/// </summary>
		/// <param name="sheetName">
		/// Sheet name.
		/// </param>
		/// <param name="index">
		/// Zero-based row index.
		/// </param>
		public void AddRow(string sheetName, int index)
		{
			try
			{
				if (m_Workbook != null)
				{
					int sheetIdx = GetSheetAtName(sheetName);
					if (sheetIdx >= 0)
					{
						Microsoft.Office.Interop.Excel.Range range = ((_Worksheet)m_Workbook.Worksheets[sheetIdx + 1]).get_Range(CellReferenceParser.PointToReference(new Point(-1, index + 1)), Type.Missing);
						range.Insert(XlInsertShiftDirection.xlShiftDown, Type.Missing);
					}
				}
			}
			catch (COMException comEx)
			{
				//swallow bad coordinate exception (occasionally shows up in Excel 2007)
				if (comEx.ErrorCode != -2146827284)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Adds column to sheet with the specified column index.
		/// </summary>
		/// <param name="sheetName">
		/// Sheet name.
		/// </param>
		/// <param name="index">
		/// Zero-based column index.
		/// </param>
		public void AddColumn(string sheetName, int index)
		{
			try
			{
				if (m_Workbook != null)
				{
					int sheetIdx = GetSheetAtName(sheetName);
					if (sheetIdx >= 0)
					{
						Microsoft.Office.Interop.Excel.Range range = ((_Worksheet)m_Workbook.Worksheets[sheetIdx + 1]).get_Range(CellReferenceParser.PointToReference(new Point(index + 1, -1)), Type.Missing);
						range.Insert(XlInsertShiftDirection.xlShiftToRight, Type.Missing);
					}
				}
			}
			catch (COMException comEx)
			{
				//swallow bad coordinate exception (occasionally shows up in Excel 2007)
				if (comEx.ErrorCode != -2146827284)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Removes row from sheet with the specified row index.
		/// </summary>
		/// <param name="sheetName">
		/// Sheet name.
		/// </param>
		/// <param name="index">
		/// Zero-based row index.
		/// </param>
		public void DeleteRow(string sheetName, int index)
		{
			try
			{
				if (m_Workbook != null)
				{
					int sheetIdx = GetSheetAtName(sheetName);
					if (sheetIdx >= 0)
					{
						Microsoft.Office.Interop.Excel.Range range = ((_Worksheet)m_Workbook.Worksheets[sheetIdx + 1]).get_Range(CellReferenceParser.PointToReference(new Point(-1, index + 1)), Type.Missing);
						range.Delete(XlDeleteShiftDirection.xlShiftUp);
					}
				}
			}
			catch (COMException comEx)
			{
				//swallow bad coordinate exception (occasionally shows up in Excel 2007)
				if (comEx.ErrorCode != -2146827284)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Removes column from sheet with the specified column index.
		/// </summary>
		/// <param name="sheetName">
		/// Sheet name.
		/// </param>
		/// <param name="index">
		/// Zero-based column index.
		/// </param>
		public void DeleteColumn(string sheetName, int index)
		{
			try
			{
				if (m_Workbook != null)
				{
					int sheetIdx = GetSheetAtName(sheetName);
					if (sheetIdx >= 0)
					{
						Microsoft.Office.Interop.Excel.Range range = ((_Worksheet)m_Workbook.Worksheets[sheetIdx + 1]).get_Range(CellReferenceParser.PointToReference(new Point(index + 1, -1)), Type.Missing);
						range.Delete(XlDeleteShiftDirection.xlShiftToLeft);
					}
				}
			}
			catch (COMException comEx)
			{
				//swallow bad coordinate exception (occasionally shows up in Excel 2007)
				if (comEx.ErrorCode != -2146827284)
				{
					throw;
				}
			}
		}

		#endregion IWritableWorkbook methods


		#region private utility methods

		/// <summary>
		/// Retrieves the sheet index with the specified name.
		/// </summary>
		/// <param name="sheetName">
		/// Sheet name.
		/// </param>
		/// <returns>
		/// Sheet index, or -1 if not found.
		/// </returns>
		private int GetSheetAtName(string sheetName)
		{
			//look for the target sheet
			for (int i = 0; i < m_Workbook.Worksheets.Count; i++)
			{
				if (string.Compare(((_Worksheet)m_Workbook.Worksheets[i + 1]).Name, sheetName, StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					return i;
				}
			}

			//the sheet in question wasn't found
			return -1;
		}

		#endregion private utility methods
	}

	#endregion internal class WorkbookWriter
}
