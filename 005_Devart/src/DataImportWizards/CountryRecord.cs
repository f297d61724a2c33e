using System.Globalization;
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Cell type Country.
	/// </summary>
	internal class CountryRecord : BiffRecord
	{
		/// <summary>
		/// Both identifiers default to 1 until set or read.
		/// </summary>
		private ushort _idexcel = 1;
		private ushort _id = 1;


		/// <summary>
		/// Initializes a new instance of the <see cref="CountryRecord"/> class.
		/// </summary>
		public CountryRecord() 
		{
			// Fields are written as the Excel identifier first and the Windows identifier second;
			// the getters and setters follow the same naming.
			Type = RecordTypes.COUNTRY;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CountryRecord"/> class.
		/// </summary>
		/// <param name="brecord">The brecord.</param>
		public CountryRecord(BiffRecord brecord) : base(brecord)
		{
			Read();
		}

		
		public ushort GetWindowsId()
		{
			return _id;
		}
		
		public void SetWindowsId(ushort value)
		{
			_id = value;
		}


		public ushort GetExcelId()
		{
			return _idexcel;
		}

		public void SetExcelId( ushort value )
		{
			_idexcel = value;
		}

		/// <summary>
		/// Gets the byte stream length (including Data and record header).
		/// </summary>
		/// <returns>The byte stream length.</returns>
		internal override ushort ComputeSize()
		{
			// The body is 4 bytes: two 16-bit identifiers.
			return (ushort)(base.ComputeSize() + 4);
		}

		/// <summary>
		/// Writes record fields to binary writer.
		/// </summary>
		/// <param name="writer">The binary writer.</param>
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(_idexcel);
			writer.Write(_id);
		}

		/// <summary>
		/// After the method is called, deserialization of the data stored in the Data property is performed
		/// </summary>
		internal override void Read()
		{
			// The order must match WriteBody, Excel identifier then Windows identifier, and the
			// body must hold at least 4 bytes.
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			this._idexcel = reader.ReadUInt16();
			this._id = reader.ReadUInt16();
		}

		public override string ToString()
		{
			StringBuilder sbuilder = new StringBuilder();
			sbuilder.AppendLine("[Country]");
            sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Id excel:\t{0}", this.GetExcelId()));
            sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Id windows:\t{0}", this.GetWindowsId()));
			return base.ToString() + sbuilder.ToString();
		}
	}
}
