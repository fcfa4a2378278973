namespace RemoteFileTransfer
{
    internal partial class FileTransferClient
    {
        /// <summary>
        /// The direction of a transfer: WriteTextFile sends (PUT/upload), ReadTextFile fetches (GET/download).
        /// </summary>
        public enum TransferDirection
        {
            WriteTextFile,
            ReadTextFile
        }
    }
}
