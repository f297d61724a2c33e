/*
 * Reads a float column as a double and accepts both 4-byte and 8-byte stored widths. ConvertToSql
 * wraps the same result in SqlDouble and maps null data to SqlDouble.Null.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace FloatConverters
{
    internal class FloatValueConverter : ValueConverter
    {
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Float;
            }
        }

        public override Type ClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(double);
            }
        }

        public override Type SqlClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(SqlDouble);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo record)
        {
            if (data == null)
            {
                return SqlDouble.Null;
            }
            else
            {
                return new SqlDouble((double)this.ReadValue(data, record));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
            // A size of 4 means the value is stored as a single-precision number. It is widened so
            // that the returned type is double for both widths.
            if (data.Size == 4)
            {
                return (double)data.ReadSingle(0);
            }
            // Any other size is read as an 8-byte double from offset 0.
            return data.ReadDouble(0);
        }
    }
}
