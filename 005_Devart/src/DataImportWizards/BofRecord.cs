using System.Globalization;
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Beginning of file record.
	/// </summary>
	internal class BofRecord : BiffRecord
	{
		/// <summary>
		/// These defaults are what a newly built BOF writes; a record read from a stream replaces
		/// all of them in Read.
		/// </summary>
		private ushort _version = 1536;
		private ushort _streamType = 5;
		private ushort _buildId = 5612;
		private ushort _buildYear = 1997;
		private uint _fileHistory = 98497u;
		private uint _requiredExcel = 774u;

		/// <summary>
		/// Initializes a new instance of the <see cref="BofRecord"/> class.
		/// </summary>
		public BofRecord()
		{
			// Only the stream type can be changed after construction; the other header fields have
			// getters only.
			Type = RecordTypes.BOF;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BofRecord"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		public BofRecord(BiffRecord record) : base( record )
		{
			Read();
		}

		/// <summary>
		/// Gets the BIFF version.
		/// </summary>
		public ushort Version
		{
			get { return _version; }
		}

		public StreamTypes GetStreamType()
		{
			return (StreamTypes)_streamType;
		}

		public void SetStreamType(StreamTypes value)
		{
			_streamType = (ushort)value;
		}

		public ushort GetBuildId()
		{
			return _buildId;
		}

		public ushort GetBuildYear()
		{
			return _buildYear;
		}

		public uint GetFileHistory()
		{
			return _fileHistory;
		}

		public uint GetRequiredExcel()
		{
			return _requiredExcel;
		}

		/// <summary>
		/// Gets the byte stream length (including Data and record header).
		/// </summary>
		/// <returns>The byte stream length.</returns>
		internal override ushort ComputeSize()
		{
			// The body is 16 bytes: four 16-bit fields (8) plus two 32-bit fields (8).
			return (ushort)(base.ComputeSize() + 16);
		}

		/// <summary>
		/// Writes record fields to binary writer.
		/// </summary>
		/// <param name="writer">The binary writer.</param>
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(_version);
			writer.Write(_streamType);
			writer.Write(_buildId);
			writer.Write(_buildYear);
			// The last two fields are 32-bit, so they must stay uint. Changing their type would
			// change the 16-byte layout.
			writer.Write(_fileHistory);
			writer.Write(_requiredExcel);
		}

		/// <summary>
		/// After the method is called, deserialization of the data stored in the Data property is performed
		/// </summary>
		internal override void Read()
		{
			// The fields are read in exactly the order WriteBody writes them, which requires a
			// body of at least 16 bytes.
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			_version = reader.ReadUInt16();
			_streamType = reader.ReadUInt16();
			_buildId = reader.ReadUInt16();
			_buildYear = reader.ReadUInt16();
			_fileHistory = reader.ReadUInt32();
			_requiredExcel = reader.ReadUInt32();
		}

		public override string ToString()
		{
			StringBuilder sbuilder = new StringBuilder();
			sbuilder.AppendLine("[BOF]");
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Version:\t{0}(0x{1:X})", this.Version, this.Version));
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Stream type:\t{0}", this.GetStreamType()));
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Biuld id:\t{0}(0x{1:X})", this.GetBuildId(), this.GetBuildId()));
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Biuld year:\t{0}(0x{1:X})", this.GetBuildYear(), this.GetBuildYear()));
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "File history:\t{0}(0x{1:X})", this.GetFileHistory(), this.GetFileHistory()));
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Required Excel:\t{0}(0x{1:X})", this.GetRequiredExcel(), this.GetRequiredExcel()));
			return base.ToString() + sbuilder.ToString();
		}
	}
}
