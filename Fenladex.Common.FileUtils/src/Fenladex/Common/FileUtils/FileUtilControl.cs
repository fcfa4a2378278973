/*
 * Reads an XML request whose root is RequestParameters, picks an operation from its RequestType
 * element and returns a string result. The three dialog operations each read their optional child
 * elements, such as Filter, Title or flag values, from the same document. Each one configures a
 * native dialog, shows it without an owner window, and returns the chosen path, or an empty string
 * when the user cancels. The write operation passes FilePath and FileText from the document to
 * FileUtility.WriteTextFile and returns an empty result. A missing or unknown request type raises
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using Fenladex.Common.FileUtils.Properties;

namespace Fenladex.Common.FileUtils
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Naming",
        "CA1704:IdentifiersShouldBeSpelledCorrectly",
        MessageId = "Util")]
    public class FileUtilControl : IFileUtilControl
    {
        /// <summary>
        /// The argument must be well-formed XML, since LoadXml throws an XmlException otherwise.
        /// The document is parsed once and passed whole to the chosen handler, so each handler
        /// looks up only the elements it needs.
        /// </summary>
        public string InvokeFTMethod(
            string xmlParameters)
        {
            // Stays empty for WriteFile, so callers get "" both after a write and after a canceled
            // dialog.
            string result = "";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlParameters);

            XmlNode requestTypeNode =
                doc.SelectSingleNode("/RequestParameters/RequestType");
            // A missing RequestType element is rejected before any dialog is created.
            if (requestTypeNode == null)
            {
                throw new NotSupportedException(
                    Properties.Resources.missingFunctionRequestNode);
            }
            else if (string.Compare(
                        requestTypeNode.InnerText, 
                        "OpenFile", 
                        StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Matching is ordinal and ignores case, so "openfile" or "OPENFILE" also select
                // this branch. The text is not trimmed, so surrounding whitespace makes it fall
                // through to the unsupported case.
                result = OpenFileDialog(doc);
            }
            else if (string.Compare(
                        requestTypeNode.InnerText, 
                        "BrowseFolder", 
                        StringComparison.OrdinalIgnoreCase) == 0)
            {
                result = BrowseFolderDialog(doc);
            }
            else if (string.Compare(
                        requestTypeNode.InnerText, 
                        "SaveFile", 
                        StringComparison.OrdinalIgnoreCase) == 0)
            {
                result = SaveFileDialog(doc);                
            }
            else if (string.Compare(
                requestTypeNode.InnerText, 
                "WriteFile",
                StringComparison.OrdinalIgnoreCase) == 0)
            {
                WriteFile(doc);
            }
            else
            {
                // Any other RequestType text, an empty one included, ends here, and the message
                // embeds the text received.
                throw new NotSupportedException(
                    String.Format(CultureInfo.CurrentCulture, 
                    Properties.Resources.invalidFunctionTypeRequested,
                    requestTypeNode.InnerText));
            }

            return result;
        }

        /// <summary>
        /// Every setting is optional and keeps the dialog's default when its element is absent.
        /// </summary>
        private static string OpenFileDialog(
            XmlDocument doc)
        {
            string filePath = "";

            FileOpenDialog dlg = new FileOpenDialog();

            XmlNode filterNode = doc.SelectSingleNode("/RequestParameters/Filter");
            if (filterNode != null)
            {
                // The Filter text is split into lines on CRLF, and each line is split further into
                // '|'-separated pieces that are merged into one string.
                string[] filters =
                    filterNode.InnerText.Split(
                    new string[] { "\r\n" }, 
                    StringSplitOptions.None);

                StringBuilder sb = new StringBuilder("");
                foreach(string filterLine in filters)
                {
                    string[] sepFilter = filterLine.Split(new string[] { "|" }, StringSplitOptions.None);

                    foreach(string filter in sepFilter)
                    {
                        if(sb.Length > 0)
                            sb.Append(' ');
                        sb.Append(filter);
                    }
                }
                // The merged filter string gets a trailing NUL character before it is handed to
                // the dialog.
                sb.Append('\0');
                dlg.Filter = sb.ToString();
            }

            XmlNode allowMultiSelectNode =
                        doc.SelectSingleNode(
                        "/RequestParameters/AllowMultiSelect");

            if (allowMultiSelectNode != null)
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case. Text such as "1"
                // or "yes" throws FormatException and aborts the whole request.
                dlg.AllowMultiSelect =
                    Convert.ToBoolean(
                    allowMultiSelectNode.InnerText,
                    CultureInfo.InvariantCulture);
            }

            XmlNode titleNode =
                doc.SelectSingleNode("/RequestParameters/Title");

            if (titleNode != null)
            {
                dlg.DialogTitle = titleNode.InnerText;
            }

            XmlNode hideReadOnlyNode =
                doc.SelectSingleNode("/RequestParameters/HideReadOnly");

            if (hideReadOnlyNode != null)
            {
                dlg.HideReadOnly =
                    Convert.ToBoolean(
                    hideReadOnlyNode.InnerText,
                    CultureInfo.InvariantCulture);
            }

            // IntPtr.Zero means the dialog has no owner window. A false result, meaning cancel,
            // leaves the empty path in place.
            if (dlg.Show(IntPtr.Zero))
            {
                string[] files = dlg.Files();
                if (files.Length > 0)
                {
                    // With multi-select, several paths come back one per line: two files yield
                    // "a.txt\r\nb.txt", while a single file yields just its path.
                    filePath = string.Join("\r\n", files);
                }
            }

            return filePath;
        }

        /// <summary>
        /// Builds the folder browser from ShowFiles, ShowNetworkOnly and Title. The browser's
        /// IncludeURLs setting is not read from the request and keeps its default.
        /// </summary>
        private static string BrowseFolderDialog(
            XmlDocument doc)
        {
            string filePath = "";

            FolderBrowseDialog dlg = new FolderBrowseDialog();

            XmlNode showFilesNode =
                doc.SelectSingleNode(
                "/RequestParameters/ShowFiles");

            if (showFilesNode != null)
            {
                dlg.ShowFiles =
                    Convert.ToBoolean(
                    showFilesNode.InnerText,
                    CultureInfo.InvariantCulture);
            }

            XmlNode showNetworkOnlyNode =
                doc.SelectSingleNode(
                "/RequestParameters/ShowNetworkOnly");

            if (showNetworkOnlyNode != null)
            {
                dlg.ShowNetworkOnly =
                    Convert.ToBoolean(
                    showNetworkOnlyNode.InnerText,
                    CultureInfo.InvariantCulture);
            }

            XmlNode titleNode =
                doc.SelectSingleNode("/RequestParameters/Title");

            if (titleNode != null)
            {
                dlg.Title = titleNode.InnerText;
            }

            // Zero is passed as the owner handle. On success the returned item can be a
            // percent-decoded web address rather than a file system path.
            if (dlg.Show(0))
            {
                filePath = dlg.SelectedItem;
            }

            return filePath;
        }

        /// <summary>
        /// Follows the same flow as OpenFileDialog, adding FilterIndex and DefaultExtension and
        /// returning a single path.
        /// </summary>
        private static string SaveFileDialog(
            XmlDocument doc)
        {
            string filePath = "";

            FileSaveDialog dlg = new FileSaveDialog();

            XmlNode filterNode = doc.SelectSingleNode("/RequestParameters/Filter");
            if (filterNode != null)
            {
                string[] filters =
                    filterNode.InnerText.Split(
                    new string[] { "\r\n" },
                    StringSplitOptions.None);

                StringBuilder sb = new StringBuilder("");
                foreach(string filterLine in filters)
                {
                    string[] sepFilter = filterLine.Split(new string[] { "|" }, StringSplitOptions.None);

                    foreach(string filter in sepFilter)
                    {
                        // Pieces are rejoined with '|', so "Text|*.txt\r\nAll|*.*" becomes
                        // "Text|*.txt|All|*.*", which is then followed by a NUL terminator.
                        if(sb.Length > 0)
                            sb.Append('|');
                        sb.Append(filter);
                    }
                }
                sb.Append('\0');
                dlg.Filter = sb.ToString();
            }

            XmlNode filterIndexNode = doc.SelectSingleNode(
                "/RequestParameters/FilterIndex");
            if (filterIndexNode != null)
            {
                // FilterIndex must be an integer in invariant format, such as "2". Non-numeric
                // text throws FormatException, and the number is passed to the dialog without a
                // range check.
                dlg.FilterIndex = Convert.ToInt32(
                    filterIndexNode.InnerText,
                    CultureInfo.InvariantCulture);
            }

            XmlNode titleNode =
                doc.SelectSingleNode("/RequestParameters/Title");

            if (titleNode != null)
            {
                dlg.DialogTitle = titleNode.InnerText;
            }

            XmlNode defaultExtensionNode =
                doc.SelectSingleNode("/RequestParameters/DefaultExtension");
            
            if(defaultExtensionNode != null)
            {
                dlg.DefaultExtension = defaultExtensionNode.InnerText;
            }

            if (dlg.Show(IntPtr.Zero))
            {
                filePath = dlg.FilePath;
            }

            return filePath;
        }

        /// <summary>
        /// Both values are required and are checked in order, path first, so a request missing both
        /// reports the missing path.
        /// </summary>
        private static void WriteFile(
            XmlDocument doc)
        {
            string filePath = "";
            string text = "";

            XmlNode filePathNode =
                        doc.SelectSingleNode(
                        "/RequestParameters/FilePath");

            if (filePathNode != null)
            {
                filePath = filePathNode.InnerText;
            }

            // An absent FilePath element and an empty one are treated the same.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new NotSupportedException(Properties.Resources.missingFilePath);
            }

            XmlNode fileTextNode =
                        doc.SelectSingleNode(
                        "/RequestParameters/FileText");

            if (fileTextNode != null)
            {
                text = fileTextNode.InnerText;
            }

            // Empty FileText is rejected, so this request cannot create an empty file.
            if (string.IsNullOrEmpty(text))
            {
                throw new NotSupportedException(Properties.Resources.missingFileText);
            }

            FileUtility.WriteTextFile(filePath, text);
        }
    }
}
