/*
 * Decodes decimal data laid out as a sign byte followed by 32-bit words, and builds a SqlDecimal
 * using the column's precision and scale. ReadValue builds on ConvertToSql. It returns a CLR
 * decimal when the value fits, and otherwise falls back to string parsing or a double.
 */
using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace DecimalConverters
{
    internal class DecimalValueConverter : ValueConverter
    {
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Decimal;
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
                return typeof(SqlDecimal);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo record)
        {
            if (data == null)
            {
                return SqlDecimal.Null;
            }

            // Only a first byte of 1 marks a positive value; any other byte value is treated as
            // negative.
            bool positive = (data[0] == 1);

            int[] value = new int[0x04];
            int index = 0;

            // Words are read from offset 1 in steps of four and stored in value in read order. A
            // 9-byte value fills value[0] and value[1] from offsets 1 and 5 and leaves the other
            // two words zero.
            for (int i = 1; i < data.Size; i += 0x04)
            {
                value[index] = data.ReadInt32(i);
                index++;
            }

            return new SqlDecimal((Byte)record.GetPrecision(), (Byte)record.GetScale(), positive, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
            SqlDecimal val = (SqlDecimal)ConvertToSql(data, record);
            if (val.IsNull)
            {
                // ReadValue has no null result, so null data surfaces as a SqlNullValueException.
                throw new SqlNullValueException();
            }
            int[] arr = val.Data;
            object result;
            // System.Decimal holds only 96 bits and a scale of up to 28. A non-zero fourth word or
            // a larger scale therefore goes through the text form instead of the direct
            // constructor.
            if (arr[0x03] != 0 || val.Scale > 28)
            {
                try
                {
                    result = decimal.Parse(val.ToString(), CultureInfo.InvariantCulture);
                }
                catch (OverflowException)
                {
                    // Values beyond decimal's range come back as a double, so callers may receive
                    // either type.
                    result = val.ToDouble();
                }
            }
            else
            {
                // The three low words map directly onto decimal's lo, mid and hi parts, with the
                // sign taken as the inverse of IsPositive.
                return new decimal(arr[0x00], arr[0x01], arr[0x02], !val.IsPositive, val.Scale);
            }

            return result;
        }
    }
}
