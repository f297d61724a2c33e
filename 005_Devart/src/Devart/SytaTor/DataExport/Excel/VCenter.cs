/*
 * Boolean record of type VCENTER built on BiffValue. New instances start as false, and ToString
 * describes false as top-aligned printing and true as vertically centred printing.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	using System;
	using System.Text;

	internal class VCenter : BiffValue
	{
        #region Constructors
        [System.Diagnostics.DebuggerNonUserCode]
        public VCenter()
            : base(ValueTypes.Bool)
        {
            this.Type = RecordTypes.VCENTER;
            this.ValueBool = false;
        }

		[System.Diagnostics.DebuggerNonUserCode]
        public VCenter( BiffRecord record ) : base( record )
		{
		}

		#endregion

		#region Methods

		[System.Diagnostics.DebuggerNonUserCode]
		public override String ToString()
		{
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("[VCenter]");
            if (!this.ValueBool)
                stringBuilder.AppendLine("0 = Print sheet aligned at top page border");
            else
                stringBuilder.AppendLine("1 = Print sheet vertically centered");


            return base.ToString() + stringBuilder.ToString();
		}
        #endregion
    }
}
