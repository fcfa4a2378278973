using System;

namespace Fenladex.Common.FileUtils
{
    /// <summary>
    /// The properties of a file or folder found on a UNC path or an HTTP(S) URL
    /// (see FileUtility.GetFileProperties).
    /// </summary>
    public class FileInformation
    {
        internal DateTime creationStamp;
        internal DateTime writeStamp;
        internal DateTime accessStamp;
        internal string parentDirectory;
        internal string fullPath;
        internal string fileName;
        internal long sizeInBytes;

        public DateTime CreationTime
        {
            get { return creationStamp; }
        }

        public DateTime LastWriteTime
        {
            get { return writeStamp; }
        }

        public DateTime LastAccessTime
        {
            get { return accessStamp; }
        }

        public string Name
        {
            get { return fileName; }
        }
    }
}
