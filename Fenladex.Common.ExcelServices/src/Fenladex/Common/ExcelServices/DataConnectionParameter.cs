using System;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// Represents a parameter of a DataConnection
    /// </summary>
    public class DataConnectionParameter
    {
        /// <summary>
        /// Internal constructor for DataConnectionParameter
        /// </summary>
        /// <remarks>
        /// Initializes ParameterType to "prompt", CellAddress and Value to empty strings
        /// </remarks>
        internal DataConnectionParameter()
        {
            // Default type until code in this assembly assigns another, as only it can set these
            // properties.
            ParameterType = "prompt";
            // Empty rather than null, so a parameter with no cell or value still reads as a string
            // without null checks.
            CellAddress = "";
            Value = "";
        }

        /// <summary>
        /// Type of parameter
        /// </summary>
        public string ParameterType { get; internal set; }

        /// <summary>
        /// Location of parameter within the Excel worksheet
        /// </summary>
        public string CellAddress { get; internal set; }

        /// <summary>
        /// Parameter value 
        /// </summary>
        public string Value { get; internal set; }
    }
}
