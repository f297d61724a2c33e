/*
 * Reads a uniqueidentifier from the first 16 bytes of the column data. It returns a SqlGuid for
 * SQL output or a System.Guid as the plain value.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace Converters.Guid
{
	internal class GuidConverter: ValueConverter
	{
		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Uniqueidentifier;
			}
		}

		public override Type ClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(System.Guid);
			}
		}

		public override Type SqlClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(SqlGuid);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ConvertToSql(PartitionData data, ColumnInfo column)
		{
			// NULL data maps to SqlGuid.Null instead of DBNull.Value.
			if (data == null)
				return SqlGuid.Null;

			return new SqlGuid(data.ReadBinary(0, 16));
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ReadValue(PartitionData data, ColumnInfo column)
		{
			return new System.Guid(data.ReadBinary(0, 16));
		}
	}
}
