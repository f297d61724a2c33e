/*
 * Pairs a copy status with a percentage so one value can report where a copy stands. CompareTo
 * orders values by status first and by percentage second. Almost all IConvertible members forward
 * to the percentage as an Int32, so Convert calls treat the value as that number; only the string
 * conversion returns the status.
 */
using System;
using System.Configuration;
namespace Devart.SytaTor.SchemaTools.CopyDatabase.Automation
{
    internal struct CopyDatabaseProgressInfo : IComparable, IConvertible
    {
        private CopyDatabaseStatus status;
        private int progress;

        public CopyDatabaseProgressInfo(CopyDatabaseStatus status, int progress)
            : this()
        {
            // The this() call above sets every field to its default first, so these property
            // setters can run inside a struct constructor.
            this.Status = status;
            this.Progress = progress;
        }

        public CopyDatabaseStatus Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        [IntegerValidator(MinValue = 1, MaxValue = 100)]
        public int Progress
        {
            get { return this.progress; }
            set { this.progress = value; }
        }

        public int CompareTo(object obj)
        {
            // The as cast yields null both for a null argument and for any other type.
            CopyDatabaseProgressInfo? other = obj as CopyDatabaseProgressInfo?;
            if (other == null)
            {
                // Both of those cases sort this value after the argument.
                return 1;
            }

            int result;
            // The enum's underlying values decide the order; two equal statuses fall through to
            // the percentage, so (InProgress, 20) sorts before (InProgress, 50).
            result = this.Status.CompareTo(other.Value.Status);
            if (result != 0)
            {
                return result;
            }

            return this.Progress.CompareTo(other.Value.Progress);
        }

        /// <summary>
        /// Reports Int32, so callers of Convert see the percentage, not the status.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return this.Progress.GetTypeCode();
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToBoolean(provider);
        }

        public byte ToByte(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToByte(provider);
        }

        public char ToChar(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToChar(provider);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            // Forwards to Int32's conversion, which throws InvalidCastException because an integer
            // has no date form.
            return ((IConvertible)this.Progress).ToDateTime(provider);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToDecimal(provider);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToDouble(provider);
        }

        public short ToInt16(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToInt16(provider);
        }

        public int ToInt32(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToInt32(provider);
        }

        public long ToInt64(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToInt64(provider);
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToSByte(provider);
        }

        public float ToSingle(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToSingle(provider);
        }

        /// <summary>
        /// The only conversion that uses Status: it returns the status name instead of the number.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            return this.Status.ToString(provider);
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // Converts the percentage to conversionType, e.g. 42 to double gives 42.0.
            return ((IConvertible)this.Progress).ToType(conversionType, provider);
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToUInt16(provider);
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToUInt32(provider);
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            return ((IConvertible)this.Progress).ToUInt64(provider);
        }
    }
}
