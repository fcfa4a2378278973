/*
 * Unpacks a zip archive held in a byte array into a new byte array, using the CDUnZipNET
 * component's memory-to-memory callback. Extract builds a short-lived instance whose constructor
 * presets the component's options, passes the input to ExtractInternal, and disposes the component
 * afterwards. ExtractInternal stores the input in _data, subscribes the callback and sets the
 * memory-to-memory action. The callback serves _data in blocks on request actions and appends each
 * returned block to _result, which ExtractInternal returns.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace Archive
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class ZipMemoryExtractor : IDisposable
    {
        /// <summary>
        /// Component enum values are built by casting raw numbers; the callback's switch compares
        /// against the two MEMTOMEMACTION constants, so both must keep matching what the component
        /// passes in.
        /// </summary>
        private const CDUnZipNET.UNZIPSUBOPTION DefaultSubOptions = (CDUnZipNET.UNZIPSUBOPTION)3;
        private const CDUnZipNET.DUZACTION MemoryToMemoryAction = (CDUnZipNET.DUZACTION)10;
        private const CDUnZipNET.MEMTOMEMACTION RequestDataAction = (CDUnZipNET.MEMTOMEMACTION)0;
        private const CDUnZipNET.MEMTOMEMACTION ReturnDataAction = (CDUnZipNET.MEMTOMEMACTION)1;
        private const CDUnZipNET.MEMTOMEMRESPONSE FinishedResponse = (CDUnZipNET.MEMTOMEMRESPONSE)0;
        private const CDUnZipNET.MEMTOMEMRESPONSE NextBlockResponse = (CDUnZipNET.MEMTOMEMRESPONSE)3;

        /// <summary>
        /// _data and _result are shared with OnUnZipMemToMemCallback: _data is the input it reads,
        /// and _result is the output it grows.
        /// </summary>
        private CDUnZipNET _unzip;
        private byte[] _data;
        private byte[] _result;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private ZipMemoryExtractor()
        {
            // Each instance owns its own component, and Dispose releases it.
            _unzip = new CDUnZipNET();
            _unzip.AllQuiet = true;
            _unzip.ActionDZ = 0;
            _unzip.BackgroundProcessFlag = true;
            _unzip.ConvertLFToCRLFFlag = false;
            _unzip.DecryptCode = "";
            _unzip.DecryptFlag = false;
            _unzip.Destination = "";
            _unzip.DiagnosticFlag = false;
            _unzip.ErrorCode = 0;
            _unzip.Filespec = "";
            _unzip.FreshenFlag = false;
            _unzip.MajorStatusFlag = true;
            _unzip.MessageCallbackFlag = false;
            _unzip.MinorStatusFlag = true;
            _unzip.NoDirectoryItemsFlag = true;
            _unzip.NoDirectoryNamesFlag = true;
            _unzip.OverwriteFlag = false;
            _unzip.QuietFlag = true;
            _unzip.RecurseFlag = true;
            _unzip.ReturnCount = 0;
            _unzip.ReturnString = "";
            _unzip.TestFlag = false;
            _unzip.UnZIPIndex = -1;
            _unzip.UnzipSubOptions = DefaultSubOptions;
            _unzip.UpdateFlag = false;
            _unzip.zi_attr = 0;
            _unzip.zi_cMethod = 0;
            _unzip.zi_cPathType = 0;
            _unzip.zi_crc_32 = 0;
            _unzip.zi_cSize = 0;
            _unzip.zi_DateTime = "";
            _unzip.zi_FileName = "";
            _unzip.zi_Index = 0;
            _unzip.zi_oSize = 0;
            _unzip.ZIPFile = "";
            _unzip.RenameCallbackFlag = false;
            _unzip.ExtProgTitle = "";
            _unzip.UnZIPStringSize = 0;
            _unzip.UnZIPStringOffset = 0;
            _unzip.MemoryBlock = null;
            _unzip.MemoryBlockSize = 0;
            _unzip.StartingOffset = 0;
            _unzip.UseEncodedBinary = true;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        ~ZipMemoryExtractor()
        {
            // Goes through the same path as Dispose; because Dispose nulls _unzip, the component
            // is released only once.
            Dispose(false);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] Extract(byte[] zipData)
        {
            // The using block disposes the extractor even if ExtractInternal throws.
            using (ZipMemoryExtractor extractor = new ZipMemoryExtractor())
            {
                return extractor.ExtractInternal(zipData);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // The null check makes repeated Dispose calls harmless.
            if (_unzip != null)
            {
                _unzip.Dispose();
                _unzip = null;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private byte[] ExtractInternal(byte[] zipData)
        {
            _data = zipData;

            _unzip.UnZipMemToMemCallback += OnUnZipMemToMemCallback;
            _unzip.ActionDZ = MemoryToMemoryAction;

            // Returns whatever the ReturnDataAction callbacks have appended by this point, or null
            // if none ran.
            return _result;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void OnUnZipMemToMemCallback(CDUnZipNET.MEMTOMEMACTION action, ref byte[] memoryBlock,
                                             ref uint blockSize, uint dataOffset, uint reserved1, uint reserved2, uint reserved3,
                                             ref CDUnZipNET.MEMTOMEMRESPONSE response)
        {
            switch (action)
            {
                // Requests data for UnZIP/UnRAR
                case RequestDataAction:
                    // Caps the block at the bytes left after dataOffset. With 100 input bytes, a
                    // 64-byte block and dataOffset 64, min(64, 36) gives 36, so 36 bytes are
                    // copied.
                    blockSize = Convert.ToUInt32(Math.Min(blockSize, _data.Length - dataOffset));
                    Buffer.BlockCopy(_data, Convert.ToInt32(dataOffset), memoryBlock, 0, Convert.ToInt32(blockSize));

                    // In that example, 64 + 36 = 100 reaches the end of the data, so Finished is
                    // answered. Any offset short of the end asks for the next block.
                    if ((dataOffset + blockSize) >= _data.Length)
                        response = FinishedResponse;
                    else
                        response = NextBlockResponse;
                    break;

                // Return UnZIP/UnRAR data to me
                case ReturnDataAction:
                    int i = 0;
                    byte[] previous = null;
                    // Copies the existing output aside so that it survives reallocating _result at
                    // the larger size.
                    if (_result != null)
                    {
                        i = _result.Length;
                        previous = new byte[i];
                        Buffer.BlockCopy(_result, 0, previous, 0, i);
                    }

                    // Grows by exactly blockSize: 10 bytes already held plus a 5-byte block give a
                    // 15-byte array, with the old bytes first.
                    _result = new byte[i + blockSize];
                    if (i > 0)
                        Buffer.BlockCopy(previous, 0, _result, 0, i);

                    // Appends the new block after the old bytes, at offset i.
                    Buffer.BlockCopy(memoryBlock, 0, _result, i, Convert.ToInt32(blockSize));
                    break;
            }
        }
    }
}
