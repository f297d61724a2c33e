/*
 * Decodes smallmoney stored as a 32-bit integer scaled by 10000, returning decimal or SqlMoney.
 * ClrType is decimal even though the stored value is only four bytes.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace SmallMoneyConverters
{
    internal class SmallMoneyValueConverter : ValueConverter
    {
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Smallmoney;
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
                // Decimal division keeps the four fractional digits exact: a stored -25000 becomes
                // -2.5.
                return new SqlMoney((decimal)data.ReadInt32(0) / 10000);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
            // This is the same scaling without a null check, so data must be present.
            return (decimal)data.ReadInt32(0) / 10000;
        }
    }
}
