/*
 * Represents the WINDOWPROTECT record as a Boolean BiffValue: a new instance holds false, and the
 * record constructor lets the base class take the value from an existing record. ToString reports
 * false as 0, not protected, and true as 1, protected.
 */
using System;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
    internal class WindowProtect : BiffValue
	{
		public WindowProtect() : base(ValueTypes.Bool)
        {
			Type = RecordTypes.WINDOWPROTECT;
			ValueBool = false;
		}
		
		/// <summary>
		/// Initializes a new instance of the WINDOWPROTECT class
		/// </summary>
		public WindowProtect(BiffRecord record) : base(record)
		{
        }

        public override string ToString()
        {
            StringBuilder resultString = new StringBuilder();

            resultString.AppendLine("[WindowProtect]");

            if (ValueBool == false)
                resultString.AppendLine("Value = 0; Window not protected");
            else
                resultString.AppendLine("Value = 1; Window protected");

            return base.ToString() + resultString.ToString();
        }
	}
}
