/*
 * Reads ntext columns by handing the partition data and the page cache to an EncodedStringReader
 * that decodes UTF-16.
 */
using System.Text;
using System.Runtime.CompilerServices;
using Converters.Text;
using Devart.SqlBackupReader;
using ColumnMetadata;
using lR4GEl4o1hX3BKKtp4M;
using PageCaching2;
using Partitions;

namespace NtextConverters
{
	internal class NtextValueConverter : TextConverter
    {
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Ntext;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object ReadValue(PartitionData data, ColumnInfo record, PageCache con)
        {
            // A reader object is returned instead of a string. Encoding.Unicode is little-endian
            // UTF-16, with two bytes per basic character.
            return new EncodedStringReader(con, data, Encoding.Unicode);
        }
    }
}
