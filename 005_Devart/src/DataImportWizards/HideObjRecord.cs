using System;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Contains flags showing which type of objects should be hidden.
	/// </summary>
	internal class HideObjRecord : ValueRecord
	{
		#region Constructors

		public HideObjRecord()
			: base(BoolRecordKind.UInt16)
		{
			// Defaults to showing all objects; the value is stored as a 16-bit integer because the
			// base was built with the UInt16 kind.
			Type = RecordTypes.HIDEOBJ;
			SetVisibility(PreviewDisplayMode.ShowAll);
		}

		internal HideObjRecord(BiffRecord record)
			: base(record)
		{
		}

		#endregion  //Constructors

		#region Accessors

		/// <summary>
		/// Gets which type of objects should be hidden.
		/// </summary>
		public PreviewDisplayMode GetVisibility()
		{
			// Any stored number is cast back without range checking, so an unknown value prints as
			// its raw number in ToString.
			return (PreviewDisplayMode)GetShortValue();
		}

		/// <summary>
		/// Sets which type of objects should be hidden.
		/// </summary>
		public void SetVisibility(PreviewDisplayMode value)
		{
			SetShortValue((ushort)value);
		}

		#endregion //Accessors

		#region Methods

		/// <summary>
		/// Returns a string representation of the record.
		/// </summary>
		/// <returns>String representation of the record.</returns>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();
			b.AppendLine("[HideObj]");
			b.AppendLine(GetVisibility().ToString());
			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
