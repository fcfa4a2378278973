// Stand-in for the DynaZIP CDUnZipNET unzip component (not available here): only the members that
// Archive.ZipMemoryExtractor uses. Setting ActionDZ to the memory-to-memory action asks the caller for the
// zip data block by block, unzips its first file with System.IO.Compression and hands the data back.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

public class CDUnZipNET : IDisposable
{
    public enum UNZIPSUBOPTION { }

    public enum DUZACTION { MemoryToMemory = 10 }

    public enum MEMTOMEMACTION { RequestData = 0, ReturnData = 1 }

    public enum MEMTOMEMRESPONSE { Finished = 0, NextBlock = 3 }

    public delegate void UnZipMemToMemCallbackEventHandler(MEMTOMEMACTION action, ref byte[] memoryBlock, ref uint blockSize,
        uint dataOffset, uint reserved1, uint reserved2, uint reserved3, ref MEMTOMEMRESPONSE response);

    public event UnZipMemToMemCallbackEventHandler UnZipMemToMemCallback;

    public DUZACTION ActionDZ
    {
        set
        {
            if (value == DUZACTION.MemoryToMemory)
            {
                this.UnzipMemoryToMemory();
            }
        }
    }

    public bool AllQuiet, BackgroundProcessFlag, ConvertLFToCRLFFlag, DecryptFlag, DiagnosticFlag, FreshenFlag, MajorStatusFlag,
        MessageCallbackFlag, MinorStatusFlag, NoDirectoryItemsFlag, NoDirectoryNamesFlag, OverwriteFlag, QuietFlag, RecurseFlag,
        TestFlag, UpdateFlag, RenameCallbackFlag, UseEncodedBinary;

    public string DecryptCode, Destination, Filespec, ReturnString, zi_DateTime, zi_FileName, ZIPFile, ExtProgTitle;

    public int ErrorCode, ReturnCount, UnZIPIndex, zi_attr, zi_cMethod, zi_cPathType, zi_Index, UnZIPStringSize, UnZIPStringOffset,
        MemoryBlockSize, StartingOffset;

    public long zi_crc_32, zi_cSize, zi_oSize;

    public byte[] MemoryBlock;

    public UNZIPSUBOPTION UnzipSubOptions;

    public void Dispose()
    {
        this.UnZipMemToMemCallback = null;
    }

    private void UnzipMemoryToMemory()
    {
        this.ErrorCode = 0;
        var handler = this.UnZipMemToMemCallback;
        if (handler == null)
        {
            return;
        }

        // Ask for the zip data until the caller says it has sent the last block.
        var zipData = new MemoryStream();
        uint offset = 0;
        var response = MEMTOMEMRESPONSE.NextBlock;
        while (response == MEMTOMEMRESPONSE.NextBlock)
        {
            var block = new byte[65536];
            var size = (uint)block.Length;
            response = MEMTOMEMRESPONSE.Finished;
            handler(MEMTOMEMACTION.RequestData, ref block, ref size, offset, 0, 0, 0, ref response);
            zipData.Write(block, 0, (int)size);
            offset += size;
            if (size == 0)
            {
                break;
            }
        }

        try
        {
            zipData.Position = 0;
            using (var archive = new ZipArchive(zipData, ZipArchiveMode.Read))
            {
                // No Filespec and no UnZIPIndex are given: the first file of the archive.
                var entry = archive.Entries.FirstOrDefault(e => !e.FullName.EndsWith("/", StringComparison.Ordinal));
                if (entry == null)
                {
                    this.ErrorCode = 11;
                    return;
                }

                var output = new MemoryStream();
                using (var stream = entry.Open())
                {
                    stream.CopyTo(output);
                }

                var data = output.ToArray();
                var length = (uint)data.Length;
                response = MEMTOMEMRESPONSE.Finished;
                handler(MEMTOMEMACTION.ReturnData, ref data, ref length, 0, 0, 0, 0, ref response);
                this.ReturnCount = 1;
            }
        }
        catch (InvalidDataException)
        {
            this.ErrorCode = 3;
        }
    }
}
