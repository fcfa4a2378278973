namespace Fenladex.Common.FileUtils
{
    /// <summary>
    /// The WebDAV verbs sent by the "Doc2000 WebDAV Component" (FileUtility).
    /// </summary>
    internal static class Doc2000Method
    {
        internal const string Delete = "DELETE";
        internal const string Rmcol = "RMCOL";
        internal const string Mkcol = "MKCOL";
        internal const string PropFind = "PROPFIND";
    }
}
