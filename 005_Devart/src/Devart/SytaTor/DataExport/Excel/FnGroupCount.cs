using System;
using System.Text;
using System.Globalization;

namespace Devart.SytaTor.DataExport.Excel
{
    /// <summary>
    /// FNGROUPCOUNT record stored as a 16-bit value. A new instance writes 0x000E (14).
    /// </summary>
    class FnGroupCount : BiffValue
    {
        /// <summary>
        /// Creates new instance of <see cref="FnGroupCount"/>.
        /// </summary>
        /// <remarks>Creates record of <see cref="RecordTypes.FNGROUPCOUNT"/> type.</remarks>
        public FnGroupCount()
            : base(ValueTypes.UInt16)
        {
            Type = RecordTypes.FNGROUPCOUNT;
            ValueInt = 0x000E;
        }

        /// <summary>
        /// Creates new instance of <see cref="FnGroupCount"/> from instance of <see cref="BiffRecord"/>
        /// </summary>
        internal FnGroupCount(BiffRecord record)
            : base(record)
        {
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the current <see cref="Object"/></returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[FnGroupCount]");
            // Prints the value in decimal and then hex, for example 14(E).
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Value:\t{0}({1:X})", ValueInt, ValueInt));
            return base.ToString() + builder.ToString();
        }
    }
}
