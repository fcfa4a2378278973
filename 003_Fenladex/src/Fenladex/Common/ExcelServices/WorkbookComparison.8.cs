using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Fenladex.Common.ExcelServices
{
    public partial class WorkbookComparison
    {
        /// <summary>
        /// Compares the entered and calculated values of the named ranges whose bounds changed.
        /// </summary>
        /// <param name="info">Compared workbook changes.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareCellContents(ChangeRecordInfo info)
        {
            this.CompareCellValues(info);
            this.CompareFormulaCells(info);
        }

        /// <summary>
        /// Removes a formula change whose only difference is the target of an external link, collecting the link.
        /// The workbook's external links are not read yet, so no formula change is removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PruneCellFormula(Dictionary<string, string> linked, Dictionary<string, string> originalPivotDefinitions, Dictionary<string, string> modifiedPivotDefinitions, ChangeRecordInfo e, ref int index)
        {
        }

        /// <summary>
        /// Removes a named item change whose only difference is the target of an external link, collecting the link.
        /// The workbook's external links are not read yet, so no named item change is removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PruneNamedItem(Dictionary<string, string> linked, Dictionary<string, string> originalPivotDefinitions, ChangeRecordInfo e, ref int index)
        {
        }
    }
}
