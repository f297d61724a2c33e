using System.Globalization;
using System.IO;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	/// <summary>
	/// Cell type ColInfo.
	/// </summary>
	public class ColInfo : BiffRecord
	{
		/// <summary>
		/// The six fields are 16-bit each in write order, which gives the 12 bytes counted in
		/// ComputeSize.
		/// </summary>
		private ushort _firstColumn;
		private ushort _lastColumn;
		private ushort _width;
		private ushort _xf = 0x0F;
		private ushort _option = 0;
		private ushort _unused = 0x00;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColInfo"/> class.
		/// </summary>
		public ColInfo()
		{
			// Width and both column bounds start at 0, so an unset record covers only the first
			// column with zero width.
			this.Type = RecordTypes.COLINFO;
            // This repeats the field initializer, so both constructors paths start from the same
            // XF index.
            this._xf = 15;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColInfo"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		public ColInfo(BiffRecord record):base( record )
		{
			Read();
		}


		/// <summary>
		/// Gets or sets the first column in the range of columns described by this record.
		/// </summary>
		/// <value>The first column.</value>
		public ushort FirstColumn
		{
			get { return _firstColumn; }
			set { _firstColumn = value; }
		}

		/// <summary>
		/// Gets or sets the last column.
		/// </summary>
		/// <value>The last column.</value>
		public ushort LastColumn
		{
			get { return _lastColumn; }
			set { _lastColumn = value; }
		}

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		public ushort Width
		{
			get { return _width; }
			set { _width = value; }
		}

		/// <summary>
		/// Gets the index to column XF record. 
		/// </summary>
		/// <value>The index to column XF record. </value>
		public ushort XfIndex
		{
			get { return _xf; }
		}

		/// <summary>
		/// Gets the column option flags.
		/// </summary>
		/// <value>The column option flags.</value>
		public ushort OptionFlags
		{
			get { return _option; }
		}

		/// <summary>
		/// Gets the byte stream length (including Data and record header).
		/// </summary>
		/// <returns>The byte stream length.</returns>
		internal override ushort ComputeSize()
		{
			// The body is 12 bytes: first and last column, width, XF index, options and the
			// trailing field, 2 bytes each.
			return (ushort)(base.ComputeSize() + 12);
		}

		/// <summary>
		/// Writes record fields to binary writer.
		/// </summary>
		/// <param name="writer">The binary writer.</param>
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(_firstColumn);
			writer.Write(_lastColumn);
			writer.Write(_width);
			writer.Write(_xf);
			writer.Write(_option);
			writer.Write(_unused);
		}

		/// <summary>
		/// After the method is called, deserialization of the data stored in the Data property is performed
		/// </summary>
		internal override void Read()
		{
			// The reading order must mirror WriteBody for the first five fields.
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			_firstColumn = reader.ReadUInt16();
			_lastColumn = reader.ReadUInt16();
			_width = reader.ReadUInt16();
			_xf = reader.ReadUInt16();
			_option = reader.ReadUInt16();
			_unused = reader.ReadByte();
		}

		public override string ToString()
		{
			StringBuilder sbuilder = new StringBuilder();
			sbuilder.AppendLine("[ColInfo]");
            sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "FirstColumn:\t{0}", this.FirstColumn));
            sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "LastColumn:\t{0}", this.LastColumn));
            sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Width:\t{0}", this.Width));
            sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "XfIndex:\t{0}", this.XfIndex));
            sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "OptionFlags:\t{0}", this.OptionFlags));
			return base.ToString() + sbuilder.ToString();
		}
	}
}
