using System.ComponentModel;
using System.Data;

namespace CylaRo
{
    /// <summary>
    /// The data of the statistics chart: table Stats holds one row with the number of differences of each kind
    /// the option rows 4 to 14 list (0 for a kind whose row is not ticked).
    /// </summary>
    [DesignerCategory("code")]
    public class DataSet1 : DataSet
    {
        private readonly DataTable stats = new DataTable("Stats");

        public DataSet1()
        {
            foreach (string kind in new string[] { "Structural", "Formula", "SysGenFormula", "SysGenFormulaWithErrors", "EnteredValue", "CalculatedValue", "NamedItem", "SysGenNamedItem", "SysGenNamedItemWithErrors", "CodeModules", "DataConnection" })
            {
                stats.Columns.Add(kind, typeof(int));
            }
            Tables.Add(stats);
        }

        public DataTable Stats
        {
            get { return stats; }
        }
    }
}
