using System;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;

namespace ByteStreamUtilities
{
    /// <summary>
    /// Conversions of cell values and readers of COM streams.
    /// </summary>
    internal static class ByteStreamHelpers
    {
        /// <summary>
        /// Reads a number written in invariant form, 0 if the text is not a number.
        /// </summary>
        internal static double ToDouble(string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// Converts an Excel serial date (days since 1900, or since 1904 when date1904) to a date and time.
        /// </summary>
        internal static DateTime ToExcelDate(string value, bool date1904)
        {
            double serial = ToDouble(value);
            if (date1904)
            {
                return new DateTime(1904, 1, 1).AddDays(serial);
            }

            // Excel counts the 29th of February 1900 that never was.
            return DateTime.FromOADate(serial < 60 ? serial + 1 : serial);
        }

        /// <summary>
        /// Reads one byte from the stream.
        /// </summary>
        internal static byte ReadByte(IStream stream)
        {
            return ReadBytes(stream, 1)[0];
        }

        /// <summary>
        /// Reads a little-endian 16 bit number from the stream.
        /// </summary>
        internal static ushort ReadUInt16(IStream stream)
        {
            return BitConverter.ToUInt16(ReadBytes(stream, 2), 0);
        }

        /// <summary>
        /// Reads the given number of bytes from the stream.
        /// </summary>
        internal static byte[] ReadBytes(IStream stream, uint count)
        {
            byte[] buffer = new byte[count];
            stream.Read(buffer, (int)count, IntPtr.Zero);
            return buffer;
        }

        /// <summary>
        /// Returns the first array followed by the second.
        /// </summary>
        internal static byte[] Concat(byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, result, 0, first.Length);
            Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
            return result;
        }

        /// <summary>
        /// Returns a copy of the array resized to the given length.
        /// </summary>
        internal static byte[] Resize(byte[] data, int length)
        {
            Array.Resize(ref data, length);
            return data;
        }
    }
}
