using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Contains a list of RK values that all share the same row number.
	/// </summary>
	internal class MulRkRecord2 : BiffRecord
	{
		#region Fields

		private ushort row;
		private ushort firstCol;
		private ushort lastCol;
		private List<RkValue> rkList;

		#endregion //Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the MulRkRecord2 class.
		/// </summary>
		public MulRkRecord2()
		{
			Type = RecordTypes.MULRK;
		}

		/// <summary>
		/// Initializes a new instance of the MulRkRecord2 class.
		/// </summary> 
		/// <param name="record">Source record.</param>
		internal MulRkRecord2(BiffRecord record) : base(record) 
		{
			// The list is created only in this constructor; the parameterless one leaves it null,
			// so ToString on such an instance fails at the list count.
			rkList = new List<RkValue>();
			Read();
		}

		#endregion //Constructors

		#region Methods

		internal override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			row = reader.ReadUInt16();
			firstCol = reader.ReadUInt16();

			// Each RK entry is 6 bytes (2-byte format index plus 4-byte value), and 6 bytes hold
			// the row, first column and last column; an 18-byte body gives (18 - 6) / 6 = 2
			// entries.
			int count = (this.Data.Length - 6) / 6;
			for (int i = 0; i < count;i++)
			{
				RkValue rk = new RkValue();
				rk.Data = reader.ReadBytes(6);				
				// The result is discarded, so this call only has effect through any state RkValue
				// keeps.
				rk.ToDouble();
				rkList.Add(rk);
			}

			// Last column sits after all RK entries, so it is read only after the loop.
			lastCol = reader.ReadUInt16();
		}

		/// <summary>
		/// Returns a string representation of the record.
		/// </summary>
		/// <returns>String representation of the record.</returns>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();

			b.AppendLine("[MulRk]");
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "Row:\t{0}", row));
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "First Column:\t{0}", firstCol));
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "Last Column:\t{0}", lastCol));

			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "RK:\t{0}", rkList.Count));
			foreach (RkValue rk in rkList)
			{
				// Each value is decoded from its raw bits at dump time rather than from a cached
				// double.
				b.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}", RkValue.ToDouble(rk.GetRawValue())));				
			}

			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
