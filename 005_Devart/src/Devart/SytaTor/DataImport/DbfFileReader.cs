/*
 * Reads a dBASE-style table file as rows for the import pipeline. FillSchemaTable has to run
 * before any read, because it is the only place that parses the header into hdr; it also builds
 * one schema row per field, with unique names and a .NET type from GetSystemType. Each
 * ReadInternal call then decodes one record into Buffer through ReadRecord, skipping records
 * flagged as deleted unless the options ask for them. Memo and binary fields hold a block number
 * into a companion .dbt file, which GetMemo opens on first use. CloseInternal closes both the
 * table reader and the memo reader.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Globalization;

using Devart.Shell;
using Devart.SytaTor.DataImport;
using DataImportWizards;

namespace Devart.SytaTor.DataImport
{
	public class DbfFileReader : FileReader, IProgressReport
	{
		#region Constructors

		public DbfFileReader(DbfImportOptions options)
			: base(options)
		{
			this.options = options;
			// The current culture is cloned to get a writable copy; forcing "." as the decimal
			// separator makes numeric fields parse the same way under any user locale.
			this.ci = (CultureInfo)CultureInfo.CurrentCulture.Clone();
			this.ci.NumberFormat.NumberDecimalSeparator = ".";
		}

		#endregion

		#region Public Properties

		public int Progress
		{
			get
			{
				// Returns 0 before the file is opened and for a table with no records, which also
				// avoids dividing by zero.
				if (this.reader == null || this.hdr.GetRecordCount() == 0)
					return 0;
				// Multiplying before dividing keeps integer precision: 37 of 200 records gives
				// 3700 / 200 = 18 percent.
				return (this.readRecords * 100) / this.hdr.GetRecordCount();
			}
		}
		#endregion

		#region Protected Properties
        protected BinaryReader Reader
        {
            get
            {
                if (this.reader == null)
                {
                    // Opened lazily on first access. FileShare.ReadWrite lets the file be read
                    // while another process has it open for writing.
                    FileStream fs = File.Open(this.options.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    this.reader = new BinaryReader(fs, this.options.Encoding);
                }
                return this.reader;
            }
        }

		#endregion

		#region Protected Methods

		protected override void FillSchemaTable(System.Data.DataTable table)
        {

			if (table == null)
				throw new ArgumentNullException("table");
            // Reading Reader opens the file if it is not yet open, so the header parse below
            // starts at the beginning of the stream.
            if (this.Reader == null)
				throw new ArgumentNullException("reader");
			if (this.Options == null)
				throw new ArgumentNullException("options");

            try
            {
				// Any IOException raised while parsing the header is turned into a user-facing
				// invalid-file message.
				this.hdr = new DbfReader(this.Reader);
            }
			catch (IOException)
            {
				throw new MessageException(DataExportImportSR.DataImportDbfInvalidFile);
            }
			string[] columnNames = new string[this.hdr.GetRecords().Count];

			// Starts at -1 because the delegate pre-increments before each store, so the first
			// field lands at index 0.
			int i = -1;
			this.hdr.GetRecords().ForEach(delegate(DbfField column)
			{
				columnNames[++i] = column.name;
			});

			// columnNames is read by index below after this call, so any renaming for uniqueness
			// happens inside the array itself.
			FileReader.MakeColumnNamesUnique(columnNames);

			for (int j = 0; j < this.hdr.GetRecords().Count; j++)
			{
				DataRow r = table.NewRow();
				DbfField col = this.hdr.GetRecords()[j];
				
				r[SchemaTableColumn.ColumnName] = columnNames[j];
				r[SchemaTableColumn.ColumnOrdinal] = j;
				// Zero defaults; the type checks below overwrite them for numeric, integer,
				// character and timestamp fields.
				r[SchemaTableColumn.NumericPrecision] = 0;
				r[SchemaTableColumn.NumericScale] = 0;
				r[SchemaTableColumn.ColumnSize] = 0;

				if (col.IsNumeric())
				{
					r[SchemaTableColumn.NumericPrecision] = col.length;
					r[SchemaTableColumn.NumericScale] = col.decimalCount;
				}

				if (col.IsNumeric())
				{
					r[SchemaTableColumn.NumericPrecision] = col.length;
					r[SchemaTableColumn.NumericScale] = col.decimalCount;
				}

				if (col.IsInteger())
				{
					// 11 is the character count of the widest 32-bit value, -2147483648.
					r[SchemaTableColumn.NumericPrecision] = 11;
					r[SchemaTableColumn.NumericScale] = 0;
				}
				else if (col.IsCharacter())
				{
					r[SchemaTableColumn.ColumnSize] = col.length;
				}
				else if (col.IsTimestamp())
				{
					r[SchemaTableColumn.ColumnSize] = col.length;
				}

                r[SchemaTableColumn.DataType] = GetSystemType(col);
                r[SchemaTableColumn.AllowDBNull] = true;
                // For a file such as C:\data\orders.dbf this gives "orders".
                r[SchemaTableColumn.BaseTableName] = Path.GetFileNameWithoutExtension(this.options.FileName);
                r[SchemaTableColumn.BaseColumnName] = col.name;
				table.Rows.Add(r);
            }

            table.AcceptChanges();
        }

		protected override bool ReadInternal()
        {
			this.reader = this.Reader;

			// Only the first read finds the stream before the data area. Later reads continue from
			// where the previous record ended.
			if (this.reader.BaseStream.Position < this.hdr.GetHeaderLength())
				this.reader.BaseStream.Position = this.hdr.GetHeaderLength();

			// Stops once the header's record count is reached, even if bytes remain after the last
			// record.
			if (this.readRecords >= this.hdr.GetRecordCount())
				return false;
			
			// ReadRecord returns null at the end of the stream, which ends the read.
			Buffer = ReadRecord(this.reader, this.hdr);

			return Buffer != null;
		}

		protected override void CloseInternal()
		{
			if (this.reader != null)
                this.reader.Close();

            if (this.memoReader != null)
                this.memoReader.Close();

            base.CloseInternal();
		}

        #endregion

        #region Private Methods

        private RecordItem[] ReadRecord(BinaryReader reader, DbfReader hdr)
		{
			// The first byte of each record is its deletion flag, and 0x2A marks a deleted record.
			// A skipped record is jumped over by its length minus the flag byte already consumed,
			// and it is not counted in readRecords.
			while(true)
			{
				if (reader.BaseStream.Position >= reader.BaseStream.Length)
					return null;

				if (reader.ReadByte() != 0x2a || this.options.ReadDeletedRows)
					break; // record is not deleted
				else
					reader.BaseStream.Position += hdr.GetRecordLength() - 1;
			}

			// Guards against a file that ends right after a flag byte.
			if (reader.BaseStream.Position >= reader.BaseStream.Length)
				return null;
			
			RecordItem[] result = new RecordItem[hdr.GetRecords().Count];

			int len = 0;

			// Fields are read in header order, and each branch consumes that field's bytes so the
			// next field starts at the right offset. Logical fields always take 1 byte and date
			// fields 8, whatever their declared length.
			for (int i = 0; i < result.Length; i++)
			{
				DbfField col = hdr.GetRecords()[i];
				result[i] = new RecordItem();
				if (col.IsNumeric() || col.IsFloatingPoint())
				{
					len = col.length;
					byte[] bl = reader.ReadBytes(len);
					// Leading padding is trimmed. A blank field or a failed parse leaves the item
					// without a value.
					string v = this.options.Encoding.GetString(bl).TrimStart();
					if (!String.IsNullOrEmpty(v))
					{
						if (col.IsFloatingPoint())
						{
							double d;
							// Only a sign and a decimal point are allowed, so a value with an
							// exponent fails to parse and stays empty.
							if (double.TryParse(v, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint, ci, out d))
								result[i].Double = d;
						}
						else
						{
							long n;
							// With NumberStyles.Any, "12.00" parses as 12, but "12.50" fails and
							// leaves the item empty.
							if (long.TryParse(v, System.Globalization.NumberStyles.Any, ci, out n))
								result[i].Int64 = n;
						}
					}
				}

				if (col.IsInteger())
				{
					len = col.length;
					byte[] bl = reader.ReadBytes(len);
					// The first four bytes are taken as a binary integer in the machine's byte
					// order.
					result[i].Int32 = BitConverter.ToInt32(bl, 0);
				}
				else if (col.IsCharacter())
				{
					len = col.length;
					byte[] bl = reader.ReadBytes(len);
					// Trailing space padding is removed from character values.
					result[i].String = this.options.Encoding.GetString(bl).TrimEnd();
				}
				else if (col.IsTimestamp())
				{
					len = col.length;
					byte[] bl = reader.ReadBytes(len);
					// The first four bytes are taken as a day number and the next four as
					// milliseconds added to that day. A zero day number leaves the value empty.
					int iTime = BitConverter.ToInt32(bl, 0);
					int niDateofMSec = BitConverter.ToInt32(bl, 4);

					if (iTime != 0)
					{
						DateTime d = JulianToDateTime(iTime);
						d = d.AddMilliseconds(niDateofMSec);

						result[i].DateTime = d;
					}
				}
				else if (col.IsLogical())
				{
					byte[] bl = reader.ReadBytes(1);
					// Y or T gives true and N or F gives false; any other byte, such as a space,
					// leaves the value empty.
					char c = this.options.Encoding.GetString(bl).ToUpper(CultureInfo.CurrentCulture)[0];
					if (c == 'Y' || c == 'T')
						result[i].Boolean = true;
					else if (c == 'N' || c == 'F')
						result[i].Boolean = false;
				}
				else if (col.IsDate())
				{
					byte[] bl = reader.ReadBytes(8);
					// Date text is laid out as YYYYMMDD and split by fixed offsets below.
					string st = this.options.Encoding.GetString(bl).Trim();
					if (!String.IsNullOrEmpty(st))
					{
						int year, month, day;
						// The non-short-circuit & runs all three parses, and the branch is taken
						// only if every one succeeds. An all-zero date stays empty.
						if (int.TryParse(st.Substring(0, 4), System.Globalization.NumberStyles.Any, ci, out year) &
														int.TryParse(st.Substring(4, 2), System.Globalization.NumberStyles.Any, ci, out month) &
														int.TryParse(st.Substring(6, 2), System.Globalization.NumberStyles.Any, ci, out day))
						{
							if (year != 0 || month != 0 || day != 0)
								result[i].DateTime = new DateTime(year, month, day);
						}
					}
				}
				else if (col.IsBinary() || col.IsMemo())
				{
					// The field holds a memo block number as text. Binary fields keep raw bytes,
					// while memo fields are decoded with the file encoding.
					byte[] bl = reader.ReadBytes(col.length);
					string v = this.options.Encoding.GetString(bl).Trim();

					if (!String.IsNullOrEmpty(v))
					{
						int memoOffset;
						// Nothing is read from the memo file when the header reports none or the
						// pointer text is not a number.
						if (hdr.HasMemoFile() && int.TryParse(v, System.Globalization.NumberStyles.Any, ci, out memoOffset))
						{
							if (col.IsBinary())
							{
								// BLOB is binary data and should not be decoded.
								byte[] blob = GetMemo(memoOffset, false, hdr.IsDbaseIIIMemoVersion());
								if (blob != null)
									result[i].Binary = blob;
							}
							else
							{
								string blob = this.GetMemoString(memoOffset, hdr.IsDbaseIIIMemoVersion());
								if (blob != null)
									result[i].String = blob;
							}
						}
					}
				}
			}
			
			this.readRecords++;

			return result;
		}

		private static DateTime JulianToDateTime(int i)
		{
			// Converts a day number to a calendar date using integer arithmetic only. For example,
			// 2440588 gives k = 68, l = 69 and m = 11, which yields year 1970, month 1, day 1.
			long j = i + 68569;
			long k = 4 * j / 146097;
			j = j - (146097 * k + 3) / 4;
			long l = 4000 * (j + 1) / 1461001;
			j = j - 1461 * l / 4 + 31;
			long m = 80 * j / 2447;
			int d = (int)(j - 2447 * m / 80);
			j = m / 11;
			int mo = (int)(m + 2 - 12 * j);
			int y = (int)(100 * (k - 49) + l + j);
			return new DateTime(y, mo, d);
		}

		/// <summary>
		/// Passes text = true to GetMemo, so the non-blank layout skips only its 8 header bytes
		/// before the data is decoded with the file encoding.
		/// </summary>
		private string GetMemoString(int offset, bool blank)
		{
			// offset = offset of this data

			byte[] bl = this.GetMemo(offset, true, blank);
			if (bl == null)
				return null;
			return this.options.Encoding.GetString(bl);
		}

		private byte[] GetMemo(int offset, bool text, bool blank)
		{
			// offset = offset of this data

			int fpos;
			int bytes;
			byte[] bl;

			if (this.memoReader == null)
			{
				// The flag is set before the open attempt. If the .dbt file is missing, every
				// later call returns null at once; once the file opens, memoReader is non-null and
				// the flag is no longer consulted.
				if (this.hasMemoError)
					return null;
				this.hasMemoError = true;

				// Builds the companion path from the same folder and base name: C:\data\orders.dbf
				// gives C:\data\orders.dbt.
				string memoFilePath = string.Format(CultureInfo.CurrentCulture, "{0}\\{1}.dbt", Path.GetDirectoryName(this.options.FileName), Path.GetFileNameWithoutExtension(this.options.FileName));
				if (File.Exists(memoFilePath))
				{
					FileStream fs = File.Open(memoFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					this.memoReader = new BinaryReader(fs, this.options.Encoding);
					if (!blank)
					{
						// In the non-blank layout the block size is a 16-bit value at byte 20 of
						// the memo file; a zero size is rejected as an invalid memo. The blank
						// layout uses a fixed 512.
						this.memoReader.BaseStream.Position = 20;
						// offset 20: memo file record size LSB
						this.memoBlockSize = this.memoReader.ReadInt16();
						if (this.memoBlockSize == 0)
							throw new MessageException(DataExportImportSR.DataImportDbfInvalidMemo);
					}
					else
					{
						this.memoBlockSize = 512;
					}
				}
				else
				{
					return null;
				}
			}

			// The block number times the block size gives the byte offset, so block 3 with
			// 512-byte blocks starts at byte 1536.
			fpos = offset * this.memoBlockSize;

			bytes = this.memoBlockSize;

			if (!blank)
			{
				// In the non-blank layout, 4 bytes into the block is a 32-bit size that includes 8
				// header bytes. A stored size of 108 yields 100 text bytes, or 92 binary bytes
				// after a further 8 are skipped. A negative result returns null.
				fpos += 4;

				this.memoReader.BaseStream.Position = fpos;
				bytes = this.memoReader.ReadInt32() - 8; // length of date = raw SIZE - 8 bytes

				if (!text)
				{
					this.memoReader.BaseStream.Position += 8;
					bytes -= 8;
				}

				if (bytes < 0) return null;
			}
			else
			{
				this.memoReader.BaseStream.Position = fpos;
			}

			// In dBase III layout blocks are read until the 0x1A terminator or the end of the
			// file.
			bl = this.memoReader.ReadBytes(bytes);
			// Each pass appends one more block until a terminator appears or the read returns
			// nothing.
			while (blank && Array.IndexOf<byte>(bl, 0x1A) < 0)
			{
				byte[] next = this.memoReader.ReadBytes(this.memoBlockSize);
				if (next.Length == 0)
					break;
				int old = bl.Length;
				Array.Resize<byte>(ref bl, old + next.Length);
				Array.Copy(next, 0, bl, old, next.Length);
			}

			if (blank)
			{
				// The data ends at the first 0x1A byte.
				int idx = Array.IndexOf<byte>(bl, 0x1A);
				// Truncates at the terminator. A terminator in the first byte means an empty memo
				// and returns null; with no terminator, everything read is returned.
				if (idx > 0)
				{
					Array.Resize<byte>(ref bl, idx);
				}
				else if (idx == 0)
				{
					return null;
				}
			}

			return bl;
		}

		/// <summary>
		/// The first matching test decides the type. An unrecognised field type throws, which
		/// aborts FillSchemaTable.
		/// </summary>
		private static Type GetSystemType(DbfField col)
		{
			if (col.IsCharacter())
				return typeof(string);
			if (col.IsMemo())
				return typeof(string[]);
			if (col.IsFloatingPoint())
				return typeof(double);
			if (col.IsInteger())
				return typeof(int);
			if (col.IsNumeric())
				return typeof(long);
			if (col.IsDate())
				return typeof(DateTime);
			if (col.IsLogical())
				return typeof(bool);
			if (col.IsBinary())
				return typeof(byte[]);
			if (col.IsTimestamp())
				return typeof(DateTime);
			throw new MessageException(DataExportImportSR.DataImportDbfInvalidType);
		}

        #endregion

        #region Private Fields

		private DbfImportOptions options;
		private BinaryReader reader;
		private BinaryReader memoReader;
		/// <summary>
		/// Assigned only in FillSchemaTable; ReadInternal and Progress depend on it afterwards.
		/// </summary>
		private DbfReader hdr;
		/// <summary>
		/// Counts the records returned by ReadRecord. It drives both Progress and the end-of-data
		/// check in ReadInternal.
		/// </summary>
		private int readRecords;
		private CultureInfo ci;
		private bool hasMemoError;
		private int memoBlockSize;
        #endregion
    }
}
