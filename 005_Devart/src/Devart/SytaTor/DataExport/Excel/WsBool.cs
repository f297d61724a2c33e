/*
 * Represents the WSBOOL record as a 16-bit BiffValue: new instances start at 0x4C1, and records
 * read from a file take their value through the base constructor. ToString prints the value in
 * decimal, 1217 for the default.
 */
using System;
using System.Text;
using System.Globalization;

namespace Devart.SytaTor.DataExport.Excel
{
    internal class WsBool : BiffValue
	{
        public WsBool() : base(ValueTypes.UInt16)
        {
			Type = RecordTypes.WSBOOL;
			ValueInt = 0x4C1;
		}
		
		/// <summary>
		/// Initializes a new instance of the WSBOOL class
		/// </summary>
		public WsBool(BiffRecord record) : base(record)
		{
        }

        public override string ToString()
        {
            StringBuilder resultString = new StringBuilder();

            resultString.AppendLine("[WsBool]");
            resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "Value = {0}", ValueInt));

            return base.ToString() + resultString.ToString();
        }
	}
}
