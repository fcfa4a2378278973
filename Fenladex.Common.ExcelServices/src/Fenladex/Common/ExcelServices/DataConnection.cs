using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// A connection of the workbook to external data.
    /// </summary>
    public class DataConnection
    {
        internal DataConnection()
        {
            ConnectionName = "";
            ConnectionDescription = "";
            ConnectionType = "";
            SourceFile = "";
            WebPostData = "";
            DatabaseConnection = "";
            DatabaseCommand = "";
            DatabaseServerCommand = "";
            DatabaseParameters = new Collection<DataConnectionParameter>();
        }

        public string ConnectionName { get; internal set; }

        public string ConnectionDescription { get; internal set; }

        public string ConnectionType { get; internal set; }

        public string SourceFile { get; internal set; }

        public string WebPostData { get; internal set; }

        public bool TextFileDelimited { get; internal set; }

        public string DatabaseConnection { get; internal set; }

        public string DatabaseCommand { get; internal set; }

        public string DatabaseServerCommand { get; internal set; }

        public Collection<DataConnectionParameter> DatabaseParameters { get; internal set; }

        /// <summary>
        /// Tells whether the other connection has the same definition as this one.
        /// </summary>
        /// <param name="other">The connection to compare with.</param>
        /// <returns>True if nothing but the name may differ.</returns>
        internal bool HasSameDefinition(DataConnection other)
        {
            return other != null
                && string.Equals(ConnectionDescription, other.ConnectionDescription, StringComparison.Ordinal)
                && string.Equals(ConnectionType, other.ConnectionType, StringComparison.Ordinal)
                && string.Equals(SourceFile, other.SourceFile, StringComparison.Ordinal)
                && string.Equals(WebPostData, other.WebPostData, StringComparison.Ordinal)
                && TextFileDelimited == other.TextFileDelimited
                && string.Equals(DatabaseConnection, other.DatabaseConnection, StringComparison.Ordinal)
                && string.Equals(DatabaseCommand, other.DatabaseCommand, StringComparison.Ordinal)
                && string.Equals(DatabaseServerCommand, other.DatabaseServerCommand, StringComparison.Ordinal)
                && DatabaseParameters.Select(p => p.ParameterType + "\n" + p.CellAddress + "\n" + p.Value)
                    .SequenceEqual(other.DatabaseParameters.Select(p => p.ParameterType + "\n" + p.CellAddress + "\n" + p.Value));
        }
    }
}
