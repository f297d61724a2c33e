/*
 * Maps a bigint column to .NET, with long as the plain CLR type and SqlInt64 as the SQL type. Both
 * conversions read an Int64 from offset 0 of the partition data.
 */
namespace SqlTypeMappings {
    using System;
    using System.Data.SqlTypes;
    using System.Runtime.CompilerServices;
    using Devart.SqlBackupReader;
    using Partitions;
    using ColumnMetadata;
    using ValueConverters;

    internal class BigIntColumnType : ValueConverter {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BigIntColumnType() { }

        public override SqlType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get {
            return SqlType.Bigint;
        } }

        public override Type ClrType { [MethodImpl(MethodImplOptions.NoInlining)] get => typeof(Int64); }

        public override Type SqlClrType { [MethodImpl(MethodImplOptions.NoInlining)] get => typeof(SqlInt64); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo context) {
            // A null PartitionData stands for a NULL column value and becomes SqlInt64.Null;
            // ReadValue has no such branch.
            if (data == null) {
                return SqlInt64.Null;
            }
            return new SqlInt64(data.ReadInt64(0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo context) => data.ReadInt64(0);
    }
}
