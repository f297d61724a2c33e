using System;
using System.Text;
using System.IO;
using System.Globalization;

namespace Devart.SytaTor.DataExport.Excel
{
	/// <summary>
	/// Page header string for the printed page.
	/// </summary>
	public class Header : BiffRecord
	{
		#region Fields

		string header;

		#endregion //Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the Header class.
		/// </summary>
		public Header()
		{
			Type = RecordTypes.HEADER;
		}

		/// <summary>
		/// Initializes a new instance of the Header class.
		/// </summary>
		/// <param name="record">Source record.</param>
		public Header(BiffRecord record)
			: base(record)
		{
			Read();
		}

		#endregion //Constructors

		#region Properties

		/// <summary>
		/// Gets or sets a page header string for the printed page.
		/// </summary>
		public string HeaderString
		{
			get { return this.header; }
			set { this.header = value; }
		}

		#endregion //Properties

		#region Methods

		internal override ushort ComputeSize()
		{
			// A null or empty header adds no bytes, so the record body is just the base part; this
			// must match what WriteBody emits.
			int length = string.IsNullOrEmpty(header) ? 0 : GetStringLength(header, LengthSize.Bit16, true);
			return (ushort)(base.ComputeSize() + length);
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);

			// Skipped for null or empty so the written length equals ComputeSize; writing an empty
			// string here would add a length prefix the size does not count.
			if (!string.IsNullOrEmpty(header))
				WriteString(header, header.Length, writer, LengthSize.Bit16, true);
		}

		internal override void Read()
		{
			// The whole Data buffer is read as one 16-bit-length string; no base fields are
			// skipped first. An empty body means no header string was written.
			BinaryReader reader = new BinaryReader(new MemoryStream(Data));
			this.header = reader.BaseStream.Position < reader.BaseStream.Length
				? ReadString(reader, LengthSize.Bit16) : null;
		}

		/// <summary>
		/// Returns a string representation of the record.
		/// </summary>
		/// <returns>String representation of the record.</returns>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();

			b.AppendLine("[Header]");
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "HeaderString:\t{0}", HeaderString));

			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
