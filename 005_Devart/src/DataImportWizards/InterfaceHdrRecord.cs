using System;
using System.Text;
using System.IO;
using System.Globalization;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Indicates that the next records in the stream are records that are used for the user interface.
	/// </summary>
	internal class InterfaceHdrRecord : BiffRecord
	{
		#region Fields

		/// <summary>
		/// The code page.
		/// </summary>
		private ushort codePage = 0x04b0;

		#endregion //Fields

		#region Constructors

		public InterfaceHdrRecord()
		{
			Type = RecordTypes.INTERFACEHDR;
		}

		/// <summary>
		/// Initializes a new instance of the InterfaceHdrRecord class.
		/// </summary>
		/// <param name="record">Source record.</param>
		internal InterfaceHdrRecord(BiffRecord record)
			: base(record)
		{
			Read();
		}

		#endregion //Constructors

		#region Methods

		internal override ushort ComputeSize()
		{
			// Body size grows by the size of the code page field, which is a 16-bit value.
			return (ushort)(base.ComputeSize() + ExportHelpers.GetTypeSize(codePage));
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			// Written as a 16-bit value, matching the ReadUInt16 in Read.
			writer.Write(codePage);
		}

		internal override void Read()
		{
			// Only the first two bytes of Data are used; any further bytes are ignored.
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			codePage = reader.ReadUInt16();
		}

		/// <summary>
		/// Returns a string representation of the record.
		/// </summary>
		/// <returns>String representation of the record.</returns>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();
			b.AppendLine("[InterfaceHdr]");
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "CodePage:\t{0}", this.codePage));
			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
