namespace SqlTypeMappings {
    using System;
    using System.Data.SqlTypes;
    using System.Runtime.CompilerServices;
    using Devart.SqlBackupReader;
    using Partitions;
    using HHwci14vqpgvTJbRIoX;
    using ValueConverters;

    /// <summary>
    /// Maps a bigint column: reads 8 bytes at offset 0 of the partition data as a signed 64-bit
    /// integer.
    /// </summary>
    internal class BigIntColumnType : ValueConverter {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BigIntColumnType() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SqlType DataType() {
            return SqlType.Bigint;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Type kV3AInBJUA() => typeof(Int64);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Type SqlClrType() => typeof(SqlInt64);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, g73YL94VBNYZiarOcov context) {
            // Null data means SQL NULL rather than an error.
            if (data == null) {
                return SqlInt64.Null;
            }
            return new SqlInt64(data.ReadInt64(0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, g73YL94VBNYZiarOcov context) => data.ReadInt64(0);
    }
}
