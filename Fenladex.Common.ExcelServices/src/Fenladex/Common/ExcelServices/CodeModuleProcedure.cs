namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Represents a procedure within a CodeModule
    /// </summary>
    public class CodeModuleProcedure
    {
        /// <summary>
        /// Internal constructor for CodeModuleProcedure
        /// </summary>
        /// <param name="procedureName">Name of the procedure</param>
        /// <param name="procedureText">Body of the procedure text</param>
        internal CodeModuleProcedure(string procedureName, string procedureText)
        {
            // Arguments are stored unchecked, so a null name or text reaches the getters as null.
            this.ProcedureName = procedureName;
            // Both properties are get-only, so a procedure never changes after construction.
            this.ProcedureText = procedureText;
        }

        /// <summary>
        /// The name of the procedure
        /// </summary>
        public string ProcedureName { get; }

        /// <summary>
        /// The body of the procedure
        /// </summary>
        public string ProcedureText { get; }
    }
}
