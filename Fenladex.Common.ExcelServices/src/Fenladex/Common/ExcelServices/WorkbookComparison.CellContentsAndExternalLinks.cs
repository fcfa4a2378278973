using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Fenladex.Common.ExcelServices
{
    public partial class WorkbookComparison
    {
        private static readonly Regex ExternalReference = new Regex(@"'((?:[^']|'')*)'!|(?<![\w.\]'])([^\s'!(),;=+\-*/&^<>{}""]*[\\\[][^\s'!(),;=+\-*/&^<>{}""]*)!");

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
        /// Removes a formula change whose only difference is the target of an external link, collecting the link
        /// (old -> new) so that it is reported once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PruneCellFormula(Dictionary<string, string> linked, Dictionary<string, string> originalPivotDefinitions, Dictionary<string, string> formulaLinks, ChangeRecordInfo e, ref int index)
        {
            ChangeCellFormulaChanged record = (ChangeCellFormulaChanged)e.GetRecordList()[index];
            Dictionary<string, string> links = GetExternalLinkChanges(record.OldFormula, record.NewFormula);
            if (links != null)
            {
                foreach (KeyValuePair<string, string> link in links)
                {
                    linked[link.Key] = link.Value;
                    formulaLinks[link.Key] = link.Value;
                }

                e.GetRecordList().RemoveAt(index--);
            }
        }

        /// <summary>
        /// Removes a named item change whose only difference is the target of an external link: a link not yet
        /// collected from the formulas is reported in its place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PruneNamedItem(Dictionary<string, string> linked, Dictionary<string, string> originalPivotDefinitions, ChangeRecordInfo e, ref int index)
        {
            ChangeNamedItemChanged record = (ChangeNamedItemChanged)e.GetRecordList()[index];
            Dictionary<string, string> links = GetExternalLinkChanges(record.OldRefersTo, record.NewRefersTo);
            if (links != null)
            {
                e.GetRecordList().RemoveAt(index--);
                foreach (KeyValuePair<string, string> link in links.Where(l => !linked.ContainsKey(l.Key)))
                {
                    linked[link.Key] = link.Value;
                    e.GetRecordList().Insert(++index, new ChangeExternalLinkChanged(link.Key, link.Value));
                }
            }
        }

        /// <summary>
        /// Gets the external workbooks (old -> new) that two formulas refer to differently, or null when anything else differs.
        /// </summary>
        private static Dictionary<string, string> GetExternalLinkChanges(string oldFormula, string newFormula)
        {
            List<string> oldLinks = new List<string>();
            List<string> newLinks = new List<string>();
            if (!string.Equals(SplitExternalLinks(oldFormula, oldLinks), SplitExternalLinks(newFormula, newLinks), StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            Dictionary<string, string> links = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < oldLinks.Count; i++)
            {
                if (!string.Equals(oldLinks[i], newLinks[i], StringComparison.OrdinalIgnoreCase))
                {
                    links[oldLinks[i]] = newLinks[i];
                }
            }

            return links.Count > 0 ? links : null;
        }

        /// <summary>
        /// Replaces the external workbooks of a formula ('folder\[book.xlsx]Sheet'!A1, 'folder\book.xlsx'!Name) by a mark, listing their paths.
        /// </summary>
        private static string SplitExternalLinks(string formula, List<string> links)
        {
            return ExternalReference.Replace(formula, m =>
            {
                string reference = (m.Groups[1].Success ? m.Groups[1].Value.Replace("''", "'") : m.Groups[2].Value);
                int open = reference.LastIndexOf('[');
                int close = reference.LastIndexOf(']');
                if (open >= 0 && close > open)
                {
                    links.Add(reference.Substring(0, open) + reference.Substring(open + 1, close - open - 1));
                    return "'\u0001" + reference.Substring(close + 1) + "'!";
                }

                if (reference.IndexOfAny(new[] { '\\', '/', ':' }) < 0)
                {
                    return m.Value;
                }

                links.Add(reference);
                return "'\u0001'!";
            });
        }
    }
}
