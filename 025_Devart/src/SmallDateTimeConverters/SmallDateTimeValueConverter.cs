/*
 * Decodes a four-byte smalldatetime as two 2-byte words, with minutes at offset 0 and days at
 * offset 2, both added to a fixed origin. ConvertToSql builds its SqlDateTime from ReadValue's
 * result.
 */
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace SmallDateTimeConverters
{
	internal class SmallDateTimeValueConverter : ValueConverter
    {
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Smalldatetime;
            }
        }

        public override Type ClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(DateTime);
            }
        }

        public override Type SqlClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(SqlDateTime);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo record)
        {
            if (data == null)
            {
                return SqlDateTime.Null;
            }
            else
            {
                // Building the value through ReadValue means both paths share the same decoding;
                // only null data is handled differently.
                return new SqlDateTime((DateTime)this.ReadValue(data, record));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
            // The first word is added as minutes and the second as days. Days 1 and minutes 90
            // give one day plus 1 hour 30 minutes past origin.
            double daynum = data.ReadWord(0);
            double daysOffset = data.ReadWord(2);
            return origin.AddDays(daysOffset).AddMinutes(daynum);
        }

        /// <summary>
        /// Day zero for ReadValue.
        /// </summary>
        private static DateTime origin = new DateTime(1900, 1, 1);
    }
}
