using System.Diagnostics.CodeAnalysis;

namespace Streams
{
    /// <summary>
    /// Provides unmanaged stream wrapper.
    /// </summary>
    internal class ComStreamReader
    {
        private System.Runtime.InteropServices.ComTypes.IStream stream;

        private uint length;

        private uint position;

        private byte[] buffer;

        private uint baseOffset;

        private uint readCount;

        private uint pendingBytes;

        private uint markOffset;

        private uint bufferedCount;

        private uint flags;

        private uint cursor;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pStream">COM stream.</param>
        /// <param name="size">Size of stream to read.</param>
        /// <param name="startPosition">Initial position in the stream.</param>
        public ComStreamReader(System.Runtime.InteropServices.ComTypes.IStream pStream, uint size, uint startPosition)
        {
            this.stream = pStream;
            SetLength(size);
            SetPosition(startPosition);
            SetBaseOffset(size);
            SetReadCount(0);
            SetPendingBytes(0);
            SetBufferedCount(0);
            this.Flags = 0;
            SetCursor(0);
            SetBuffer(new byte[0]);
        }

        /// <summary>
        /// Gets the stream size.
        /// </summary>
        public uint GetLength()
        {
            return this.length;
        }

        /// <summary>
        /// Sets the stream size.
        /// </summary>
        public void SetLength(uint value)
        {
            this.length = value;
        }

        /// <summary>
        /// Gets the current stream position.
        /// </summary>
        public uint GetPosition()
        {
            return this.position;
        }

        /// <summary>
        /// Sets the current stream position.
        /// </summary>
        public void SetPosition(uint value)
        {
            this.position = value;
        }

        /// <summary>
        /// Gets the stream buffer.
        /// </summary>
        public byte[] GetBuffer()
        {
            return this.buffer;
        }

        /// <summary>
        /// Sets the stream buffer.
        /// </summary>
        public void SetBuffer(byte[] value)
        {
            this.buffer = value;
        }

        /// <summary>
        /// Gets the base offset.
        /// </summary>
        public uint GetBaseOffset()
        {
            return this.baseOffset;
        }

        /// <summary>
        /// Sets the base offset.
        /// </summary>
        public void SetBaseOffset(uint value)
        {
            this.baseOffset = value;
        }

        /// <summary>
        /// Gets the number of bytes read.
        /// </summary>
        public uint GetReadCount()
        {
            return this.readCount;
        }

        /// <summary>
        /// Sets the number of bytes read.
        /// </summary>
        public void SetReadCount(uint value)
        {
            this.readCount = value;
        }

        /// <summary>
        /// Gets the number of pending bytes.
        /// </summary>
        public uint GetPendingBytes()
        {
            return this.pendingBytes;
        }

        /// <summary>
        /// Sets the number of pending bytes.
        /// </summary>
        public void SetPendingBytes(uint value)
        {
            this.pendingBytes = value;
        }

        /// <summary>
        /// Gets the mark offset.
        /// </summary>
        public uint GetMarkOffset()
        {
            return this.markOffset;
        }

        /// <summary>
        /// Sets the mark offset.
        /// </summary>
        public void SetMarkOffset(uint value)
        {
            this.markOffset = value;
        }

        /// <summary>
        /// Gets the number of bytes appended to the buffer.
        /// </summary>
        public uint GetBufferedCount()
        {
            return this.bufferedCount;
        }

        /// <summary>
        /// Sets the number of bytes appended to the buffer.
        /// </summary>
        public void SetBufferedCount(uint value)
        {
            this.bufferedCount = value;
        }

        /// <summary>
        /// Gets or sets the flags.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public uint Flags
        {
            get
            {
                return this.flags;
            }

            set
            {
                this.flags = value;
            }
        }

        /// <summary>
        /// Gets the cursor position.
        /// </summary>
        public uint GetCursor()
        {
            return this.cursor;
        }

        /// <summary>
        /// Sets the cursor position.
        /// </summary>
        public void SetCursor(uint value)
        {
            this.cursor = value;
        }

        /// <summary>
        /// Gets a special byte from the input stream at the current zero based
        /// position with 1 byte offset from the beginning of the stream. It
        /// stands for a basic unit of data—the byte.
        /// </summary>
        /// <returns>The byte.</returns>
        public byte ReadByte()
        {
            byte result = 0;

            // Check if 1 byte is available to fetch past the current position,  
            // that is to make sure that the record doesn't fit outside stream end.
            if (this.GetPosition() < this.GetLength())
            {
                // Read directly from the system stream (it returns a byte).
                result = ByteStreamUtilities.ByteStreamHelpers
                    .ReadByte(this.stream);

                // Update the internal position of the stream pointer
                this.SetPosition(this.GetPosition() + 1);

                // Update the record size itself.
                this.SetReadCount(this.GetReadCount() + 1);
            }

            // Return the special byte to the caller.
            return result;
        }

        /// <summary>
        /// Gets a special two byte unit from the input stream at the current
        /// zero based position with a 2 byte offset from the beginning of
        /// the stream. It stands for a special type—the short integer which is
        /// represented by the number of 2 consecutive bytes in the stream.
        /// </summary>
        /// <returns></returns>
        public ushort ReadUInt16()
        {
            ushort result = 0;

            // Check if 2 bytes are available to fetch past the current position,  
            // which means that the record doesn't fit outside stream end.
            if ((this.GetPosition() + 2) <= this.GetLength())
            {
                // Read directly from the system stream (it returns 2 bytes).
                result = ByteStreamUtilities.ByteStreamHelpers
                    .ReadUInt16(this.stream);

                // Update the internal position of the stream pointer.
                this.SetPosition(this.GetPosition() + 2);

                // Update the record size itself.
                this.SetReadCount(this.GetReadCount() + 2);
            }

            // Return a special two byte unit to the caller.
            return result;
        }

        /// <summary>
        /// Gets a portion of bytes from the input stream, when you know
        /// the number of bytes. If requested number of bytes does not exist
        /// this function returns an array of 0 length.
        /// </summary>
        /// <param name="toFetch">
        /// The number of bytes to fetch from the input stream.
        /// </param>
        /// <returns> The array of bytes of the requested length. </returns>
        /// <remarks>
        /// If requested number of bytes does not exist this function
        /// return an array of 0 length.
        /// </remarks>
        public byte[] ReadBytes(uint toFetch)
        {
            byte[] result = new byte[0];

            // Check if requested number of bytes are available to fetch past
            // the current position, which means that the record doesn't fit
            // outside stream end.
            if (((ulong)this.GetPosition() + toFetch) <= this.GetLength())
            {
                // Read directly from the system stream (it returns requested
                // number of bytes).
                result = ByteStreamUtilities.ByteStreamHelpers
                    .ReadBytes(this.stream, toFetch);

                // Update the internal position of the stream pointer.
                this.SetPosition(this.GetPosition() + toFetch);

                // Update the record size itself.
                this.SetReadCount(this.GetReadCount() + toFetch);
            }

            // Return the array of bytes requested.
            return result;
        }

        /// <summary>
        /// Appends byte array to stream buffer.
        /// </summary>
        /// <param name="byteArray">Data to append.</param>
        public void AppendBytes(byte[] byteArray)
        {
            if ((byteArray != null) && (byteArray.Length > 0))
            {
                // Append byte sequence to stream buffer
                SetBuffer(ByteStreamUtilities.ByteStreamHelpers
                    .Concat(this.GetBuffer(), byteArray));

                // Update record size
                this.SetBufferedCount(this.GetBufferedCount() + (uint)byteArray.Length);
            }
        }

        /// <summary>
        /// Extends stream buffer to specified length.
        /// </summary>
        /// <param name="length">
        /// Length to extend stream to.
        /// </param>
        public void ExtendBuffer(uint length)
        {
            if (length > this.GetBuffer().Length)
            {
                // Extend stream to specified length
                SetBuffer(
                    ByteStreamUtilities.ByteStreamHelpers
                        .Resize(this.GetBuffer(), (int)length));
            }
        }
    }
}
