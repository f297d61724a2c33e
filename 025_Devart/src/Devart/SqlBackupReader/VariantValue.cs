/*
 * Describes a typed value read from a backup: a base type id with its precision, scale, maximum
 * length and optional collation, together with the value itself. Instances come from
 * CloneTemplate, which copies the defaults for one type out of the static Templates catalog.
 * Callers then override precision, scale, length or collation through the two setters and assign
 * Value and SpecificValue. Length and Collation are not stored; they are worked out on every read
 * from the current value and collation id.
 */
using Buffers;
using System.Collections.ObjectModel;
using App.CodePages;
using System.Runtime.CompilerServices;
namespace Devart.SqlBackupReader
{
	public class VariantValue : IBuffer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private VariantValue(int baseTypeId, int precision, int scale, int maxLength)
		{
			_baseTypeId = baseTypeId;
			_precision = precision;
			_scale = scale;
			_maxLength = maxLength;
			_collationId = null;
			_value = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static VariantValue CloneTemplate(SqlType type)
		{
			// Templates is keyed by the base type id cast to SqlType, so a type with no entry
			// makes the KeyedCollection indexer throw KeyNotFoundException. MemberwiseClone makes
			// a shallow copy, but templates hold only numbers and null references, so changing the
			// clone leaves the template as it was.
			return (VariantValue)Templates[type].MemberwiseClone();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetPrecisionScale(int precision, int scale)
		{
			_precision = precision;
			_scale = scale;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetLengthCollation(int maxLength, int? collationId)
		{
			_maxLength = maxLength;
			_collationId = collationId;
		}

		private int _baseTypeId;
		public int BaseTypeId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _baseTypeId;
			}
		}

		private int _precision;
		public int Precision
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _precision;
			}
		}

		private int _scale;
		public int Scale
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _scale;
			}
		}

		private int _maxLength;
		public int MaxLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _maxLength;
			}
		}

		private int? _collationId;
		public int? CollationId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _collationId;
			}
		}

		public string Collation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Every template is built with no collation id, so until SetLengthCollation
				// supplies one this returns null and does no lookup.
				if (!_collationId.HasValue)
				{
					return null;
				}
				return CodePageTable.GetCollationName(_collationId.Value);
			}
		}

		private object _specificValue;
		public object SpecificValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _specificValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				_specificValue = value;
			}
		}

		private object _value;
		public object Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				_value = value;
			}
		}

		public long Length
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Recomputed on every call from the current value; SqlBackupDataReader.GetLength
				// receives the base type id reinterpreted as SqlType.
				return SqlBackupDataReader.GetLength(_value, (SqlType)_baseTypeId);
			}
		}

		/// <summary>
		/// Holds one default entry per base type id. The ids must be distinct, because
		/// KeyedCollection rejects a duplicate key while this static field is being initialized.
		/// </summary>
		private static readonly TypeCatalog Templates = new TypeCatalog
		{
			new VariantValue(0, 0, 0, 0),
			new VariantValue(34, 0, 0, 16),
			new VariantValue(35, 0, 0, 16),
			new VariantValue(36, 0, 0, 16),
			new VariantValue(40, 10, 0, 3),
			new VariantValue(41, 16, 7, 5),
			new VariantValue(42, 27, 7, 8),
			new VariantValue(43, 34, 7, 10),
			new VariantValue(48, 3, 0, 1),
			new VariantValue(52, 5, 0, 2),
			new VariantValue(56, 10, 0, 4),
			new VariantValue(58, 16, 0, 4),
			new VariantValue(59, 24, 0, 4),
			new VariantValue(60, 19, 4, 8),
			new VariantValue(61, 23, 3, 8),
			new VariantValue(62, 53, 0, 8),
			new VariantValue(98, 0, 0, 8016),
			new VariantValue(99, 0, 0, 16),
			new VariantValue(104, 1, 0, 1),
			new VariantValue(106, 38, 38, 17),
			new VariantValue(108, 38, 38, 17),
			new VariantValue(122, 10, 4, 4),
			new VariantValue(127, 19, 0, 8),
			new VariantValue(165, 0, 0, 8000),
			new VariantValue(167, 0, 0, 8000),
			new VariantValue(173, 0, 0, 8000),
			new VariantValue(175, 0, 0, 8000),
			new VariantValue(189, 0, 0, 8),
			new VariantValue(231, 0, 0, 8000),
			new VariantValue(239, 0, 0, 8000),
			new VariantValue(241, 0, 0, -1)
		};

		private class TypeCatalog : KeyedCollection<SqlType, VariantValue>
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TypeCatalog()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override SqlType GetKeyForItem(VariantValue item)
			{
				return (SqlType)item.BaseTypeId;
			}
		}
	}
}
