namespace Fenladex.Common.ExcelServices
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using FormulaParsing;
    using OpenMcdf;
    using S = DocumentFormat.OpenXml.Spreadsheet;

    /// <summary>
    /// The rest of the workbook: external links, defined names, data connections, pivot tables and VBA code modules.
    /// </summary>
    public partial class OpenXmlDetails
    {
        private static readonly Regex ProcedureHeader = new Regex(@"^\s*(?:(?:Public|Private|Friend)\s+)?(?:Static\s+)?(?:Sub|Function|Property\s+(?:Get|Let|Set))\s+([A-Za-z_][A-Za-z0-9_]*)", RegexOptions.IgnoreCase);

        private static readonly Regex ProcedureEnd = new Regex(@"^\s*End\s+(?:Sub|Function|Property)\b", RegexOptions.IgnoreCase);

        /// <summary>
        /// Decompresses an MS-OVBA compressed container (the dir stream and the source of a VBA module).
        /// </summary>
        /// <param name="data">The bytes holding the container.</param>
        /// <param name="offset">Where the container starts.</param>
        /// <returns>The decompressed bytes.</returns>
        internal static byte[] DecompressContainer(byte[] data, int offset)
        {
            List<byte> result = new List<byte>();
            int position = offset + 1;
            while (offset < data.Length && data[offset] == 1 && position + 2 <= data.Length)
            {
                int header = data[position] | (data[position + 1] << 8);
                int end = Math.Min(data.Length, position + (header & 0x0FFF) + 3);
                int chunkStart = result.Count;
                position += 2;
                while (position < end)
                {
                    if ((header & 0x8000) == 0)
                    {
                        result.Add(data[position++]);
                        continue;
                    }

                    byte flags = data[position++];
                    for (int bit = 0; bit < 8 && position < end; bit++)
                    {
                        if ((flags & (1 << bit)) == 0)
                        {
                            result.Add(data[position++]);
                            continue;
                        }

                        // A copy token: its split between offset and length bits grows with the chunk's decompressed size.
                        int token = data[position] | (data[position + 1] << 8);
                        position += 2;
                        int bitCount = 4;
                        while ((1 << bitCount) < result.Count - chunkStart)
                        {
                            bitCount++;
                        }

                        int length = (token & (0xFFFF >> bitCount)) + 3;
                        int copy = result.Count - ((token >> (16 - bitCount)) + 1);
                        for (int i = 0; i < length; i++)
                        {
                            result.Add(result[copy + i]);
                        }
                    }
                }
            }

            return result.ToArray();
        }

        private static string Attribute(OpenXmlElement element, string name)
        {
            return element == null ? "" : element.GetAttributes().Where(a => a.LocalName == name).Select(a => a.Value).FirstOrDefault() ?? "";
        }

        private static OpenXmlElement Child(OpenXmlElement element, string name)
        {
            return element == null ? null : element.ChildElements.FirstOrDefault(c => c.LocalName == name);
        }

        /// <summary>
        /// Gets the external workbooks of the formulas: their paths ("[1]" in a formula) and their "folder\[file]" forms.
        /// </summary>
        private static string[][] ReadExternalLinks(WorkbookPart workbookPart, string originalPath)
        {
            List<string> paths = new List<string>();
            S.ExternalReferences references = workbookPart.Workbook.ExternalReferences;
            foreach (S.ExternalReference reference in references == null ? Enumerable.Empty<S.ExternalReference>() : references.Elements<S.ExternalReference>())
            {
                ExternalWorkbookPart part = workbookPart.GetPartById(reference.Id.Value) as ExternalWorkbookPart;
                string id = Attribute(Child(part == null ? null : part.ExternalLink, "externalBook"), "id");
                ExternalRelationship target = part == null ? null : part.ExternalRelationships.FirstOrDefault(r => r.Id == id);
                paths.Add(target == null ? "" : CellReferenceParser.ResolveLinkPath(originalPath ?? "", "", target.Uri.OriginalString));
            }

            return new[] { paths.ToArray(), paths.Select(p => p.Substring(0, p.LastIndexOfAny(new[] { '\\', '/' }) + 1) + "[" + p.Substring(p.LastIndexOfAny(new[] { '\\', '/' }) + 1) + "]").ToArray() };
        }

        private static CodeModule ReadCodeModule(string name, string source)
        {
            StringBuilder declarations = new StringBuilder();
            StringBuilder pending = new StringBuilder();
            List<CodeModuleProcedure> procedures = new List<CodeModuleProcedure>();
            StringBuilder procedure = null;
            string procedureName = "";
            foreach (string line in source.Replace("\r\n", "\n").Split('\n').Where(l => !l.StartsWith("Attribute ", StringComparison.OrdinalIgnoreCase)))
            {
                if (procedure == null)
                {
                    // Lines between two procedures belong to the one they stand before, as in the VBA editor.
                    Match header = ProcedureHeader.Match(line);
                    if (!header.Success)
                    {
                        (procedures.Count == 0 ? declarations : pending).Append(line).Append("\r\n");
                        continue;
                    }

                    procedure = new StringBuilder(pending.ToString().TrimStart());
                    procedureName = header.Groups[1].Value;
                    pending.Clear();
                }

                procedure.Append(line).Append("\r\n");
                if (ProcedureEnd.IsMatch(line))
                {
                    procedures.Add(new CodeModuleProcedure(procedureName, procedure.ToString().TrimEnd()));
                    procedure = null;
                }
            }

            // Lines after the last procedure belong to it, as in the VBA editor.
            if (procedures.Count > 0)
            {
                procedures[procedures.Count - 1] = new CodeModuleProcedure(procedures[procedures.Count - 1].ProcedureName, (procedures[procedures.Count - 1].ProcedureText + "\r\n" + pending).TrimEnd());
            }

            CodeModule module = new CodeModule();
            module.ModuleName = name;
            module.Declarations = declarations.ToString().Trim();
            module.Procedures = procedures.AsReadOnly();
            return module;
        }

        private void ReadDefinedNames(S.Workbook workbook, string[][] links)
        {
            foreach (S.DefinedName name in workbook.DefinedNames == null ? Enumerable.Empty<S.DefinedName>() : workbook.DefinedNames.Elements<S.DefinedName>())
            {
                int sheet = name.LocalSheetId == null ? -1 : (int)name.LocalSheetId.Value;
                this.DefinedNames.Add(new DefinedName(sheet >= 0 && sheet < this.Worksheets.Count ? this.Worksheets[sheet].SheetName : "", name.Name.Value,
                    "=" + CellReferenceParser.ReplaceBracketReferences(name.Text, links[0], links[1])));
            }
        }

        private void ReadDataConnections(WorkbookPart workbookPart)
        {
            if (workbookPart.ConnectionsPart == null)
            {
                return;
            }

            foreach (OpenXmlElement element in workbookPart.ConnectionsPart.Connections.ChildElements.Where(c => c.LocalName == "connection"))
            {
                OpenXmlElement database = Child(element, "dbPr");
                OpenXmlElement web = Child(element, "webPr");
                OpenXmlElement text = Child(element, "textPr");
                string type = Attribute(element, "type");
                string command = Attribute(database, "commandType");
                DataConnection connection = new DataConnection();
                connection.ConnectionName = Attribute(element, "name");
                connection.ConnectionDescription = Attribute(element, "description");
                connection.ConnectionType = type == "4" ? (Attribute(web, "xml") == "1" ? Properties.Resources.ConnectionTypeXml : Properties.Resources.ConnectionTypeWeb)
                    : type == "6" ? Properties.Resources.ConnectionTypeText
                    : Child(element, "olapPr") != null ? Properties.Resources.ConnectionTypeDatabaseCube
                    : command == "2" ? Properties.Resources.ConnectionTypeDatabaseQuery
                    : command == "3" ? Properties.Resources.ConnectionTypeDatabaseTable : Properties.Resources.ConnectionTypeDatabase;
                connection.SourceFile = new[] { Attribute(text, "sourceFile"), Attribute(element, "sourceFile"), Attribute(web, "url") }.FirstOrDefault(s => s.Length > 0) ?? "";
                connection.WebPostData = Attribute(web, "post");
                connection.TextFileDelimited = text != null && Attribute(text, "delimited") != "0" && Attribute(text, "delimited") != "false";
                connection.DatabaseConnection = Attribute(database, "connection");
                connection.DatabaseCommand = Attribute(database, "command");
                connection.DatabaseServerCommand = Attribute(database, "serverCommand");
                OpenXmlElement parameters = Child(element, "parameters");
                foreach (OpenXmlElement item in parameters == null ? Enumerable.Empty<OpenXmlElement>() : parameters.ChildElements)
                {
                    DataConnectionParameter parameter = new DataConnectionParameter();
                    parameter.ParameterType = Attribute(item, "parameterType").Length > 0 ? Attribute(item, "parameterType") : parameter.ParameterType;
                    parameter.CellAddress = Attribute(item, "cell");
                    parameter.Value = new[] { "string", "double", "integer", "boolean" }.Select(a => Attribute(item, a)).FirstOrDefault(v => v.Length > 0) ?? "";
                    connection.DatabaseParameters.Add(parameter);
                }

                this.DataConnections.Add(connection);
            }
        }

        private void ReadPivotTables(WorkbookPart workbookPart)
        {
            foreach (S.Sheet sheet in workbookPart.Workbook.Sheets.Elements<S.Sheet>())
            {
                WorksheetPart part = workbookPart.GetPartById(sheet.Id.Value) as WorksheetPart;
                foreach (PivotTablePart pivot in part == null ? Enumerable.Empty<PivotTablePart>() : part.PivotTableParts)
                {
                    S.PivotTableDefinition definition = pivot.PivotTableDefinition;
                    string[] fields = pivot.PivotTableCacheDefinitionPart == null ? new string[0]
                        : pivot.PivotTableCacheDefinitionPart.PivotCacheDefinition.Descendants<S.CacheField>().Select(f => f.Name.Value).ToArray();
                    Func<string, string, Collection<string>> names = (list, attribute) => new Collection<string>(
                        (Child(definition, list) ?? new S.RowFields()).ChildElements.Select(f => Attribute(f, attribute))
                        .Select(v => { int index; return int.TryParse(v, out index) && index >= 0 && index < fields.Length ? fields[index] : v; }).ToList());
                    PivotTable table = new PivotTable();
                    table.TableName = definition.Name.Value;
                    table.SheetName = sheet.Name.Value;
                    table.Location = definition.Location.Reference.Value;
                    table.LocationRectangle = CellReferenceParser.ParseRange(table.Location);
                    table.PageFields = names("pageFields", "fld");
                    table.RowFields = names("rowFields", "x");
                    table.ColumnFields = names("colFields", "x");
                    table.DataFields = names("dataFields", "name");
                    this.PivotTables.Add(table);
                }
            }
        }

        /// <summary>
        /// Reads the VBA modules of the project: the dir stream lists each module's name, stream and source offset.
        /// </summary>
        private void ReadCodeModules(WorkbookPart workbookPart)
        {
            if (workbookPart.VbaProjectPart == null)
            {
                return;
            }

            MemoryStream project = new MemoryStream();
            using (Stream stream = workbookPart.VbaProjectPart.GetStream())
            {
                stream.CopyTo(project);
            }

            using (RootStorage root = RootStorage.Open(project))
            {
                Storage vba = root.OpenStorage("VBA");
                byte[] dir = DecompressContainer(OpenXmlFile.ReadStream(vba, "dir"), 0);
                Encoding encoding = Encoding.GetEncoding(1252);
                string name = "";
                string streamName = "";
                for (int position = 0; position + 6 <= dir.Length;)
                {
                    int id = BitConverter.ToUInt16(dir, position);
                    int size = BitConverter.ToInt32(dir, position + 2) + (id == 0x0009 ? 2 : 0);
                    position += 6;
                    if (id == 0x0003)
                    {
                        encoding = Encoding.GetEncoding(BitConverter.ToUInt16(dir, position));
                    }
                    else if (id == 0x0019 || id == 0x001A)
                    {
                        name = id == 0x0019 ? encoding.GetString(dir, position, size) : name;
                        streamName = encoding.GetString(dir, position, size);
                    }
                    else if (id == 0x0031)
                    {
                        string source = encoding.GetString(DecompressContainer(OpenXmlFile.ReadStream(vba, streamName), BitConverter.ToInt32(dir, position)));
                        this.CodeModules.Add(ReadCodeModule(name, source));
                    }

                    position += size;
                }
            }
        }
    }
}
