/*
 * Decodes a real column as a 4-byte single-precision number at offset 0, returned as float or
 * SqlSingle.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace RealConverters
{
	internal class RealValueConverter : ValueConverter
    {
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Real;
            }
        }

        public override Type ClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(Single);
            }
        }

        public override Type SqlClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(SqlSingle);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo record)
        {
            // Null data becomes SqlSingle.Null here; ReadValue has no such check.
            if (data == null)
            {
                return SqlSingle.Null;
            }
            else
            {
                // No size check is made, so only the first four bytes are read.
                return new SqlSingle(data.ReadSingle(0));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
                // Returns a boxed Single, which matches ClrType.
                return data.ReadSingle(0);
            }
    }
}
