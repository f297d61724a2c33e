using System;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Whether the sheet will be centered horizontally on printout.
	/// </summary>
	internal class HCenterRecord : ValueRecord
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the HCenterRecord class.
		/// </summary>
		public HCenterRecord()
			: base(BoolRecordKind.Boolean)
		{
			// Record type is set after the base constructor so the boolean value layout chosen
			// there stays, and only the identifier changes.
			Type = RecordTypes.HCENTER;
			// Defaults to left-aligned printing until a caller sets the flag.
			SetFlag(false);
		}

		/// <summary>
		/// Initializes a new instance of the HCenterRecord class.
		/// </summary>
		/// <param name="record">Source record.</param>
		public HCenterRecord(BiffRecord record)
			: base(record)
		{
		}

		#endregion //Constructors

		#region Methods

		/// <summary>
		/// Returns a string representation of the record.
		/// </summary>
		/// <returns>String representation of the record.</returns>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();
			b.AppendLine("[HCenter]");
			if (IsSet() == false)
				b.AppendLine("0 = Print sheet left aligned");
			else
				b.AppendLine("1 = Print sheet centered horizontally");

			// Base dump comes first so the record header precedes the HCenter-specific lines.
			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
