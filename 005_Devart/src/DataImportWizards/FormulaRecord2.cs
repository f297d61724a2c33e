/*
 * Parses a formula cell record for reading only: ComputeSize and WriteBody throw
 * NotSupportedException. Read takes the row, column and XF index, then an 8-byte result field,
 * then a 16-bit flags word. From the result field it decides whether the cached value is a double,
 * a string, a boolean or empty. The private setters are used only by Read, so callers see the
 * outcome through the Get methods, and at most one of the four type flags ends up set.
 */
namespace DataImportWizards
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class FormulaRecord2 : BiffRecord
    {
        private ushort xRow;
        private ushort nCol;
        private ushort ixfe;
        private bool fAlwaysClc;
        private bool fCalcOnLoad;
        private bool fShared;
        private bool isEmpty;
        private bool isDouble;
        private bool isString;
        private bool isBoolean;
        /// <summary>
        /// Holds the double result, or the boolean as 0 or 1. It stays null for strings, errors,
        /// empty results and unknown type bytes.
        /// </summary>
        private double? result;

        public bool GetIsEmpty()
        {
            return isEmpty;
        }

        private void SetIsEmpty(bool value)
        {
            isEmpty = value;
        }

        public bool GetIsDouble()
        {
            return isDouble;
        }

        private void SetIsDouble(bool value)
        {
            isDouble = value;
        }

        public bool GetIsString()
        {
            return isString;
        }

        private void SetIsString(bool value)
        {
            isString = value;
        }

        public bool GetIsBoolean()
        {
            return isBoolean;
        }

        private void SetIsBoolean(bool value)
        {
            isBoolean = value;
        }

        public double? GetCachedValue()
        {
            return result;
        }

        private void SetCachedValue(double? value)
        {
            result = value;
        }

        public FormulaRecord2()
            : base()
        {
            Type = RecordTypes.FORMULA;
        }

        internal FormulaRecord2(BiffRecord record)
            : base(record)
        {
            Read();
        }

        internal override ushort ComputeSize()
        {
            throw new NotSupportedException();
        }

        internal override void WriteBody(BinaryWriter writer)
        {
            throw new NotSupportedException();
        }

        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data), Encoding.Unicode);
            xRow = reader.ReadUInt16();
            nCol = reader.ReadUInt16();
            ixfe = reader.ReadUInt16();
            // BinaryReader reads the 8 bytes little-endian. The following check treats any top 16
            // bits other than 0xFFFF as an IEEE double, while 0xFFFF marks the low byte as a type
            // code.
            ulong num = reader.ReadUInt64();

            // Get bits of signature from ffff
            SetIsDouble(((num >> 48) & 0xFFFF) != 0xFFFF);
            // One-byte mask, used both for the type code and for the boolean value.
            ulong bits = 0xFF;

            if (GetIsDouble())
            {
                // The bits are reinterpreted, not converted: for example, 0x3FF0000000000000
                // yields 1.0.
                SetCachedValue(GetIEEEValue(num));
            }
            else
            {
                // The type code sits in the lowest byte: 0 means string, 1 boolean, and 2 or 3
                // error or empty. Any other code sets no flag and leaves the value null.
                byte d = (byte)(num & bits);
                if (d == 0) // Expression evaluates to a string
                {
                    SetIsString(true);
                }
                else if (d == 1) // Boolean Expression
                {
                    // Bits 16 to 23 hold the boolean, so 0xFFFF000000010001 gives type 1 and
                    // cached value 1.
                    SetCachedValue((byte)((num >> 16) & bits));
                    SetIsBoolean(true);
                }
                else if (d == 2 || d == 3) // Expression evaluates to error or empty string
                {
                    SetCachedValue(null);
                    SetIsEmpty(true);
                }
            }

            // The flags follow the 8-byte result field. Bit 0 (1) means recalculate always, bit 1
            // (2) calculate on load and bit 3 (8) shared formula; bit 2 is not read.
            ushort flags = reader.ReadUInt16();
            fAlwaysClc = Convert.ToBoolean(flags & 1);
            fCalcOnLoad = Convert.ToBoolean(flags & 2);
            fShared = Convert.ToBoolean(flags & 8);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[Formula]");
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Row:\t{0}", xRow));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Column:\t{0}", nCol));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "XF Index:\t{0}", ixfe));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Is Double:\t{0}", GetIsDouble()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Is String:\t{0}", GetIsString()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Is Boolean:\t{0}", GetIsBoolean()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Is Empty:\t{0}", GetIsEmpty()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Value:\t{0}", GetCachedValue()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Recalculate Always:\t{0}", fAlwaysClc));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Calculate On Open:\t{0}", fCalcOnLoad));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Shared Formula:\t{0}", fShared));

            return base.ToString() + builder.ToString();
        }

        /// <summary>
        /// Requires compiling with unsafe code. It copies the 64 bits into a double unchanged, with
        /// the same result as BitConverter.Int64BitsToDouble.
        /// </summary>
        private unsafe double GetIEEEValue(ulong value)
        {
            return *((double*)&value);
        }
    }
}
