using System;
using System.Globalization;
using System.IO;
using System.Text;
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Excel
{

	/// <summary>
	/// BiffRecord basic class.
	/// </summary>
	public class BiffRecord
	{
		/// <summary>
		/// The type and size are kept as raw 16-bit fields so that WriteBody can emit them
		/// unchanged as the four-byte record header.
		/// </summary>
		private ushort _type;
		private ushort _size;
		private byte[] _data;

		/// <summary>
		/// Initializes a new instance of the <see cref="BiffRecord"/> class.
		/// </summary>
		internal BiffRecord()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BiffRecord"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		internal BiffRecord(BiffRecord record)
		{
			// The copy constructor shares the source's Data array rather than copying it. A typed
			// record and the generic record it was built from therefore see the same bytes.
			this._type = record._type;
			// The size is taken from the source's stored field, not recomputed, so the size that
			// was read from the stream is kept until the next Save.
			this._size = record.GetSize();
			this._data = record.Data;
		}

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		public RecordTypes Type 
		{
			// Any 16-bit code converts to RecordTypes, including codes that have no named member;
			// the enum does not limit which types can be held.
			get { return (RecordTypes)this._type; }
			set { this._type = (ushort)value; }
		}

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		internal byte[] Data 
		{
			get { return this._data; }
			set { this._data = value; }
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <returns>The size.</returns>
		internal ushort GetSize() 
		{
			return this._size;
		}

		/// <summary>
		/// Sets the size.
		/// </summary>
		/// <param name="value">The value.</param>
		internal void SetSize(ushort value) 
		{
			this._size = value;
		}

		/// <summary>
		/// After the method is called, deserialization of the data stored in the Data property is performed
		/// </summary>
		internal virtual void Read()
		{
		}

		/// <summary>
		/// Serialzes record into stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		internal virtual void Save(Stream stream)
		{
			// The size must be refreshed before WriteBody runs, because WriteBody writes the
			// stored _size into the header. Stale content would otherwise produce a header that
			// disagrees with the body.
			this._size = ComputeSize();
			// The computed size is only the initial capacity; the stream still grows if WriteBody
			// writes more bytes than ComputeSize reported.
			MemoryStream mstream = new MemoryStream(this._size);
			BinaryWriter writer = new BinaryWriter(mstream, System.Text.Encoding.Unicode);
			// Subclasses call base.WriteBody first, so the type and size always come before the
			// record's own fields.
			this.WriteBody(writer);
			mstream.WriteTo(stream);
			mstream.Dispose();
		}

		/// <summary>
		/// Gets the byte stream length (including Data and record header).
		/// </summary>
		/// <returns>The byte stream length.</returns>
		internal virtual ushort ComputeSize()
		{
			// The base class contributes nothing to the size, so subclass totals count only the
			// bytes their own fields add. For example, BlankRecord reports 0 + 6 = 6 for its row,
			// column and XF index.
			return 0;
		}

		/// <summary>
		/// Writes record fields to binary writer.
		/// </summary>
		/// <param name="writer">The binary writer.</param>
		internal virtual void WriteBody(BinaryWriter writer)
		{
			// The header is the type followed by the size, each written as a little-endian 16-bit
			// value.
			writer.Write(this._type);
			writer.Write(this._size);
		}

		/// <summary>
		/// Reads the stream, and create typed BiffRecord.
		/// </summary>
		/// <param name="inputstream">The inputstream.</param>
		/// <returns>The BiffRecord object.</returns>
		internal static BiffRecord ReadRecord(Stream inputstream)
		{
			// No length check is made here. If the stream ends early, ReadUInt16 throws, or
			// ReadBytes returns fewer bytes than the header claims.
			BinaryReader reader = new BinaryReader(inputstream);
			BiffRecord _BiffRecord = new BiffRecord();
			_BiffRecord.Type = (RecordTypes) reader.ReadUInt16();
			_BiffRecord.SetSize(reader.ReadUInt16());
			// Data holds exactly the body that follows the four-byte header, and the stream is
			// left positioned at the next record.
			_BiffRecord.Data = reader.ReadBytes(_BiffRecord.GetSize());
			return _BiffRecord;
		}


		/// <summary>
		/// Converts object to string.
		/// </summary>
		/// <returns>Converted string.</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine("[Record base]");
			builder.AppendLine( string.Format(CultureInfo.InvariantCulture, "Type:\t{0}(0x{1:X})", (RecordTypes) this._type, this._type ));
			builder.AppendLine( string.Format(CultureInfo.InvariantCulture, "Size:\t{0}(0x{1:X})", this._size, this._size ));
			builder.Append("Data:\t").AppendLine();
			// Each byte is shown as two hex digits followed by a space. Four extra spaces split
			// every group of 8 bytes, and a new line starts every 16 bytes.
			for (int i = 0; i < Data.Length; i++)
			{
				// At a multiple of 16 this check also passes, so the gap is appended before the
				// line break and the previous line ends with trailing spaces.
				if (i > 0 &&  i % 8 == 0)
					builder.Append("    ");
				if (i > 0 &&  i % 16 == 0)
					builder.AppendLine();

				// "{0:X}" drops the leading zero, so single-digit values are padded below to keep
				// the columns aligned, for example 0x0A becomes "0A".
				string sval = string.Format("{0:X}", this.Data[i]);
				if (sval.Length == 1)
					sval = "0" + sval;
				builder.Append(sval).Append(" ");
			}
			builder.AppendLine().AppendLine();
			return builder.ToString();
		}

		/// <summary>
		/// Factory method.
		/// </summary>
		/// <param name="stream">A stream.</param>
		/// <returns><view cref="BiffRecord">BiffRecord</view> object.</returns>
		public static BiffRecord FromStream(Stream stream)
		{
			// The header and body are read once into a generic record, and the matching subclass
			// then parses that body through its copy constructor.
			BiffRecord brecord = ReadRecord(stream);
			switch ((RecordTypes)brecord._type)
			{
				case RecordTypes.BOF: return new BofRecord(brecord);
				case RecordTypes.WRITEACCESS: return new WriteAccessRecord(brecord);
				case RecordTypes.CODEPAGE: return new CodePage(brecord);
				case RecordTypes.DSF: return new Dsf(brecord);
				case RecordTypes.FNGROUPCOUNT: return new FnGroupCount(brecord);
				case RecordTypes.WINDOWPROTECT: return new WindowProtect(brecord);
				case RecordTypes.PROTECT: return new Protect(brecord);
				case RecordTypes.PASSWORD: return new PasswordRecord(brecord);
				case RecordTypes.PROT4REV: return new Prot4Rev(brecord);
				case RecordTypes.PROT4REVPASS: return new Prot4RevPass(brecord);
				case RecordTypes.WINDOW1: return new Window1Record(brecord);
				case RecordTypes.BACKUP: return new BackupRecord(brecord);
				case RecordTypes.HIDEOBJ: return new HideObj(brecord);
				case RecordTypes.DATEMODE: return new DateMode(brecord);
				case RecordTypes.PRECISION: return new PrecisionRecord(brecord);
				case RecordTypes.REFRESHALL: return new RefResHall(brecord);
				case RecordTypes.BOOKBOOL: return new BookBool(brecord);
				case RecordTypes.FONT: return new ExcelFont(brecord);
				case RecordTypes.FORMATNUMBER: return new FormatRecord(brecord);
				case RecordTypes.STYLE: return new StyleRecord(brecord);
				case RecordTypes.PALETTE: return new Palette(brecord);
				case RecordTypes.BOUNDSHEET: return new BoundSheetRecord(brecord);
				case RecordTypes.COUNTRY: return new CountryRecord(brecord);
				case RecordTypes.SST: return new SharedStringTableRecord2(brecord);
				case RecordTypes.CALCMODE: return new CalcMode(brecord);
				case RecordTypes.CALCCOUNT: return new CalcCount(brecord);
				case RecordTypes.REFMODE: return new RefMode(brecord);
				case RecordTypes.ITERATION: return new Iteration(brecord);
				case RecordTypes.DELTA: return new Delta(brecord);
				case RecordTypes.SAVERECALC: return new SaveRecalc(brecord);
				case RecordTypes.PRINTHEADERS: return new PrintHeaders(brecord);
				case RecordTypes.PRINTGRIDLINES: return new PrintGridLinesRecord(brecord);
				case RecordTypes.GRIDSET: return new GridSet(brecord);
				case RecordTypes.GUTS: return new GutsRecord(brecord);
				case RecordTypes.DEFCOLWIDTH: return new DefColWidth(brecord);
				case RecordTypes.XF: return new CellFormat2(brecord);
				case RecordTypes.HEADER: return new Header(brecord);
				case RecordTypes.FOOTER: return new Footer(brecord);
				case RecordTypes.HCENTER: return new HCenter(brecord);
				case RecordTypes.VCENTER: return new VCenter(brecord);
				case RecordTypes.COLINFO: return new ColInfo(brecord);
				case RecordTypes.DIMENSIONS: return new DimensionsRecord(brecord);
				case RecordTypes.LABELSST: return new LabelSstRecord(brecord);
				case RecordTypes.NUMBER: return new NumberRecord(brecord);
				case RecordTypes.WINDOW2:return new Window2Record(brecord);
				case RecordTypes.WSBOOL:return new WsBool(brecord);
				case RecordTypes.SELECTION:return new Selection(brecord);
				case RecordTypes.DEFAULTROWHEIGHT:return new DefaultRowHeightRecord(brecord);
				case RecordTypes.ROW: return new Row(brecord);
				case RecordTypes.SETUP: return new PrintSetupRecord(brecord);
				case RecordTypes.INTERFACEHDR: return new InterfaceHdrRecord(brecord);
				case RecordTypes.INTERFACEEND: return new InterfaceEndRecord(brecord);
				case RecordTypes.MMS: return new MmsRecord(brecord);
				case RecordTypes.EXTSST: return new ExtSstRecord(brecord);
				case RecordTypes.USESELFS: return new UsesElfsRecord(brecord);
				case RecordTypes.DBCELL: return new DbCellRecord(brecord);
				case RecordTypes.INDEX: return new IndexRecord(brecord);
				case RecordTypes.EOF: return new EofRecord(brecord);
				case RecordTypes.FORMULA: return new Formula(brecord);
				case RecordTypes.MULRK: return new MulRkRecord2(brecord);
				// Types without a case here are returned as the plain BiffRecord with their raw
				// Data intact, so unknown records still survive a read.
				default: return brecord;
			}
		}


		/// <summary>
		/// Writes string to Excel.
		/// <param name="lensize">Size of string length to be written</param>
		/// <param name="unicodeStrings">Whether the characters are written as two-byte Unicode</param>
		/// </summary>
		protected static void WriteString(string str, int length, BinaryWriter writer, LengthSize lensize, bool unicodeStrings)
		{
			// Both lensize and unicodeStrings must match what GetStringLength is given for the same string;
			// otherwise ComputeSize and the bytes actually written disagree.
			ExcelBinaryHelpers.WriteString(str, length, writer, lensize, unicodeStrings);
		}
		
		/// <summary>
		/// Reads string from Excel.
		/// </summary>
		protected static string ReadString(BinaryReader reader, LengthSize lensize)
		{
			return ExcelBinaryHelpers.ReadString(reader, lensize);
		}

		/// <summary>
		/// Gets the length of the string.
		/// </summary>
		/// <param name="str">The src string.</param>
		/// <param name="lensize">Size of string length to be written</param>
		/// <param name="unicodeStrings">Whether the characters are written as two-byte Unicode</param>
		/// <returns>The length of string.</returns>
		protected static int GetStringLength(string str, LengthSize lensize, bool unicodeStrings)
		{
			// This is a byte count that includes the length prefix selected by lensize. It is not
			// the number of characters.
			return ExcelBinaryHelpers.GetStringByteCount(str, lensize, unicodeStrings);
		}


		/// <summary>
		/// The maximum size of record content.
		/// </summary>
		public static int MaxContentSize = 8224;
	}
}
