/*
 * Returns timestamp columns as raw bytes, copying every byte of the partition data. ConvertToSql
 * wraps the same array in SqlBinary and maps null data to SqlBinary.Null.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace TimestampConverters
{
	internal class TimestampValueConverter : ValueConverter
	{
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Timestamp;
            }
        }

        public override Type ClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(byte[]);
            }
        }

        public override Type SqlClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(SqlBinary);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo record)
        {
            if (data == null)
            {
                return SqlBinary.Null;
            }
            else
            {
                // Reusing ReadValue keeps the SqlBinary and the plain array identical in content.
                return new SqlBinary((byte[])this.ReadValue(data, record));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
            // Reads from offset 0 through data.Size, so the array length follows the stored size
            // rather than a fixed width.
            return data.ReadBinary(0, data.Size);
        }
    }
}
