using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Cell type BookBool.
	/// </summary>
	internal class BookBoolRecord : ValueRecord
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BookBoolRecord"/> class.
		/// </summary>
		public BookBoolRecord() : base(BoolRecordKind.Boolean)
		{
			// The default value 0 is described by ToString as saving external linked values.
			Type = RecordTypes.BOOKBOOL;
			SetFlag(false);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BookBoolRecord"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		public BookBoolRecord(BiffRecord record) : base( record )
		{
		}

		public override string ToString()
		{
			StringBuilder sbuilder = new StringBuilder();
			sbuilder.AppendLine("[BookBool]");

			// Any value other than 1, including a malformed one, is reported as the 0 case.
			if (!IsSet())
			{
				sbuilder.AppendLine("0 = Save external linked values");
			}
			else
			{
				sbuilder.AppendLine("1 = Do not save external linked values");
			}

			return base.ToString() + sbuilder.ToString();
		}
	}
}
