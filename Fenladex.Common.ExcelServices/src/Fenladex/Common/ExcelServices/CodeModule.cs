using System.Collections.Generic;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Represents the code within a module
    /// </summary>
    public class CodeModule
    {
        /// <summary>
        /// Internal constructor for CodeModule
        /// </summary>
        /// <remarks>
        /// Initializes module name and declarations to empty strings and Procedures to an empty collection
        /// </remarks>
        internal CodeModule()
        {
            // Empty rather than null, so callers need no null checks before this assembly assigns
            // real values.
            ModuleName = "";
            Declarations = "";
            // A module without procedures exposes an empty read-only collection, never null.
            Procedures = new List<CodeModuleProcedure>().AsReadOnly();
        }

        /// <summary>
        /// Name of the module
        /// </summary>
        public string ModuleName { get; internal set; }
        
        /// <summary>
        /// Declarations portion of the module code
        /// </summary>
        public string Declarations { get; internal set; }

        /// <summary>
        /// Procedures in this module
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<CodeModuleProcedure> Procedures { get; internal set; }
    }
}
