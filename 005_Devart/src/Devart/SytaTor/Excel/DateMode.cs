/*
 * Reads the workbook's date-system flag and turns it into the base date for serial date numbers. A
 * set flag selects a 1904 base. Otherwise the base comes from OleDateTimeConverter.BaseExcelDate.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Devart.SytaTor.DataExportImport;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 DATEMODE record
	/// </summary>
	internal class DateMode : BiffRecord
	{
#region Fields
		private bool _is1904;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DateMode(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Properties
		public DateTime BaseDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_is1904)
					return new DateTime(1904, 1, 1);
				return OleDateTimeConverter.BaseExcelDate;
			}
		}
#endregion

#region Public members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read()
		{
			base.Read();

			BinaryReader reader = new BinaryReader(new MemoryStream(Data));
			// Any non-zero 16-bit value selects the 1904 system.
			_is1904 = Convert.ToBoolean(reader.ReadUInt16());
		}
#endregion
	}
}
