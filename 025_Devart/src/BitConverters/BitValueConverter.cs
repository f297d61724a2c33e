/*
 * Converts a bit column value from a partition into bool or SqlBoolean. Several bit values share
 * one byte, and the partition id picks which bit of that byte belongs to this column.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace BitConverters
{
    internal class BitValueConverter : ValueConverter
    {
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Bit;
            }
        }

        public override Type ClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(bool);
            }
        }

        public override Type SqlClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(SqlBoolean);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo record)
        {
            if (data == null)
            {
                return SqlBoolean.Null;
            }
            // The partition id is used as a bit index into the first byte. For byte 0x05 and id 2
            // the mask is 1 << 2 = 4, and 5 & 4 = 4, so the result is true.
            return new SqlBoolean(((data[0] & (1 << data.GetPartitionId())) != 0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
            // This is the same bit test as ConvertToSql but without the null check, so data must
            // be non-null here.
            return ((data[0] & (1 << data.GetPartitionId())) != 0);
        }
    }

    
}
