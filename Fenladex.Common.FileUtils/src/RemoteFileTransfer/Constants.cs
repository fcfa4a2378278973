namespace RemoteFileTransfer
{
    /// <summary>
    /// Verbs and headers used by FileTransferClient.
    /// </summary>
    internal static class Constants
    {
        internal const string PUT = "PUT";
        internal const string GET = "GET";
        internal const string MethodWriteTextFile = PUT;
        internal const string TextContentType = "text/plain; charset=utf-8";
        internal const string AcceptedContentTypes = "text/plain, */*";
        internal const string PCTraceUserAgent = "PCTrace WebDAV Client";
        internal const string ClientVersionHeader = "X-Client-Version";
        internal const string ClientVersion = "1.0";
    }
}
