/*
 * Reads varbinary columns by delegating to the converter that the shared registry holds under 34.
 * ConvertToSql then turns the result into SqlBinary, and null data into SqlBinary.Null.
 */
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using BinaryMapping;
using Buffers;
using ConverterRegistry;
using Devart.SqlBackupReader;
using ColumnMetadata;
using PageCaching2;
using Partitions;

namespace VarbinaryConverters
{
	internal class VarbinaryValueConverter : BinaryConverter
	{
		/// <summary>
		/// This registry supplies the delegate converter, which is looked up on every read instead
		/// of being kept in a field.
		/// </summary>
		private readonly ConverterRegistry2 registry;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public VarbinaryValueConverter(ConverterRegistry2 registry)
		{
			this.registry = registry;
		}

		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Varbinary;
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override object ConvertToSql(PartitionData data, ColumnInfo record, PageCache con)
		{
			if (data == null)
			{
				return SqlBinary.Null;
			}
			object value = ReadValue(data, record, con);
			if (value is IBuffer)
			{
				// The delegate may return a buffer wrapper. Its Value is taken first so that the
				// cast to byte[] applies to the bytes themselves.
				value = ((IBuffer)value).Value;
			}
			return new SqlBinary((byte[])value);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override object ReadValue(PartitionData data, ColumnInfo record, PageCache con)
		{
			return registry.GetConverter(34).ReadWithOptions(data, record, con);
		}
	}
}
