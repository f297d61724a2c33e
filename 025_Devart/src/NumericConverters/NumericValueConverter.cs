/*
 * Treats numeric columns exactly like decimal ones, inheriting all of the decoding and changing
 * only the reported DataType.
 */
using System.Runtime.CompilerServices;
using Devart.SqlBackupReader;
using DecimalConverters;

namespace NumericConverters
{
    internal class NumericValueConverter : DecimalValueConverter
    {
        public override SqlType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlType.Numeric;
            }
        }
    }
}
