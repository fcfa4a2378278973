/*
 * Holds one IWritableWorkbook reference, passed in and exposed as a public field.
 */
using Fenladex.Common.ExcelServices;

internal class WorkbookHandle
{
    public IWritableWorkbook WritableWorkbookProxy;

    public WorkbookHandle(IWritableWorkbook workbook)
    {
        this.WritableWorkbookProxy = workbook;
    }
}
