/*
 * Decodes a formula cell record for reading only. Read takes the row, column and format index,
 * sorts the 8-byte cached result into a number, string, boolean or empty case, and then reads
 * three flags. The Is* properties and Value are set only by Read, so a Formula built with the
 * parameterless constructor reports all false and a null Value. ComputeSize and WriteBody throw
 * NotSupportedException, so a Formula cannot be written out with other records.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace Devart.SytaTor.DataExport.Excel
{
    class Formula : BiffRecord
    {
        private ushort row;
        private ushort column;
        private ushort xfIndex;
        private bool recalculateAlways;
        private bool calculateOnOpen;
        private bool sharedFormula;
        private bool isEmpty;
        private bool isDouble;
        private bool isString;
        private bool isBoolean;
        /// <summary>
        /// Null when the result is a string, is empty or has an unrecognised tag; a boolean result
        /// is held as 0 or 1.
        /// </summary>
        private System.Nullable<double> value;

        /// <summary>
        /// Creates new instance of <see cref="Formula"/>.
        /// </summary>
        /// <remarks>Creates record of <see cref="RecordTypes.FORMULA"/> type.</remarks>
        public Formula()
        {
            Type = RecordTypes.FORMULA;
        }

        /// <summary>
        /// Creates new instance of <see cref="Formula"/>.
        /// </summary>
        internal Formula(BiffRecord record)
            : base(record)
        {
            Read();
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
            private set { isEmpty = value; }
        }

        public bool IsDouble
        {
            get { return isDouble; }
            private set { isDouble = value; }
        }

        public bool IsString
        {
            get { return isString; }
            private set { isString = value; }
        }

        public bool IsBoolean
        {
            get { return isBoolean; }
            private set { isBoolean = value; }
        }

        /// <summary>
        /// Gets value stored in formula.
        /// </summary>
        public Nullable<double> Value
        {
            get { return this.value; }
            private set { this.value = value; }
        }

        /// <summary>
        /// See <see cref="BiffRecord.CalcSize"/>.
        /// </summary>
        internal override ushort ComputeSize()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// See <see cref="BiffRecord.ProcessWrite"/>.
        /// </summary>
        internal override void WriteBody(BinaryWriter writer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// See <see cref="BiffRecord.Read"/>.
        /// </summary>
        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data), Encoding.Unicode);

            row = reader.ReadUInt16();
            column = reader.ReadUInt16();
            xfIndex = reader.ReadUInt16();

            // read value
            ulong bits = reader.ReadUInt64();
            // A result whose top 16 bits are all ones is a tagged non-numeric value, and anything
            // else is an IEEE double; for example 1.5 is stored as 0x3FF8000000000000, whose top
            // bits 0x3FF8 mark it as a number.
            IsDouble = (((bits >> 48) & 0xFFFF) == 0xFFFF) ? false : true;
            ulong stringBits = 0xFF;
            if (IsDouble)
            {
                Value = GetDoubleFromULong(bits);
            }
            else
            {
                // The low byte is the type tag. Example: bits 0xFFFF000000010001 give tag 1, so
                // the boolean comes from the third byte, (bits >> 16) & 0xFF = 1, and Value
                // becomes 1.0.
                byte type = (byte)(bits & stringBits);
                if (type == 0)
                {
                    // The text of a string result is not in these 8 bytes, so Value stays null.
                    IsString = true;
                }
                else if (type == 1)
                {
                    Value = (byte)((bits >> 16) & stringBits);
                    IsBoolean = true;
                }
                else if (type == 3 || type == 2)
                {
                    // Tags 2 and 3 both count as empty; a tag above 3 sets no flag and leaves
                    // Value null.
                    Value = null;
                    IsEmpty = true;
                }
            }
            // read flags
            ushort flags = reader.ReadUInt16();
            // Bits 0x1, 0x2 and 0x8 are decoded; bit 0x4, the higher bits and any bytes after this
            // word are not read.
            recalculateAlways = Convert.ToBoolean(flags & 0x1);
            calculateOnOpen = Convert.ToBoolean(flags & 0x2);
            sharedFormula = Convert.ToBoolean(flags & 0x8);
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the current <see cref="Object"/></returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[Formula]");
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Row:\t{0}", row));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Column:\t{0}", column));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "XF Index:\t{0}", xfIndex));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Is Double:\t{0}", IsDouble));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Is String:\t{0}", IsString));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Is Boolean:\t{0}", IsBoolean));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Is Empty:\t{0}", IsEmpty));
            // A null Value formats as an empty string here.
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Value:\t{0}", Value));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Recalculate Always:\t{0}", recalculateAlways));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Calculate On Open:\t{0}", calculateOnOpen));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Shared Formula:\t{0}", sharedFormula));
            return base.ToString() + builder.ToString();
        }

        unsafe private double GetDoubleFromULong(UInt64 val)
        {
            // Reinterprets the 64 bits as a double with no numeric conversion; the assembly must
            // be built with unsafe code allowed.
            return *((double*)&val);
        }

    }
}
