/*
 * 16-bit value record that exposes its number as a HideStyles value and starts as ShowAll when
 * created for writing.
 */
using System;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
    class HideObj : BiffValue
    {
        public HideObj()
            : base(ValueTypes.UInt16)
        {
            Type = RecordTypes.HIDEOBJ;
            HideStyle = HideStyles.ShowAll;
        }

        internal HideObj(BiffRecord record)
            : base(record)
        {
        }

        public HideStyles HideStyle
        {
            // Casts straight from the stored number, so a value with no matching HideStyles member
            // still converts, and ToString then prints it as a number.
            get { return (HideStyles)ValueInt; }
            set { ValueInt = (ushort)(int)value; }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[HideObj]");
            builder.AppendLine(HideStyle.ToString());
            return base.ToString() + builder.ToString();
        }
    }
}
