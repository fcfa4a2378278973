using System.Diagnostics.CodeAnalysis;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    ///     Provides iterative calculation settings.
    ///  </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct IterativeCalculation
    {
        /// <summary>
        /// Iterative calculation flag.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public bool Enabled;


        /// <summary>
        /// User defined max iterations count.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public int MaxIterations;

        /// <summary>
        /// User defined max change.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public double MaxChange;
    }
}
