using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Cell type BoundSheet.
	/// </summary>
	internal class BoundSheetRecord : BiffRecord
	{
		/// <summary>
		/// Field order on the wire is a 4-byte offset, 1 byte of attributes, 1 byte of sheet type,
		/// then the name.
		/// </summary>
		private uint _offsetToBOF;	
		private byte _attr;	
		private byte _type;	
		private string _sheetName;	

		public BoundSheetRecord() 
		{
			// The sheet name stays null until SetSheetName is called; ComputeSize and WriteBody
			// both use it, so it must be set before saving.
			Type = RecordTypes.BOUNDSHEET;
		}

		public BoundSheetRecord(BiffRecord record) : base( record )
		{
			Read();
		}


		
		public SheetTypes GetSheetType()
		{
			return (SheetTypes)_type;
		}
		
		public void SetSheetType(SheetTypes value)
		{
			_type = (byte)value;
		}


		public string GetSheetName()
		{
			return _sheetName;
		}
		
		public void SetSheetName(string value)
		{
			_sheetName = value;
		}


		/// <summary>
		/// There is no setter for the offset. A record built here writes 0 unless the offset is
		/// filled in some other way.
		/// </summary>
		public uint GetBofOffset()
		{
			return _offsetToBOF;
		}

		public Visibility GetVisibility()
		{
			return (Visibility)_attr;
		}

		public void SetVisibility(Visibility value)
		{
			_attr = (byte)value;
		}

		/// <summary>
		/// Gets the byte stream length (including Data and record header).
		/// </summary>
		/// <returns>The byte stream length.</returns>
		internal override ushort ComputeSize()
		{
			// The 6 covers the offset (4) plus the attribute and type bytes (1 + 1). The name uses
			// an 8-bit length prefix with compressed characters, and these options must match the
			// WriteString call.
			return (ushort)(base.ComputeSize() + GetStringLength(_sheetName, LengthSize.Bit8, true) + 6);
		}

		/// <summary>
		/// Writes record fields to binary writer.
		/// </summary>
		/// <param name="writer">The binary writer.</param>
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(_offsetToBOF);
			writer.Write(_attr);
			writer.Write(_type);
			// The full character count goes into the 8-bit length prefix, so a name is limited to
			// what fits in one byte.
			WriteString(_sheetName, _sheetName.Length, writer, LengthSize.Bit8, true);
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine("[BoundSheet]");
            builder.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Bof offset:\t{0}", this.GetBofOffset()));
            builder.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Visible:\t{0}", this.GetVisibility()));
            builder.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Sheet type:\t{0}", this.GetSheetType()));
            builder.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Sheet name:\t{0}", this.GetSheetName()));
			return base.ToString() + builder.ToString();
		}

		/// <summary>
		/// After the method is called, deserialization of the data stored in the Data property is performed
		/// </summary>
		internal override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			_offsetToBOF = reader.ReadUInt32();
			_attr = reader.ReadByte();
			_type = reader.ReadByte();
			// The name is read with the same 8-bit length prefix used when writing, so a saved
			// record reads back the same.
			_sheetName = ReadString(reader, LengthSize.Bit8);
		}
	}
}
