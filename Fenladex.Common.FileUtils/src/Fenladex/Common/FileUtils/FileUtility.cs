#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using RemoteFileTransfer;

namespace Fenladex.Common.FileUtils
{
    /// <summary>
    /// A library of utility functions for performing file and folder (directory)
    /// operations on either UNC paths or Url paths.
    /// </summary>
    public sealed class FileUtility
    {
        internal const string BackSlash = @"\";
        internal const string ForwardSlash = "/";
        internal const string QuestionMark = "?";
        // The one-character marker ending the "?..." suffix that the file dialogs strip from WebDAV file names.
        internal const string SuffixEndMarker = "~";

        private FileUtility()
        {
            // No operation
        }

        #region methods

        /// <summary>
        /// Return the Path Separator based on the type of path - URI or File.
        /// </summary>
        /// <param name="path">
        /// The path whose path separator will be determined.
        /// </param>
        /// <returns>
        /// "/" if HTTP or HTTPS was determined.  Otherwise, 
        /// Path.DirectorySeparatorChar.ToString()
        /// </returns>
        public static string GetPathSeparator(string path)
        {
            if (!IsHttp(path))
            {
                return Path.DirectorySeparatorChar.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                return "/";
            }
        }

        /// <summary>
        /// Determines if the path is a HTTP(S) path.
        /// </summary>
        /// <param name="path">
        /// The path to evaluate.
        /// </param>
        /// <returns>
        /// True if is an HTTP(S) protocol... False otherwise.
        /// </returns>
        public static bool IsHttp(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            bool result = false;
            
            if (path != null)
            {
                result = (path.StartsWith(@"http://", StringComparison.CurrentCultureIgnoreCase)
                       || path.StartsWith(@"https://", StringComparison.CurrentCultureIgnoreCase));
            }

            return result;
        }

        /// <summary>
        /// Determines if the path is a HTTPS path.
        /// </summary>
        /// <param name="path">
        /// The path to evaluate.
        /// </param>
        /// <returns>
        /// True if is an HTTPS protocol... False otherwise.
        /// </returns>
        public static bool IsSsl(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            bool result = false;

            if (path != null)
            {
                result = (path.StartsWith(@"https://", StringComparison.CurrentCultureIgnoreCase));
            }
            
            return result;
        }

        /// <summary>
        /// Writes a string of text to the file at the specified path.
        /// </summary>
        /// <param name="path">
        /// The file path to which the text is written.
        /// </param>
        /// <param name="text">
        /// The text that is to be written.
        /// </param>
        public static void WriteTextFile(string path, string text)
        {
            if (IsHttp(path))
            {
                FileTransferClient webDav = new FileTransferClient();

                webDav.InvokeWebDavVerb(FileTransferClient.TransferDirection.WriteTextFile, path, ref text);
            }
            else
            {
                File.WriteAllText(path, text);
            }
        }

        /// <summary>
        /// Reads a string of text from the file at the specified path.
        /// </summary>
        /// <param name="path">
        /// The file path from which the text is read.
        /// </param>
        /// <returns>
        /// Contents of the file as a string.
        /// </returns>
        public static string ReadTextFile(string path)
        {
            string result = "";

            if (IsHttp(path))
            {
                FileTransferClient webDav = new FileTransferClient();

                webDav.InvokeWebDavVerb(FileTransferClient.TransferDirection.ReadTextFile, path, ref result);
            }
            else
            {
                result = File.ReadAllText(path);
            }

            return result;
        }

        /// <summary>
        /// Copies an existing file to a new file.
        /// </summary>
        /// <para>
        /// Overwriting a file of the same name is allowed.
        /// </para>
        /// <remarks>
        /// Specify both source and destination paths as UNC paths or HTTP(S) URLs,
        /// not a mixture of both types.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "4#")]
        public static void CopyFile(string sourcePath, string destinationPath,
                                    bool overwrite, bool showProgress, ref bool canceled)
        {
            if (sourcePath == null)
            {
                throw new ArgumentNullException("sourcePath");
            }

            if (destinationPath == null)
            {
                throw new ArgumentNullException("destinationPath");
            }


            bool sourceIsHttp = IsHttp(sourcePath);

            if (sourceIsHttp)
            {
                sourcePath = sourcePath.Replace(@"\", "/");
            }
            else
            {
                sourcePath = sourcePath.Replace(@"\", "/");
            }

            bool destinationIsHttp = IsHttp(destinationPath);

            if (destinationIsHttp)
            {
                destinationPath = destinationPath.Replace(@"\", "/");
            }
            else
            {
                destinationPath = destinationPath.Replace(@"/", GetPathSeparator(destinationPath));
            }


            canceled = false;

            if (!sourceIsHttp && !destinationIsHttp)
            {
                File.Copy(sourcePath, destinationPath, overwrite);

                return;
            }


            bool deleteTempFile = false;
            string sourceFileName = destinationPath;
            string tempDirName = "";

            if (sourceIsHttp)
            {
                if (destinationIsHttp)
                {
                    deleteTempFile = true;
                    sourceFileName = Path.GetTempPath() + Guid.NewGuid().ToString() + GetPathSeparator(Path.GetTempPath());
                    tempDirName = sourceFileName;
                    Directory.CreateDirectory(tempDirName);

                    int pos = sourcePath.LastIndexOf(@"/", StringComparison.OrdinalIgnoreCase);
                    sourceFileName += sourcePath.Substring(pos + 1);
                }

                try
                {
                    string destinationDirName = sourceFileName;
                    string tempDestinationDirName = "";
                    string sanFileName = "";

                    if (destinationDirName.Contains(@"\"))
                    {
                        int pos = destinationDirName.LastIndexOf(@"\", StringComparison.OrdinalIgnoreCase);
                        sanFileName = destinationDirName.Substring(pos + 1);
                        destinationDirName = destinationDirName.Substring(0, pos);
                        tempDestinationDirName = destinationDirName + @"\";
                        tempDestinationDirName += sanFileName.Replace('/', '\\') + Guid.NewGuid().ToString();

                        Directory.CreateDirectory(tempDestinationDirName);
                    }


                    FileTransferClient webDav = new FileTransferClient();

                    if (tempDestinationDirName.Length > 0)
                    {
                        string tempSanFileName = destinationDirName + @"\" + sanFileName;

                        int pos = sourcePath.LastIndexOf(@"/", StringComparison.OrdinalIgnoreCase);
                        string sourceSanFileName = tempDestinationDirName + @"\" + sourcePath.Substring(pos + 1);

                        if (!webDav.TransferFileAsync(FileTransferClient.TransferDirection.ReadTextFile, sourceSanFileName, sourcePath, showProgress))
                        {
                            canceled = true;
                        }
                        else
                        {
                            File.Copy(sourceSanFileName, tempSanFileName, true);
                        }

                        File.Delete(sourceSanFileName);
                        Directory.Delete(tempDestinationDirName);
                    }
                    else
                    {
                        if (!webDav.TransferFileAsync(FileTransferClient.TransferDirection.ReadTextFile, destinationDirName, sourcePath, showProgress))
                        {
                            canceled = true;
                        }
                    }
                }
                catch (WebException ex)
                {
                    throw new IOException(ex.Message);
                }
            }
            else
            {
                sourceFileName = sourcePath;
            }


            if (destinationIsHttp)
            {
                try
                {
                    FileTransferClient webDav = new FileTransferClient();

                    if (!canceled && !webDav.TransferFileAsync(FileTransferClient.TransferDirection.WriteTextFile, sourceFileName, destinationPath, showProgress))
                    {
                        canceled = true;
                    }
                }
                catch (WebException ex)
                {
                    throw new IOException(ex.Message);
                }
                finally
                {
                    if (deleteTempFile)
                    {
                        File.Delete(sourceFileName);
                        Directory.Delete(tempDirName);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a file or empty directory at the specified path.
        /// </summary>
        /// <param name="path">
        /// The path of the file.  Specify as a UNC or HTTP(S) URL.
        /// </param>
        /// <returns>
        /// True if successful... False otherwise.
        /// </returns>
        public static bool DeleteFile(string path)
        {
            bool result = false;

            if (IsHttp(path))
            {
                result = PerformWebDavVerb(Doc2000Method.Delete, path, HttpStatusCode.OK);
            }
            else
            {
                File.Delete(path);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Renames or moves a specified file to a new location.
        /// </summary>
        /// <param name="source">
        /// The UNC or Web URL of the source path.
        /// </param>
        /// <param name="destination">
        /// The UNC or Web URL of the destination path.
        /// </param>
        /// <returns>
        /// True if successful; otherwise, false.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
        public static bool Move(string source, string destination)
        {
            bool result = false;

            if (IsHttp(source))
            {
                HttpWebResponse httpWebResponse = null;

                source = Uri.EscapeUriString(Uri.UnescapeDataString(source));
                destination = Uri.EscapeUriString(Uri.UnescapeDataString(destination));

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(source);
                httpWebRequest.UseDefaultCredentials = true;

                try
                {
                    httpWebRequest.Method = "MOVE";
                    httpWebRequest.UserAgent = "Doc2000 WebDAV Component";
                    httpWebRequest.Headers.Add("Destination", destination);
                    httpWebRequest.Headers.Add("Overwrite", "T");

                    httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                    if (httpWebResponse.StatusCode == HttpStatusCode.OK
                        || httpWebResponse.StatusCode == HttpStatusCode.Created)
                    {
                        result = true;
                    }
                }
                catch (WebException ex)
                {
                    throw new IOException(ex.Message);
                }
                finally
                {
                    if (httpWebResponse != null)
                    {
                        httpWebResponse.Close();
                    }
                }
            }
            else
            {
                if (Directory.Exists(source))
                {
                    Directory.Move(source, destination);
                }
                else
                {
                    File.Move(source, destination);
                }

                result = true;
            }
            
            return result;
        }

        /// <summary>
        /// Determines if a file exists.
        /// </summary>
        /// <param name="path">
        /// The path of the file.  Specify as a UNC or HTTP(S) URL.
        /// </param>
        /// <returns>
        /// True if successful... False otherwise.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool FileExists(string path)
        {
            bool result = false;

            try
            {
                if (IsHttp(path))
                {
                    result = FolderOrFileExistsHttp(path);
                }
                else
                {
                    result = File.Exists(path);
                }
            }
            catch
            {
                // No operation needed
            }

            return result;
        }

        /// <summary>
        /// Deletes an empty directory from a specified path.
        /// </summary>
        /// <param name="path">
        /// The path of the folder(directory) to remove.  Specify as a UNC path or HTTP(S) URL.
        /// </param>
        /// <returns>
        /// True if successful... False otherwise.
        /// </returns>
        public static bool DeleteFolder(string path)
        {
            bool result = false;

            if (IsHttp(path))
            {
                result = PerformWebDavVerb(Doc2000Method.Rmcol, path, HttpStatusCode.OK);
            }
            else
            {
                Directory.Delete(path);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Creates all the directories in the specified path unless they already exit.
        /// </summary>
        /// <param name="path">
        /// The path of the directories you wish to create.  Specify as a UNC path or HTTP(S) URL.
        /// </param>
        /// <returns>
        /// True if successful... False otherwise.
        /// </returns>
        public static bool CreateFolder(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }


            bool result = false;

            if (IsHttp(path))
            {
                string serverRootPath = path.Substring(0, path.IndexOf(@"//", StringComparison.OrdinalIgnoreCase) + 2);

                string[] directories;
                string[] pathData = path.Split('/');
                directories = new string[pathData.Length - 2];

                int directoryCount = 0;

                for (int i = 2; i < pathData.Length; i++)
                {
                    directories[directoryCount++] = pathData[i];
                }

                int existingDir = -1;

                for (int i = directories.Length -1; i >= 0; i--)
                {
                    StringBuilder sbPath = new StringBuilder(serverRootPath);

                    for (int j = 0; j <= i; j++)
                    {
                        sbPath.Append(directories[j]);

                        if (j != i)
                        {
                            sbPath.Append(@"/");
                        }

                    }

                    if (FolderExists(sbPath.ToString()))
                    {
                        existingDir = (i + 1);

                        break;
                    }

                    sbPath = null;
                }

                result = (existingDir == directories.Length);

                for (int i = existingDir; i < directories.Length; i++)
                {
                    StringBuilder sbPath = new StringBuilder(serverRootPath);

                    for (int j = 0; j <= i; j++)
                    {
                        sbPath.Append(directories[j]);

                        if (j != i)
                        {
                            sbPath.Append(@"/");
                        }

                    }

                    result = PerformWebDavVerb(Doc2000Method.Mkcol, sbPath.ToString(), HttpStatusCode.Created);

                    if (!result)
                    {
                        break;
                    }

                    sbPath = null;
                }
                

            }
            else
            {
                Directory.CreateDirectory(path);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Determines if a directory exists.
        /// </summary>
        /// <param name="path">
        /// The path of the folder which you wish to check for its existence.  Specify as a UNC path or HTTP(S) URL.
        /// </param>
        /// <returns>
        /// True if successful... False otherwise.
        /// </returns>
        public static bool FolderExists(string path)
        {
            bool result = false;

            if (IsHttp(path))
            {
                result = FolderOrFileExistsHttp(path);
            }
            else
            {
                result = Directory.Exists(path);
            }
            
            return result;
        }

        /// <summary>
        /// Gets a FileInformation object for the specified file or directory.
        /// </summary>
        /// <param name="path">
        /// The path to the specified file or directory.
        /// </param>
        /// <returns>
        /// A FileInformation object or null.
        /// </returns>
        public static FileInformation GetFileProperties(string path)
        {
            FileInformation fileProperties = null;

            if (IsHttp(path))
            {
                fileProperties = GetFileInformationHttp(path);
            }
            else
            {
                if (File.Exists(path))
                {
                    FileInfo fileInfo = new FileInfo(path);

                    fileProperties = new FileInformation();
                    fileProperties.creationStamp = fileInfo.CreationTime;
                    fileProperties.parentDirectory = fileInfo.DirectoryName;
                    fileProperties.fullPath = fileInfo.FullName;
                    fileProperties.writeStamp = fileInfo.LastWriteTime;
                    fileProperties.accessStamp = fileInfo.LastAccessTime;
                    fileProperties.sizeInBytes = fileInfo.Length;
                    fileProperties.fileName = fileInfo.Name;
                }
            }

            return fileProperties;
        }

        /// <summary>
        /// Recursively searches through the folder structure looking for all files matching
        /// the pattern provided.
        /// </summary>
        /// <param name="path">
        /// The path of the folder or relative folder to be searched.
        /// </param>
        /// <param name="pattern">
        /// The pattern of the file to match against for determining a file.
        /// </param>
        /// <param name="recurse">
        /// If true, folders are recursively searched for matching files.
        /// </param>
        /// <returns>
        /// An array of string paths OR an empty array if no match was found.
        /// </returns>
        public static string[] FindFiles(string path, string pattern, bool recurse)
        {
            List<string> findResults = new List<string>();

            if (IsHttp(path))
            {
                findResults.AddRange(FindFilesHttp(path, pattern, recurse, false));
            }
            else
            {
                string[] directoryResults = Directory.GetFiles(path, pattern,
                                                               recurse ? SearchOption.AllDirectories
                                                                       : SearchOption.TopDirectoryOnly);

                findResults.AddRange(directoryResults);
            }

            return findResults.ToArray();
        }

        /// <summary>
        /// Recursively searches through the folder structure looking for all folders matching
        /// the pattern provided.
        /// </summary>
        /// <param name="path">
        /// The path of the folder or relative folder to be searched.
        /// </param>
        /// <param name="pattern">
        /// The pattern of the folder to match against for determining a folder.
        /// </param>
        /// <param name="recurse">
        /// If true, folders are recursively searched for matching folders.
        /// </param>
        /// <returns>
        /// An array of string paths OR an empty array if no match was found.
        /// </returns>
        public static string[] FindFolders(string path, string pattern, bool recurse)
        {
            List<string> findResults = new List<string>();

            if (IsHttp(path))
            {
                // Only difference is the last boolean value
                findResults.AddRange(FindFilesHttp(path, pattern, recurse, true));
            }
            else
            {
                string[] directoryResults = Directory.GetDirectories(path, pattern,
                                                                     recurse ? SearchOption.AllDirectories
                                                                             : SearchOption.TopDirectoryOnly);

                findResults.AddRange(directoryResults);
            }

            return findResults.ToArray();
        }


        /// <summary>
        /// Returns the directory name of the specified file or path.
        /// </summary>
        /// <param name="path">The file or path to return the directory path for.</param>
        /// <returns>The directory part of the path, or an empty string.</returns>
        public static string GetDirectoryName(string path)
        {
            char separator;

            if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
             || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Replace(Path.DirectorySeparatorChar, '/');
                separator = '/';
            }
            else
            {
                path = path.Replace('/', Path.DirectorySeparatorChar);
                separator = Path.DirectorySeparatorChar;
            }

            int pos = path.LastIndexOf(separator);
            if (pos > 0)
            {
                return path.Substring(0, pos);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the displayable file name of the specified file including path.
        /// </summary>
        /// <param name="path">The file or path to return the file path for.</param>
        /// <returns>The file name part of the path, or an empty string.</returns>
        public static string GetFileName(string path)
        {
            char separator;

            if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
             || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Replace(Path.DirectorySeparatorChar, '/');
                separator = '/';
            }
            else
            {
                path = path.Replace('/', Path.DirectorySeparatorChar);
                separator = Path.DirectorySeparatorChar;
            }

            int pos = path.LastIndexOf(separator);

            if (pos >= 0)
            {
                return path.Substring(pos + 1);
            }
            else
            {
                return "";
            }
        }

        #endregion methods

        #region Private methods

        /// <summary>
        /// Checks if a directory or file exists based on the protocol passed.
        /// </summary>
        /// <param name="path">
        /// The file or folder name you wish to check.
        /// </param>
        /// <returns>
        /// True... if it does exist.  False... otherwise.
        /// </returns>
        private static bool FolderOrFileExistsHttp(string path)
        {
            bool result = false;
            HttpWebResponse httpWebResponse = null;
            Stream reqStream = null;
            StreamReader reader = null;
            Stream respStream = null;

            try
            {
                path = Uri.EscapeUriString(Uri.UnescapeDataString(path));

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
                httpWebRequest.UseDefaultCredentials = true;

                string xmlInput = @"<?xml version=""1.0"" ?>
                                    <D:propfind xmlns:D=""DAV:"">
                                    <D:prop><D:resourcetype/>
                                    </D:prop></D:propfind>";

                httpWebRequest.Method = Doc2000Method.PropFind;
                httpWebRequest.ContentType = "text/xml";
                httpWebRequest.ContentLength = xmlInput.Length;
                httpWebRequest.Headers.Add("Depth", "0");
                httpWebRequest.Headers.Add("Allow-Rename", "t");
                httpWebRequest.Headers.Add("Overwrite", "t");
                httpWebRequest.Headers.Add("Translate", "f");
                httpWebRequest.UserAgent = "Doc2000 WebDAV Component";

                reqStream = httpWebRequest.GetRequestStream();

                byte[] newBytes = Encoding.UTF8.GetBytes(xmlInput);

                reqStream.Write(newBytes, 0, newBytes.Length);

                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                if (httpWebResponse.StatusCode == HttpStatusCode.OK
                 || httpWebResponse.StatusCode == (HttpStatusCode)207)
                {
                    respStream = httpWebResponse.GetResponseStream();
                    reader = new StreamReader(respStream);

                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(reader.ReadToEnd());
                    XmlNodeList nodeList = xmlDocument.GetElementsByTagName("D:response");

                    if ((nodeList.Count > 0)
                     && (nodeList.Item(0).InnerXml.Contains("resourcetype")))
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (!(ex is WebException webException && webException.Response is HttpWebResponse errorResponse
                      && errorResponse.StatusCode == HttpStatusCode.NotFound))
                {
                    throw new IOException(Fenladex.Common.FileUtils.Properties.Resources.errorWebDavQuery + ex.Message);
                }
            }
            finally
            {
                if (reqStream != null)
                {
                    reqStream.Close();
                }

                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }

                if (reader != null)
                {
                    reader.Close();
                }

                if (respStream != null)
                {
                    respStream.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Performs a WebDAV task based on the verb provided.
        /// </summary>
        /// <param name="verb">
        /// The intended task.  i.e. MKCOL, RMCOL, DELETE, MOVE, POST, PUT
        /// </param>
        /// <param name="path">
        /// The path of the resource to perforrm the verb upon.
        /// </param>
        /// <param name="expectedCode">
        /// The status code that indicates success.
        /// </param>
        /// <returns>
        /// True if successful, false otherwise.
        /// </returns>
        private static bool PerformWebDavVerb(string verb, string path, HttpStatusCode expectedCode)
        {
            bool result = false;
            HttpWebResponse httpWebResponse = null;

            try
            {
                path = Uri.EscapeUriString(Uri.UnescapeDataString(path));

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
                httpWebRequest.UseDefaultCredentials = true;

                httpWebRequest.Method = verb;
                httpWebRequest.ContentType = "text/xml";
                httpWebRequest.Headers.Add("Depth", "0");
                httpWebRequest.Headers.Add("Allow-Rename", "t");
                httpWebRequest.Headers.Add("Overwrite", "t");
                httpWebRequest.Headers.Add("Translate", "f");
                httpWebRequest.UserAgent = "Doc2000 WebDAV Component";

                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                if (httpWebResponse.StatusCode == expectedCode)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                throw new IOException(Fenladex.Common.FileUtils.Properties.Resources.errorWebDavVerb + ex.Message);
            }
            finally
            {
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }
            

            return result;
        }

        private static FileInformation GetFileInformationHttp(string path)
        {
            FileInformation fileProperties = null;
            HttpWebResponse httpWebResponse = null;
            Stream reqStream = null;
            StreamReader reader = null;
            Stream respStream = null;

            try
            {
                path = Uri.EscapeUriString(Uri.UnescapeDataString(path));

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
                httpWebRequest.UseDefaultCredentials = true;

                string xmlInput = @"<?xml version=""1.0"" encoding=""UTF-8"" ?>
	                                <propfind xmlns=""DAV:"">
		                                <prop>
			                                <creationdate/>
			                                <getlastmodified/>
			                                <href/>
			                                <getetag/>
			                                <getcontentlanguage/>
			                                <displayname/>
			                                <getcontentlength/>
	                                    </prop>
                                    </propfind>";

                httpWebRequest.Method = Doc2000Method.PropFind;
                httpWebRequest.ContentType = "text/xml";
                httpWebRequest.ContentLength = xmlInput.Length;

                httpWebRequest.Headers.Add("Allow-Rename", "t");
                httpWebRequest.Headers.Add("Overwrite", "t");
                httpWebRequest.UserAgent = "Doc2000 WebDAV Component";

                httpWebRequest.Headers.Add("Permissions", "R");
                httpWebRequest.Headers.Add("Lockentry", "W");

                reqStream = httpWebRequest.GetRequestStream();

                byte[] newBytes = Encoding.UTF8.GetBytes(xmlInput);

                reqStream.Write(newBytes, 0, newBytes.Length);

                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                if (httpWebResponse.StatusCode == HttpStatusCode.OK
                 || httpWebResponse.StatusCode == (HttpStatusCode)207)
                {
                    respStream = httpWebResponse.GetResponseStream();
                    reader = new StreamReader(respStream);

                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(reader.ReadToEnd());

                    string displayName = GetValueFromXmlDocument(xmlDocument, "a:displayname");
                    string creationDate = GetValueFromXmlDocument(xmlDocument, "a:creationdate");
                    string lastModifiedDate = GetValueFromXmlDocument(xmlDocument, "a:getlastmodified");
                    string lastAccessDate = GetValueFromXmlDocument(xmlDocument, "g0:Win32LastAccessTime");
                    string streamLength = GetValueFromXmlDocument(xmlDocument, "a:getcontentlength");
                    
                    string foundFileUrl = GetValueFromXmlDocument(xmlDocument, "a:href");
                    string foundFileDirectoryUrl = foundFileUrl;

                    int pos = foundFileDirectoryUrl.LastIndexOf(@"/", StringComparison.OrdinalIgnoreCase);
                    
                    if (pos != -1)
                    {
                        foundFileDirectoryUrl = foundFileDirectoryUrl.Substring(0, pos);
                    }


                    fileProperties = new FileInformation();

                    if (!string.IsNullOrEmpty(creationDate))
                    {
                        fileProperties.creationStamp = Convert.ToDateTime(creationDate, Application.CurrentCulture);
                    }

                    fileProperties.parentDirectory = Uri.UnescapeDataString(foundFileDirectoryUrl);
                    fileProperties.fullPath = Uri.UnescapeDataString(foundFileUrl);

                    if (!string.IsNullOrEmpty(lastModifiedDate))
                    {
                        fileProperties.writeStamp = Convert.ToDateTime(lastModifiedDate, Application.CurrentCulture);
                    }

                    if (!string.IsNullOrEmpty(lastAccessDate))
                    {
                        fileProperties.accessStamp = Convert.ToDateTime(lastAccessDate, Application.CurrentCulture);
                    }

                    if (!string.IsNullOrEmpty(streamLength))
                    {
                        fileProperties.sizeInBytes = Convert.ToInt64(streamLength, Application.CurrentCulture);
                    }

                    fileProperties.fileName = Uri.UnescapeDataString(displayName);
                }
            }
            catch (Exception ex)
            {
                throw new IOException(Fenladex.Common.FileUtils.Properties.Resources.errorWebDavQuery + ex.Message);
            }
            finally
            {
                if (reqStream != null)
                {
                    reqStream.Close();
                }

                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }

                if (reader != null)
                {
                    reader.Close();
                }

                if (respStream != null)
                {
                    respStream.Close();
                }
            }

            return fileProperties;
        }

        private static List<string> FindFilesHttp(string path, string pattern, bool recurse, bool foldersOnly)
        {
            List<string> findResults = new List<string>();
            HttpWebResponse httpWebResponse = null;
            Stream reqStream = null;
            StreamReader reader = null;
            Stream respStream = null;

            try
            {
                path = Uri.EscapeUriString(Uri.UnescapeDataString(path));

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
                httpWebRequest.UseDefaultCredentials = true;

                string xmlInput = @"<?xml version=""1.0"" ?>
				                    <D:propfind xmlns:D=""DAV:"">
					                <D:prop><D:resourcetype/><D:displayname/>
					                </D:prop></D:propfind>";

                httpWebRequest.Method = Doc2000Method.PropFind;
                httpWebRequest.ContentType = "text/xml";
                httpWebRequest.ContentLength = xmlInput.Length;
                httpWebRequest.Headers.Add("Allow-Rename", "t");
                httpWebRequest.Headers.Add("Overwrite", "t");
                httpWebRequest.UserAgent = "Doc2000 WebDAV Component";
                httpWebRequest.Headers.Add("Depth", recurse ? "infinity" : "1");
                httpWebRequest.Headers.Add("Permissions", "R");

                reqStream = httpWebRequest.GetRequestStream();

                byte[] newBytes = Encoding.UTF8.GetBytes(xmlInput);

                reqStream.Write(newBytes, 0, newBytes.Length);

                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                if (httpWebResponse.StatusCode == HttpStatusCode.OK
                 || httpWebResponse.StatusCode == (HttpStatusCode)207)
                {
                    respStream = httpWebResponse.GetResponseStream();
                    reader = new StreamReader(respStream);

                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(reader.ReadToEnd());
                    XmlNodeList nodeList = GetNodesFromXmlDocument(xmlDocument, "response");

                    if (nodeList.Count > 0)
                    {
                        pattern = pattern.Replace(@"*", "");

                        XmlDocument tempXmlDocument = new XmlDocument();
                        tempXmlDocument.XmlResolver = null;

                        foreach (XmlNode currNode in nodeList)
                        {
                            tempXmlDocument.LoadXml(currNode.OuterXml);

                            string currentFilePath = GetValueFromXmlDocument(tempXmlDocument, "href");

                            bool isCollection = GetNodesFromXmlDocument(tempXmlDocument, "collection").Count > 0;

                            if (!foldersOnly && isCollection)
                            {
                                continue;
                            }
                            else if (foldersOnly && !isCollection)
                            {
                                continue;
                            }

                            if (foldersOnly
                             && (string.Compare(currentFilePath, path, StringComparison.CurrentCultureIgnoreCase) == 0
                             || string.Compare(currentFilePath, Uri.UnescapeDataString(path),
                                               StringComparison.CurrentCultureIgnoreCase) == 0))
                            {
                                continue;
                            }

                            if (currentFilePath.Length > 0 && currentFilePath.EndsWith(pattern, StringComparison.OrdinalIgnoreCase))
                            {
                                findResults.Add(currentFilePath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new IOException(Fenladex.Common.FileUtils.Properties.Resources.errorWebDavQuery + ex.Message);
            }
            finally
            {
                if (reqStream != null)
                {
                    reqStream.Close();
                    reqStream.Dispose();
                }

                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }

                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }

                if (respStream != null)
                {
                    respStream.Close();
                    respStream.Dispose();
                }
            }

            return findResults;
        }

        /// <summary>
        /// Returns the string declaration of the tag or tag tree.
        /// </summary>
        /// <param name="xmlDocument">
        /// The XmlDocument containing the element you wish to retrieve.
        /// </param>
        /// <param name="path">
        /// The tag or tag tree of the element you wish to retrieve.
        /// </param>
        /// <returns>
        /// The string value of the element if exists... Otherwise, its blank.
        /// </returns>
        private static string GetValueFromXmlDocument(XmlDocument xmlDocument, string path)
        {
            string result = "";

            try
            {
                XmlNodeList nodeList = xmlDocument.GetElementsByTagName(path.Substring(path.IndexOf(':') + 1), "*");

                if (nodeList.Count > 0)
                {
                    result = nodeList[0].InnerText;
                }
            }
            catch (XmlException)
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Retrieves a node list based on the path provided.
        /// </summary>
        /// <param name="xmlDocument">
        /// The XmlDocument containing the elements being sought.
        /// </param>
        /// <param name="path">
        /// The path to use for retrieving the elements.
        /// </param>
        /// <returns>
        /// An XmlNodeList or null.
        /// </returns>
        private static XmlNodeList GetNodesFromXmlDocument(XmlDocument xmlDocument, string path)
        {
            XmlNodeList nodeList = null;

            try
            {
                nodeList = xmlDocument.GetElementsByTagName(path.Substring(path.IndexOf(':') + 1), "*");
            }
            catch (XmlException)
            {
                nodeList = null;
            }

            return nodeList;
        }

        #endregion Private methods
    }
}
