using System;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Contains a boolean value specifying whether the iteration is enabled in this Excel file.
	/// </summary>
	internal class IterationRecord : ValueRecord
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the IterationRecord class.
		/// </summary>
		public IterationRecord()
			: base(BoolRecordKind.Boolean)
		{
			// Iteration defaults to off until a caller sets the flag.
			Type = RecordTypes.ITERATION;
			SetFlag(false);
		}

		/// <summary>
		/// Initializes a new instance of the IterationRecord class.
		/// </summary>
		/// <param name="record">Source record.</param>
		public IterationRecord(BiffRecord record)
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
			b.AppendLine("[Iteration]");
			if (IsSet() == false)
				b.AppendLine("0 = Iterations off");
			else
				b.AppendLine("1 = Iterations on");

			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
