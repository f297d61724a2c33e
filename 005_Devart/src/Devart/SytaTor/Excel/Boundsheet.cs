/*
 * Parses a sheet entry in this order: a 32-bit stream offset of the sheet's BOF record, a
 * visibility byte, a sheet type byte, and the sheet name with an 8-bit length prefix. The two
 * bytes are stored raw and are only cast to the Visibility and SheetTypes enums in the properties.
 * An unknown byte therefore becomes an undefined enum value instead of failing.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 BOUNDSHEET record
	/// </summary>
	internal class BoundSheet : BiffRecord
	{
#region Fields
		private uint _beginningOfTheWorksheetOffset;
		private byte _visibility;
		private byte _sheetType;
		private string _sheetName;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoundSheet()
			: base()
		{
			Type = RecordTypes.BOUNDSHEET;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoundSheet(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Properties
		public SheetTypes SheetType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (SheetTypes)_sheetType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _sheetType = (byte)value; }
		}

		public string SheetName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _sheetName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _sheetName = value; }
		}

		public uint BofOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _beginningOfTheWorksheetOffset; }
		}

		public Visibility Visible
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (Visibility)_visibility; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _visibility = (byte)value; }
		}
#endregion

#region Public members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(Data));

			// BofOffset has no setter, so this line is the only place the offset is set.
			_beginningOfTheWorksheetOffset =  reader.ReadUInt32();
			_visibility = reader.ReadByte();
			_sheetType = reader.ReadByte();
			// The name uses an 8-bit character count, unlike the 16-bit count used by the LABEL
			// and FORMAT strings here.
			_sheetName = BiffRecord.ReadString(reader, LengthSize.Bit8);
		}
#endregion
	}
}
