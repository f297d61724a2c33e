/*
 * Decodes money stored as a 64-bit integer scaled by 10000, returning decimal or SqlMoney. Only
 * ConvertToSql handles null data.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace MoneyConverters
{
    internal class MoneyValueConverter : ValueConverter
    {
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Money;
            }
        }

        public override Type ClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(Decimal);
            }
        }

        public override Type SqlClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(SqlMoney);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo record)
        {
            if (data == null)
            {
                return SqlMoney.Null;
            }
            else
            {
                // Dividing as decimal keeps the four implied fractional digits exact: a stored
                // 123456 becomes 12.3456.
                return new SqlMoney((decimal)data.ReadInt64(0) / 10000);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
            // This is the same scaling as ConvertToSql but without the null check, so data must be
            // present.
            return (decimal)data.ReadInt64(0) / 10000;
        }
    }
}
