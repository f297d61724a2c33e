using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace Converters.DateTimeOffset
{
	/// <summary>
	/// Builds DateTimeOffset values. If the type or its fields cannot be resolved, it falls back to
	/// DateTime values carrying no offset.
	/// </summary>
	internal class DateTimeOffsetConverter: ValueConverter
	{
		private static readonly DateTime MinDate;
		private static readonly Type OffsetType;
		private static readonly FieldInfo DateTimeField;
		private static readonly FieldInfo OffsetMinutesField;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DateTimeOffsetConverter()
		{
			MinDate = new DateTime(1, 1, 1);

			// This looks up the internal fields named "m_dateTime" and "m_offsetMinutes" so a
			// value can be built from its stored UTC time and offset directly. If the lookup
			// throws, OffsetType is set to DateTime.
			try
			{
				OffsetType = GetDateTimeOffsetType();
				DateTimeField = OffsetType.GetField("m_dateTime", BindingFlags.NonPublic | BindingFlags.Instance);
				OffsetMinutesField = OffsetType.GetField("m_offsetMinutes", BindingFlags.NonPublic | BindingFlags.Instance);
			}
			catch
			{
				// The fields stay null on this path. ReadValue checks OffsetType before using them.
				OffsetType = typeof(DateTime);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private static Type GetDateTimeOffsetType()
		{
			return typeof(System.DateTimeOffset);
		}

		public override SqlType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return SqlType.Datetimeoffset;
			}
		}

		public override Type ClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Both reported types follow OffsetType, so they switch to DateTime when the fallback
				// is in use.
				return OffsetType;
			}
		}

		public override Type SqlClrType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return OffsetType;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ConvertToSql(PartitionData data, ColumnInfo column)
		{
			if (data == null)
				return DBNull.Value;

			return ReadValue(data, column);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Object CreateDateTimeOffset(DateTime utcDateTime, Int16 offsetMinutes)
		{
			// The struct is boxed first because FieldInfo.SetValue on a boxed struct changes the
			// box. Setting fields on an unboxed local would change a copy.
			Object offset = new System.DateTimeOffset();
			DateTimeField.SetValue(offset, utcDateTime);
			OffsetMinutesField.SetValue(offset, offsetMinutes);

			return (System.DateTimeOffset)offset;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Object ReadValue(PartitionData data, ColumnInfo column)
		{
			Int64 precisionMultiplier = (Int64)(10000000 / Math.Pow(10, column.GetScale()));
			// The layout is a scaled time part, then 3 date bytes, then a 2-byte signed offset in
			// minutes as the last two bytes.
			Byte[] timeBytes = data.ReadBinary(0, data.Size - 5);
			Byte[] dateBytes = data.ReadBinary(data.Size - 5, 3);
			Int16 offsetMinutes = data.ReadInt16(data.Size - 2);
			Array.Resize<Byte>(ref dateBytes, 4);
			Array.Resize<Byte>(ref timeBytes, 8);
			Int32 days = BitConverter.ToInt32(dateBytes, 0);
			Int64 totalTicks = BitConverter.ToInt64(timeBytes, 0);

			// The stored date and time are UTC. The offset is applied only when the value is
			// shown, not added here.
			DateTime utcDateTime = MinDate.AddDays(days).AddTicks(totalTicks * precisionMultiplier);

			// In fallback mode the offset is dropped and the UTC time is returned.
			if (OffsetType == typeof(DateTime))
				return utcDateTime;

			return CreateDateTimeOffset(utcDateTime, offsetMinutes);
		}
	}
}
