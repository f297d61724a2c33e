using System;
using System.Text;
using System.Globalization;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Specifies the margin at the top or bottom of a page in inches for TopMargin and BottomMargin.
	/// </summary>
	internal class MarginRecord : BiffValue
	{
		/// <summary>
		/// Initializes a new instance of the MarginRecord class.
		/// </summary>
		public MarginRecord(RecordTypes type)
			: base(ValueTypes.Double)
		{
			// The record type is a parameter because one class serves several margin records; only
			// the identifier tells them apart.
			Type = type;
			// Margin defaults to zero inches until a value is set.
			ValueDouble = 0d;
		}

		/// <summary>
		/// Initializes a new instance of the MarginRecord class.
		/// </summary>
		public MarginRecord(BiffRecord record)
			: base(record)
		{
			Read();
		}

		#region Methods

		/// <summary>
		/// Returns a string representation of the record.
		/// </summary>
		/// <returns>String representation of the record.</returns>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();
			b.AppendLine("[Margin]");
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "Value = {0}", ValueDouble));

			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
