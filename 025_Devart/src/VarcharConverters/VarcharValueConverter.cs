/*
 * Reads varchar columns through the converter that the registry holds under 35. It keeps
 * CharValueConverter's type properties and overrides only the overloads that take a page cache.
 */
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Buffers;
using CharConverters;
using ConverterRegistry;
using Devart.SqlBackupReader;
using ColumnMetadata;
using PageCaching2;
using Partitions;

namespace VarcharConverters
{
	internal class VarcharValueConverter : CharValueConverter
	{
		/// <summary>
		/// This registry supplies the delegate converter, which is looked up on every read instead
		/// of being kept in a field.
		/// </summary>
		private readonly ConverterRegistry2 registry;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public VarcharValueConverter(ConverterRegistry2 registry)
		{
			this.registry = registry;
		}

		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Varchar;
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override object ConvertToSql(PartitionData data, ColumnInfo record, PageCache con)
		{
			if (data == null)
			{
				return SqlString.Null;
			}
			object value = ReadValue(data, record, con);
			if (value is IBuffer)
			{
				// Buffer results are unwrapped so that the cast to string receives the text
				// itself.
				value = ((IBuffer)value).Value;
			}
			return new SqlString((string)value);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override object ReadValue(PartitionData data, ColumnInfo record, PageCache con)
		{
			return registry.GetConverter(35).ReadWithOptions(data, record, con);
		}
	}
}
