/*
 * Decodes fixed-length character data into a string using the code page of the column's collation.
 * ConvertToSql reuses ReadValue and wraps the text in SqlString. Only ConvertToSql turns null
 * partition data into SqlString.Null; ReadValue expects the data to be present.
 */
using System;
using System.Text;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using App.CodePages;
using Devart.SqlBackupReader;
using ColumnMetadata;
using Partitions;
using ValueConverters;

namespace CharConverters
{
	internal class CharValueConverter : ValueConverter
	{
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Char;
            }
        }

        public override Type ClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(string);
            }
        }

        public override Type SqlClrType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(SqlString);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ConvertToSql(PartitionData data, ColumnInfo record)
        {
            if (data == null)
            {
                return SqlString.Null;
            }
            return new SqlString((string)this.ReadValue(data, record));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record)
        {
            // The collation id selects the code page, so the same bytes can decode to different
            // text for columns with different collations.
            System.Text.Encoding encoding = CodePageTable.GetEncoding(record.GetCollationId());
            string result = data.ReadString(0, data.Size, encoding);
            // When the is_ansi_padded status bit is clear, trailing spaces are dropped, so "ab  "
            // comes back as "ab". When the bit is set, the full padded text is kept.
            if ((record.GetStatus() & ColumnStatus.is_ansi_padded) == 0)
            {
                return result.TrimEnd(new char[] { ' ' });
            }

            return result;
        }
    }
}
