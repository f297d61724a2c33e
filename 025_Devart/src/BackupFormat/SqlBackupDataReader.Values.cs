namespace Devart.SqlBackupReader
{
    using System;

    /// <summary>
    /// The value getters of <see cref="SqlBackupDataReader"/>: a column's value of the current row, by
    /// ordinal or name, and the bytes or characters of a long value.
    /// </summary>
    public sealed partial class SqlBackupDataReader
    {
        /// <summary>
        /// Gets the value of the specified column.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        public override object this[string name]
        {
            get { return this.CheckType("Item", this.GetOrdinal(name)); }
        }

        /// <summary>
        /// Reads bytes of a binary column's value, from <paramref name="dataOffset"/> into the buffer;
        /// with no buffer, the value's length.
        /// </summary>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return CopyPart((byte[])this.CheckType("GetBytes", ordinal), dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Reads characters of a text column's value, from <paramref name="dataOffset"/> into the buffer;
        /// with no buffer, the value's length.
        /// </summary>
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            object value = this.CheckType("GetChars", ordinal);
            return CopyPart(value as char[] ?? ((string)value).ToCharArray(), dataOffset, buffer, bufferOffset, length);
        }

        private static long CopyPart<T>(T[] value, long dataOffset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null)
                return value.Length;
            int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
            Array.Copy(value, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        /// <summary>
        /// The value of a column of the current row, after the checks that every getter makes: the
        /// reader open, a current row, an ordinal in range. A large value read through a buffer (text,
        /// binary, variant) is given as the buffer's value, the type the typed getters cast to.
        /// </summary>
        private object CheckType(string method, int ordinal)
        {
            this.CheckCurrentRow(method);
            try
            {
                object value = this.curRow[ordinal];
                Buffers.IBuffer buffer = value as Buffers.IBuffer;
                return buffer != null ? buffer.Value : value;
            }
            catch (IndexOutOfRangeException)
            {
                throw new ArgumentOutOfRangeException("ordinal");
            }
        }
    }
}
