/*
 * Builds two kinds of export output: an Open XML spreadsheet written row by row, and a dBASE table
 * with an optional companion memo file. WorkbookWriter owns the package and creates a
 * SharedStringWriter, a StylesWriter and one SheetWriter at a time; rows go through a temporary
 * worksheet part that Finish copies into the final part once its size is known. DbfExport loads a
 * DbfFieldCollection from the column metadata and streams each record to a hidden temporary file,
 * sending memo and binary values to MemoWriter. At the end it writes the header and field
 * descriptors, appends the buffered records, and deletes the temporary file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Devart.SytaTor.DataExport;
using DataImportWizards;
using System.IO;

namespace DataImportWizards
{
	/// <summary>
	/// Streams rows for one worksheet. Call WriteRow any number of times, then Finish once, because
	/// Finish closes the row writer and reuses the same field for the final part.
	/// </summary>
	internal class SheetWriter
	{
		private int rowCount;
		private int maxColumnCount;
		private string sheetName;
		private uint sheetId;
		private DocumentFormat.OpenXml.Packaging.SpreadsheetDocument document;
		private DocumentFormat.OpenXml.OpenXmlWriter writer;
		private DocumentFormat.OpenXml.Packaging.WorksheetPart tempPart;
		private ColumnWidthManager columns;
		private DocumentFormat.OpenXml.Spreadsheet.PageSetup pageSetup;
		private DocumentFormat.OpenXml.Spreadsheet.PageMargins pageMargins;
		private DocumentFormat.OpenXml.Spreadsheet.HeaderFooter headerFooter;
		/// <summary>
		/// Opens a temporary worksheet part and leaves the Worksheet and SheetData elements open so
		/// WriteRow can append Row elements directly; page settings are only built here and are not
		/// written until Finish, so callers can still change them.
		/// </summary>
		public SheetWriter(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadsheet, uint id, string name)
		{
			sheetId = id;
			sheetName = name;
			document = spreadsheet;
			tempPart = spreadsheet.WorkbookPart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorksheetPart>();
			writer = DocumentFormat.OpenXml.OpenXmlWriter.Create(tempPart);
			writer.WriteStartElement(new DocumentFormat.OpenXml.Spreadsheet.Worksheet());
			writer.WriteStartElement(new DocumentFormat.OpenXml.Spreadsheet.SheetData());
			Columns = new ColumnWidthManager();
			SetPageMargins(new DocumentFormat.OpenXml.Spreadsheet.PageMargins());
			SetPageSetup(new DocumentFormat.OpenXml.Spreadsheet.PageSetup());
			// The defaults ask for the sheet to fit on one page wide and one page tall at 300 dpi,
			// numbered from page 1.
			GetPageSetup().Scale = 100;
			GetPageSetup().FirstPageNumber = 1;
			GetPageSetup().FitToWidth = 1;
			GetPageSetup().FitToHeight = 1;
			GetPageSetup().PageOrder = DocumentFormat.OpenXml.Spreadsheet.PageOrderValues.DownThenOver;
			GetPageSetup().UsePrinterDefaults = false;
			GetPageSetup().BlackAndWhite = false;
			GetPageSetup().Draft = false;
			GetPageSetup().CellComments = DocumentFormat.OpenXml.Spreadsheet.CellCommentsValues.None;
			GetPageSetup().UseFirstPageNumber = true;
			GetPageSetup().HorizontalDpi = 300;
			GetPageSetup().VerticalDpi = 300;
			GetPageSetup().Copies = 1;
			SetHeaderFooter(new DocumentFormat.OpenXml.Spreadsheet.HeaderFooter());
			GetHeaderFooter().DifferentFirst = false;
			GetHeaderFooter().DifferentOddEven = false;
		}

		public ColumnWidthManager Columns
		{
			get
			{
				return columns;
			}
			private set
			{
				columns = value;
			}
		}
		public DocumentFormat.OpenXml.Spreadsheet.PageSetup GetPageSetup()
		{
			return pageSetup;
		}
		private void SetPageSetup(DocumentFormat.OpenXml.Spreadsheet.PageSetup value)
		{
			pageSetup = value;
		}
		public DocumentFormat.OpenXml.Spreadsheet.PageMargins GetPageMargins()
		{
			return pageMargins;
		}
		private void SetPageMargins(DocumentFormat.OpenXml.Spreadsheet.PageMargins value)
		{
			pageMargins = value;
		}
		public DocumentFormat.OpenXml.Spreadsheet.HeaderFooter GetHeaderFooter()
		{
			return headerFooter;
		}
		private void SetHeaderFooter(DocumentFormat.OpenXml.Spreadsheet.HeaderFooter value)
		{
			headerFooter = value;
		}
		public string GetSheetName()
		{
			return sheetName;
		}
		public int GetRowCount()
		{
			return rowCount;
		}
		/// <summary>
		/// Excel's sheet limit is 1,048,576 rows, so the check rejects the row that would come
		/// after that many rows have been written.
		/// </summary>
		public void WriteRow(DocumentFormat.OpenXml.Spreadsheet.Row row)
		{
			if (GetRowCount() >= 1048576)
			{
				throw new Devart.SytaTor.DataExport.Excel.SheetSizeException(Devart.SytaTor.DataExportImportSR.ExcelSheetSizeException);
			}
			writer.WriteElement(row);
			// Counts the row's child elements (its cells), not its highest column index; the
			// largest count seen sets the width of the sheet dimension.
			int cellCount = row.Count<DocumentFormat.OpenXml.OpenXmlElement>();
			if (maxColumnCount < cellCount)
			{
				maxColumnCount = cellCount;
			}
			rowCount++;
		}
		/// <summary>
		/// Two passes are needed: the dimension and column widths must come before SheetData in the
		/// worksheet schema, but they are known only after every row has been written to the
		/// temporary part.
		/// </summary>
		public void Finish()
		{
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.Close();
			// Registers the final part in the workbook's Sheets list, creating the list on the
			// first sheet, under the id and name given at construction.
			DocumentFormat.OpenXml.Packaging.WorksheetPart sheetPart = document.WorkbookPart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorksheetPart>();
			DocumentFormat.OpenXml.Spreadsheet.Sheets sheets = document.WorkbookPart.Workbook.GetFirstChild<DocumentFormat.OpenXml.Spreadsheet.Sheets>();
			if (sheets == null)
			{
				sheets = document.WorkbookPart.Workbook.AppendChild<DocumentFormat.OpenXml.Spreadsheet.Sheets>(new DocumentFormat.OpenXml.Spreadsheet.Sheets());
			}
			DocumentFormat.OpenXml.Spreadsheet.Sheet sheet = new DocumentFormat.OpenXml.Spreadsheet.Sheet
			{
				Id = document.WorkbookPart.GetIdOfPart(sheetPart),
				SheetId = sheetId,
				Name = sheetName
			};

			sheets.Append(new DocumentFormat.OpenXml.OpenXmlElement[]
			{
				sheet
			});
			using (DocumentFormat.OpenXml.OpenXmlReader reader = DocumentFormat.OpenXml.OpenXmlReader.Create(tempPart))
			{
				using (DocumentFormat.OpenXml.OpenXmlWriter sheetWriter = writer = DocumentFormat.OpenXml.OpenXmlWriter.Create(sheetPart))
				{
					writer.WriteStartElement(new DocumentFormat.OpenXml.Spreadsheet.Worksheet());
					// Passes the zero-based last column and last row, derived from the widest row
					// and the number of rows written.
					DocumentFormat.OpenXml.Spreadsheet.SheetDimension dimension = new DocumentFormat.OpenXml.Spreadsheet.SheetDimension
					{
						Reference = string.Format("A1:{0}", Devart.SytaTor.Excel.ExcelHelper.PointToExcelCoordinate(new System.Drawing.Point(maxColumnCount - 1, rowCount - 1), true))
					};
					writer.WriteElement(dimension);
					writer.WriteElement(Columns.Columns);
					writer.WriteStartElement(new DocumentFormat.OpenXml.Spreadsheet.SheetData());
					// Copies only Row elements from the temporary part; its own Worksheet and
					// SheetData wrappers are skipped because new ones are written around the rows
					// here.
					while (reader.Read())
					{
						if (reader.ElementType == typeof(DocumentFormat.OpenXml.Spreadsheet.Row))
						{
							writer.WriteElement(reader.LoadCurrentElement());
						}
					}
					// Closes SheetData, then writes margins, page setup and header/footer after
					// it, in the order the schema expects, before closing Worksheet.
					writer.WriteEndElement();
					writer.WriteElement(GetPageMargins());
					writer.WriteElement(GetPageSetup());
					writer.WriteElement(GetHeaderFooter());
					writer.WriteEndElement();
				}
			}
			// The temporary part is removed once its rows have been copied, so only the final part
			// stays in the package.
			document.WorkbookPart.DeletePart(tempPart);
		}
	}
	/// <summary>
	/// Keeps one shared string table for the workbook and hands out indices into it, so repeated
	/// text is stored once.
	/// </summary>
	internal class SharedStringWriter
	{
		private DocumentFormat.OpenXml.Packaging.SharedStringTablePart sharedStringPart;
		/// <summary>
		/// Maps the SHA-1 hex digest of a string to its position in the table; the positions match
		/// the append order of SharedStringItem elements.
		/// </summary>
		private Dictionary<string, int> indexByHash = new Dictionary<string, int>();
		private uint totalCount;
		private SHA1 hashAlgorithm = SHA1.Create();
		public SharedStringWriter(DocumentFormat.OpenXml.Packaging.WorkbookPart workbookPart)
		{
			sharedStringPart = workbookPart.AddNewPart<DocumentFormat.OpenXml.Packaging.SharedStringTablePart>();
			sharedStringPart.SharedStringTable = new DocumentFormat.OpenXml.Spreadsheet.SharedStringTable();
		}
		/// <summary>
		/// Count is every lookup made through GetIndex and UniqueCount is the number of distinct
		/// strings; for "a", "b", "a" this gives Count 3 and UniqueCount 2.
		/// </summary>
		public void Save2()
		{
			sharedStringPart.SharedStringTable.Count = new DocumentFormat.OpenXml.UInt32Value(totalCount);
			sharedStringPart.SharedStringTable.UniqueCount = new DocumentFormat.OpenXml.UInt32Value((uint)indexByHash.Count);
			sharedStringPart.SharedStringTable.Save();
		}
		/// <summary>
		/// Returns 0, 1, 2 … in order of first appearance; for "a", "b", "a" it returns 0, 1, 0. A
		/// null value fails in Encoding.GetBytes.
		/// </summary>
		public int GetIndex(string value)
		{
			// The hash is taken from the raw text, before XML conversion, so equal inputs always
			// share one entry.
			string key = ComputeHash(hashAlgorithm, value);
			totalCount += 1u;
			int index;
			if (!indexByHash.TryGetValue(key, out index))
			{
				index = indexByHash.Count;
				indexByHash.Add(key, index);
				// Only the first occurrence is converted and stored; later duplicates return the
				// existing index without touching the table.
				value = Devart.SytaTor.DataExport.Xml.XmlConverter.ToXml(value);
				sharedStringPart.SharedStringTable.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.SharedStringItem(new DocumentFormat.OpenXml.OpenXmlElement[]
				{
					new DocumentFormat.OpenXml.Spreadsheet.Text(value)
				}));
			}
			return index;
		}
		/// <summary>
		/// Turns the 20-byte SHA-1 digest into a 40-character lowercase hex string for use as the
		/// dictionary key.
		/// </summary>
		private static string ComputeHash(SHA1 algorithm, string value)
		{
			byte[] hash = algorithm.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value));
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				stringBuilder.Append(hash[i].ToString("x2"));
			}
			return stringBuilder.ToString();
		}
	}
	/// <summary>
	/// Creates the workbook styles part and hands the same Stylesheet to each registry, so every
	/// registry adds its entries to one document.
	/// </summary>
	internal class StylesWriter
	{
		private DocumentFormat.OpenXml.Spreadsheet.Stylesheet stylesheet;
		private DocumentFormat.OpenXml.Packaging.WorkbookStylesPart stylesPart;
		private FontRegistry fonts;
		private FillRegistry fills;
		private CellFormatRegistry cellFormatRegistry;
		private BorderRegistry borders;
		private NumberFormatRegistry numberFormatRegistry;
		public StylesWriter(DocumentFormat.OpenXml.Packaging.WorkbookPart workbookPart)
		{
			stylesPart = workbookPart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorkbookStylesPart>();
			stylesheet = (stylesPart.Stylesheet = new DocumentFormat.OpenXml.Spreadsheet.Stylesheet());
			// Seeds one cell style format that points at id 0 of the number format, font, fill and
			// border collections.
			stylesheet.CellStyleFormats = new DocumentFormat.OpenXml.Spreadsheet.CellStyleFormats();
			DocumentFormat.OpenXml.Spreadsheet.CellFormat cellFormat = new DocumentFormat.OpenXml.Spreadsheet.CellFormat();
			cellFormat.NumberFormatId = 0u;
			cellFormat.FontId = 0u;
			cellFormat.FillId = 0u;
			cellFormat.BorderId = 0u;
			stylesheet.CellStyleFormats.Append(new DocumentFormat.OpenXml.OpenXmlElement[]
			{
				cellFormat
			});
			stylesheet.CellStyleFormats.Count = 1u;
			SetFonts(new FontRegistry(stylesheet));
			SetFills(new FillRegistry(stylesheet));
			Borders = new BorderRegistry(stylesheet);
			SetNumberFormats(new CellFormatRegistry(stylesheet));
			SetCellFormats(new NumberFormatRegistry(stylesheet));
		}
		public FontRegistry GetFonts()
		{
			return fonts;
		}
		private void SetFonts(FontRegistry value)
		{
			fonts = value;
		}
		public FillRegistry GetFills()
		{
			return fills;
		}
		private void SetFills(FillRegistry value)
		{
			fills = value;
		}
		public CellFormatRegistry GetNumberFormats()
		{
			return cellFormatRegistry;
		}
		private void SetNumberFormats(CellFormatRegistry value)
		{
			cellFormatRegistry = value;
		}
		public BorderRegistry Borders
		{
			get
			{
				return borders;
			}
			private set
			{
				borders = value;
			}
		}
		public NumberFormatRegistry GetCellFormats()
		{
			return numberFormatRegistry;
		}
		private void SetCellFormats(NumberFormatRegistry value)
		{
			numberFormatRegistry = value;
		}
	}
	/// <summary>
	/// Owns the spreadsheet package, the shared strings, the styles and the latest sheet writer.
	/// </summary>
	internal class WorkbookWriter
	{
		private DocumentFormat.OpenXml.Packaging.SpreadsheetDocument document;
		private DocumentFormat.OpenXml.Spreadsheet.Workbook workbook;
		private SharedStringWriter sharedStrings;
		private SheetWriter sheetWriter;
		private StylesWriter stylesWriter;
		/// <summary>
		/// Sheet ids start at 1 and go up by one per CreateSheet, so SheetCount equals the number
		/// of sheets created.
		/// </summary>
		private uint nextSheetId = 1;
		public WorkbookWriter(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadsheet)
		{
			document = spreadsheet;
			DocumentFormat.OpenXml.Packaging.WorkbookPart workbookPart = spreadsheet.AddWorkbookPart();
			workbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
			workbook = workbookPart.Workbook;
			sharedStrings = new SharedStringWriter(workbookPart);
			SetStylesWriter(new StylesWriter(workbookPart));
		}
		public SheetWriter GetSheetWriter()
		{
			return sheetWriter;
		}
		private void SetSheetWriter(SheetWriter value)
		{
			sheetWriter = value;
		}
		public uint SheetCount()
		{
			return nextSheetId - 1u;
		}
		public StylesWriter GetStylesWriter()
		{
			return stylesWriter;
		}
		private void SetStylesWriter(StylesWriter value)
		{
			stylesWriter = value;
		}
		public int GetStringIndex(string value)
		{
			return sharedStrings.GetIndex(value);
		}
		/// <summary>
		/// Only the newest sheet writer is kept; Save3 finishes just that one, so the caller must
		/// finish any earlier sheet before creating the next.
		/// </summary>
		public SheetWriter CreateSheet(string name)
		{
			SheetWriter worksheetWriter = new SheetWriter(document, nextSheetId, name);
			nextSheetId += 1u;
			SetSheetWriter(worksheetWriter);
			return worksheetWriter;
		}
		/// <summary>
		/// Finish runs before workbook.Save because it appends the Sheet entry to the workbook, and
		/// that entry must be present when the workbook is saved.
		/// </summary>
		internal void Save3()
		{
			if (GetSheetWriter() != null)
			{
				GetSheetWriter().Finish();
			}
			sharedStrings.Save2();
			workbook.Save();
		}
	}
	/// <summary>
	/// Describes one DBF column: its encoded name, type code, byte width and decimal count, plus
	/// the CLR type it came from.
	/// </summary>
	internal class DbfField2
	{
		private byte[] columnName = new byte[11];
		private byte[] nameBuffer = new byte[32];
		private Type dataType;
		private byte typeCode;
		private byte length;
		private byte decimalCount;
		public byte Decimal
		{
			get
			{
				return decimalCount;
			}
			set
			{
				decimalCount = value;
			}
		}
		public byte[] ColumnName
		{
			get
			{
				return columnName;
			}
			set
			{
				columnName = value;
			}
		}
		public void SetTypeCode(byte value)
		{
			typeCode = value;
		}
		public byte GetLength()
		{
			return length;
		}
		public void SetLength(byte value)
		{
			length = value;
		}
		public Type GetDataType()
		{
			return dataType;
		}
		public void SetDataType(Type value)
		{
			dataType = value;
		}
		public bool IsLogical()
		{
			return typeCode == (byte)DbfConstants.LogicalTypeCode;
		}
		public bool IsDate()
		{
			return typeCode == (byte)DbfConstants.DateTypeCode;
		}
		public bool IsCharacter()
		{
			return typeCode == (byte)DbfConstants.CharacterTypeCode;
		}
		public bool IsMemo()
		{
			return typeCode == (byte)DbfConstants.MemoTypeCode;
		}
		public bool IsBinary()
		{
			return typeCode == (byte)DbfConstants.BinaryTypeCode;
		}
		public bool IsNumeric()
		{
			return typeCode == (byte)DbfConstants.NumericTypeCode || typeCode == (byte)DbfConstants.FloatTypeCode;
		}
		/// <summary>
		/// Builds the 32-byte field descriptor: name bytes from offset 0, type code at 11, length
		/// at 16, decimal count at 17, and all other bytes zero.
		/// </summary>
		public byte[] ToBytes()
		{
			byte[] array = new byte[32];
			columnName.CopyTo(array, 0);
			array[11] = typeCode;
			array[16] = length;
			array[17] = decimalCount;
			return array;
		}
		/// <summary>
		/// Replaces spaces with underscores, upper-cases, and keeps at most 10 characters; for
		/// example, "order date" becomes "ORDER_DATE". ColumnName then becomes the encoded bytes.
		/// </summary>
		private void SetColumnName(string name)
		{
			name = name.Replace(" ", "_");
			name = name.ToUpper();
			if (name.Length > DbfConstants.MaxColumnNameLength)
			{
				char[] array = new char[DbfConstants.MaxColumnNameLength];
				name.CopyTo(0, array, 0, DbfConstants.MaxColumnNameLength);
				name = new string(array);
			}
			Encoding @default = Encoding.Default;
			ColumnName = @default.GetBytes(name);
			ColumnName.CopyTo(nameBuffer, 0);
		}
		/// <summary>
		/// Resets numeric fields to width 20. Decimals are kept only for floating-point types, and
		/// the width grows if fewer than 2 characters would be left beside the decimals; scale 4
		/// keeps width 20, while scale 19 gives width 21.
		/// </summary>
		public void ApplyDecimalPrecision(byte scale)
		{
			SetLength(DbfConstants.DefaultFieldLength);
			Decimal = 0;
			if (Devart.SytaTor.DataExport.ColumnInfoCollection.IsFloat(GetDataType()))
			{
				Decimal = scale;
				if (GetLength() - Decimal < DbfConstants.DecimalOffset)
				{
					SetLength((byte)(Decimal + DbfConstants.DecimalOffset));
				}
			}
		}
		/// <summary>
		/// Chooses the DBF type and width from the column metadata, using ColumnTypeMap for the
		/// type code and default widths.
		/// </summary>
		public static DbfField2 Create(Devart.SytaTor.DataExport.ColumnInfo column)
		{
			DbfFieldType descriptor = ColumnTypeMap.GetDescriptor(column.DataType);
			DbfField2 field = new DbfField2();
			field.SetColumnName(column.ColumnName);
			field.SetTypeCode((byte)descriptor.GetTypeCode());
			field.SetDataType(column.DataType);
			// Text columns with no size, or with a size of 254 or more, stay memo fields of width
			// 10, which holds the block number RowExport writes; smaller ones become character
			// fields of the column's own width.
			if (field.IsMemo())
			{
				if (column.ColumnSize <= 0 || column.ColumnSize >= DbfConstants.MaxCharFieldLength)
				{
					field.SetLength(DbfConstants.MemoFieldSize);
				}
				else
				{
					descriptor = ColumnTypeMap.GetDescriptor(typeof(char));
					field.SetTypeCode((byte)descriptor.GetTypeCode());
					field.SetLength((byte)column.ColumnSize);
				}
			}
			else if (field.IsDate() || field.IsBinary() || column.DataType == typeof(System.TimeSpan) || column.DataType == typeof(Guid))
			{
				// Dates, binary data, TimeSpan and Guid always use the fixed width from their type
				// descriptor and ignore the column size.
				field.SetLength(ColumnTypeMap.GetDescriptor(column.DataType).GetFieldLength());
			}
			else
			{
				// A column size of 0 falls back to the descriptor's default width; the precision
				// is stored as the decimal count, and numeric fields are resized again later by
				// Load.
				field.SetLength((byte)column.ColumnSize);
				if (column.ColumnSize == 0)
				{
					field.SetLength(descriptor.GetFieldLength());
				}
				field.Decimal = (byte)column.NumericPrecision;
			}
			return field;
		}
	}
	/// <summary>
	/// Holds the fields in metadata order; RowExport relies on field i matching value i of each
	/// record.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	internal class DbfFieldCollection
	{
		private bool hasMemo;
		private List<DbfField2> fields = new List<DbfField2>();
		public bool HasMemo()
		{
			return hasMemo;
		}
		public int GetFieldCount()
		{
			return fields.Count;
		}
		public DbfField2 GetField(int index)
		{
			return fields[index];
		}
		public void AddField(DbfField2 field)
		{
			fields.Add(field);
		}
		/// <summary>
		/// Numeric fields (N or F) get ApplyDecimalPrecision with the export's scale. Once any memo
		/// or binary field is seen, hasMemo stays true, and that flag decides whether a memo file
		/// is created.
		/// </summary>
		public void Load(Devart.SytaTor.DataExport.MetaData metaData, byte scale)
		{
			foreach (Devart.SytaTor.DataExport.ColumnInfo current in metaData)
			{
				DbfField2 field = DbfField2.Create(current);
				if (field.IsNumeric())
				{
					field.ApplyDecimalPrecision(scale);
				}
				if (!hasMemo)
				{
					hasMemo = (field.IsMemo() || field.IsBinary());
				}
				AddField(field);
			}
		}
	}
	internal class DbfConstants
	{
		public static readonly byte EndOfFileMarker = 26;
		public static readonly byte HeaderTerminator = 13;
		public static readonly byte VersionByte = 139;
		public static readonly byte MemoFieldSize = 10;
		public static readonly byte DecimalOffset = 2;
		public static readonly byte DefaultFieldLength = 20;
		public static readonly int MaxCharFieldLength = 254;
		public static readonly int MaxColumnNameLength = 10;
		public static readonly int MemoBlockSize = 512;
		public static readonly byte SubstituteMarker = 26;
		public static readonly byte[] MemoFileHeader = new byte[]
		{
			255,
			255,
			8,
			0
		};
		public static readonly string MemoFileExtension = ".dbt";
		public static char NumericTypeCode = 'N';
		public static char CharacterTypeCode = 'C';
		public static char FloatTypeCode = 'F';
		public static char LogicalTypeCode = 'L';
		public static char MemoTypeCode = 'M';
		public static char DateTypeCode = 'D';
		public static char BinaryTypeCode = 'B';
	}
	internal class DbfFieldType
	{
		private string typeName;
		private char typeCode;
		private byte fieldLength;
		public DbfFieldType(string name, char code, byte length)
		{
			typeName = name;
			typeCode = code;
			fieldLength = length;
		}
		public string GetTypeName()
		{
			return typeName;
		}
		public char GetTypeCode()
		{
			return typeCode;
		}
		public byte GetFieldLength()
		{
			return fieldLength;
		}
	}
}

namespace Devart.SytaTor.DataExport.Dbf
{
	/// <summary>
	/// Exports rows to a .dbf file. Records are buffered in a temporary file because the header
	/// needs the final record count before the data.
	/// </summary>
	public class DbfExport : ExportBase<DbfOptions>
	{
		private Encoding encoding;
		private MemoWriter memoWriter;
		private DbfFieldCollection fields;
		private BinaryWriter dataWriter;
		private int recordCount;
		private string memoFilePath;
		private string tempFilePath;
		/// <summary>
		/// The memo writer exists only when some field is memo or binary, which is exactly when
		/// RowExport calls it.
		/// </summary>
		protected override void BeginExport()
		{
			BuildFilePaths((string)Destination);
			recordCount = 0;
			fields = new DbfFieldCollection();
			fields.Load(MetaData, Options.Scale);
			encoding = Options.Encoding;
			if (fields.HasMemo())
			{
				memoWriter = new MemoWriter(memoFilePath, encoding);
			}
			// If opening the temporary file fails, any memo file already opened is closed before
			// the exception is rethrown.
			try
			{
				dataWriter = new BinaryWriter(new FileStream(tempFilePath, FileMode.Create), encoding);
				File.SetAttributes(tempFilePath, FileAttributes.Hidden);
			}
			catch
			{
				if (memoWriter != null)
				{
					memoWriter.Close();
				}
				if (dataWriter != null)
				{
					dataWriter.Close();
				}
				throw;
			}
		}
		/// <summary>
		/// Both writers are closed before WriteDbfFile, which reopens the temporary file for
		/// reading.
		/// </summary>
		protected override void EndExport()
		{
			if (memoWriter != null)
			{
				memoWriter.Close();
			}
			if (dataWriter != null)
			{
				dataWriter.Close();
			}
			WriteDbfFile();
			base.EndExport();
		}
		/// <summary>
		/// Writes one fixed-width record to the temporary file, starting with the deletion flag and
		/// followed by the fields in order.
		/// </summary>
		protected override void RowExport(object[] values)
		{
			recordCount++;
			string text = string.Empty;
			// A space in the first byte marks the record as not deleted in the dBASE record
			// layout.
			dataWriter.Write((byte)32);
			for (int i = 0; i < values.Length; i++)
			{
				// A null character value becomes an empty string before it is formatted.
				if (values[i] == null && fields.GetField(i).IsCharacter())
				{
					values[i] = string.Empty;
				}
				// Memo and binary fields hold only the starting block number in the memo file,
				// right-aligned in 10 characters; block 3 is written as nine spaces and "3", and
				// an empty or null value gives ten spaces.
				if (fields.GetField(i).IsMemo() || fields.GetField(i).IsBinary())
				{
					long num = 0L;
					if (fields.GetField(i).IsMemo() && values[i] != null && values[i].GetType() != typeof(DBNull))
					{
						string memoText = (string)values[i];
						if (!string.IsNullOrEmpty(memoText))
						{
							num = memoWriter.WriteText(memoText);
						}
					}
					else if (fields.GetField(i).IsBinary() && values[i] != null && values[i].GetType() != typeof(DBNull))
					{
						byte[] array = (byte[])values[i];
						if (array.Length != 0)
						{
							num = memoWriter.WriteBlock(array, true);
						}
					}
					text = ((num == 0L) ? string.Empty : num.ToString());
					text = text.PadLeft(10, ' ');
					dataWriter.Write(encoding.GetBytes(text));
				}
				else
				{
					// Every other type is turned into text by ValueFormatter, using the field's
					// width and type and the export culture.
					text = DataImportWizards.ValueFormatter.Format(values[i], fields.GetField(i), CultureInfo);
					dataWriter.Write(encoding.GetBytes(text));
				}
			}
		}
		/// <summary>
		/// Assembles the final file: header, field descriptors, terminator, the buffered records,
		/// and an end-of-file marker. The temporary file is then deleted.
		/// </summary>
		private void WriteDbfFile()
		{
			BinaryWriter binaryWriter = new BinaryWriter(new FileStream((string)Destination, FileMode.Create), encoding);
			binaryWriter.Write(DataImportWizards.DbfConstants.VersionByte);
			// With the Autotest feature on, the date bytes are fixed at 0, 1, 1 so the output does
			// not change from day to day; otherwise the two-digit year, month and day are each
			// parsed into a byte, so month "09" becomes 9.
			if (Devart.Shell.ServiceManager.Features.IsAvailable("Autotest"))
			{
				binaryWriter.Write(Convert.ToByte("00"));
				binaryWriter.Write(Convert.ToByte("01"));
				binaryWriter.Write(Convert.ToByte("01"));
			}
			else
			{
				binaryWriter.Write(Convert.ToByte(DateTime.Today.ToString("yy")));
				binaryWriter.Write(Convert.ToByte(DateTime.Today.ToString("MM")));
				binaryWriter.Write(Convert.ToByte(DateTime.Today.ToString("dd")));
			}
			// The record count is written as a 32-bit integer right after the three date bytes.
			binaryWriter.Write(recordCount);
			// The header length is the 32-byte header, plus 32 bytes per field, plus the
			// terminator byte; three fields give 32 + 96 + 1 = 129.
			short value = (short)(32 + fields.GetFieldCount() * 32 + 1);
			binaryWriter.Write(value);
			// The record length starts at 1 for the deletion flag; field widths 10, 20 and 8 give
			// 39.
			short recordLength = 1;
			for (int i = 0; i < fields.GetFieldCount(); i++)
			{
				DataImportWizards.DbfField2 field = fields.GetField(i);
				recordLength += field.GetLength();
			}
			binaryWriter.Write(recordLength);
			// Jumps over the unwritten header bytes to put one flag byte at offset 29, then moves
			// to 32 where the descriptors begin.
			binaryWriter.BaseStream.Position = 29L;
			binaryWriter.Write((byte)87);
			binaryWriter.BaseStream.Position = 32L;
			for (int j = 0; j < fields.GetFieldCount(); j++)
			{
				DataImportWizards.DbfField2 field = fields.GetField(j);
				binaryWriter.Write(field.ToBytes());
			}
			binaryWriter.Write(DataImportWizards.DbfConstants.HeaderTerminator);
			// Copies the buffered records in 255-byte chunks; the last read returns an empty
			// array, which writes nothing and ends the loop.
			BinaryReader binaryReader = new BinaryReader(new FileStream(tempFilePath, FileMode.Open), encoding);
			int chunkSize = 255;
			byte[] array = binaryReader.ReadBytes(chunkSize);
			binaryWriter.Write(array);
			while (array.Length != 0)
			{
				array = binaryReader.ReadBytes(chunkSize);
				binaryWriter.Write(array);
			}
			binaryWriter.Write(DataImportWizards.DbfConstants.EndOfFileMarker);
			binaryWriter.Close();
			binaryReader.Close();
			File.Delete(tempFilePath);
		}
		/// <summary>
		/// Puts the memo file and the temporary file next to the destination under its base name;
		/// "dir\data.dbf" gives "dir\data.dbt" and "dir\data.$$$".
		/// </summary>
		private void BuildFilePaths(string path)
		{
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
			string directoryName = Path.GetDirectoryName(path);
			memoFilePath = string.Concat(new object[]
			{
				directoryName,
				"\\",
				fileNameWithoutExtension,
				DataImportWizards.DbfConstants.MemoFileExtension
			});
			tempFilePath = string.Concat(new object[]
			{
				directoryName,
				"\\",
				fileNameWithoutExtension,
				".$$$"
			});
		}
	}
}
namespace DataImportWizards
{
	/// <summary>
	/// Writes the memo file in 512-byte blocks, with block 0 kept for the header.
	/// </summary>
	internal class MemoWriter
	{
		protected BinaryWriter writer;
		protected Encoding encoding;
		/// <summary>
		/// Holds the next free block number, which Close writes into the header; it starts at 1
		/// because block 0 is the header.
		/// </summary>
		protected int blockCount = 1;
		protected string filePath;
		protected bool isClosed;
		public MemoWriter(string path, Encoding textEncoding)
		{
			SetFilePath(path);
			encoding = textEncoding;
			writer = new BinaryWriter(new FileStream(filePath, FileMode.Create), textEncoding);
		}
		/// <summary>
		/// Writes the header fields, then closes; the isClosed flag makes a second call do nothing.
		/// </summary>
		public void Close()
		{
			if (!isClosed)
			{
				writer.BaseStream.Position = 0L;
				writer.Write(blockCount);
				writer.BaseStream.Position = 18L;
				writer.Write((byte)2);
				writer.Write((byte)1);
				writer.Write((byte)0);
				writer.Write((byte)2);
				writer.Close();
				isClosed = true;
			}
		}
		public void SetFilePath(string path)
		{
			filePath = path;
		}
		/// <summary>
		/// Rounds the stream position up to a whole block, with a minimum of 1; position 0 or 512
		/// gives 1, 700 gives 2, and 1024 gives 2.
		/// </summary>
		public long GetNextBlockNumber()
		{
			long remainder = 0L;
			long blockNumber = Math.DivRem(writer.BaseStream.Position, DbfConstants.MemoBlockSize, out remainder);
			if (blockNumber == 0L)
			{
				blockNumber = 1L;
			}
			if (remainder > 0L)
			{
				blockNumber += 1L;
			}
			return blockNumber;
		}
		/// <summary>
		/// Returns the block where the value starts. A value longer than one block simply runs into
		/// the following blocks, and the next write starts after it.
		/// </summary>
		public long WriteBlock(byte[] data, bool withExtraHeader)
		{
			long num = GetNextBlockNumber();
			writer.BaseStream.Position = num * DbfConstants.MemoBlockSize;
			// Zero-fills the whole starting block first so the file reaches the block's end even
			// when the value is shorter.
			writer.Write(new byte[DbfConstants.MemoBlockSize]);
			writer.BaseStream.Position = num * DbfConstants.MemoBlockSize;
			writer.Write(DbfConstants.MemoFileHeader);
			// The stored length counts the 4-byte marker and the 4-byte length as well, plus 8
			// more with the extra header; 100 bytes of text store 108. Written at block 1, those
			// 100 bytes end at position 620, which makes block 2 the next free one.
			int value = data.Length + 8;
			if (withExtraHeader)
			{
				value += 8;
			}
			writer.Write(value);
			if (withExtraHeader)
			{
				writer.Write(0L);
			}
			writer.Write(data);
			blockCount = (int)GetNextBlockNumber();
			return num;
		}
		/// <summary>
		/// Text is encoded with the export encoding and stored without the extra 8-byte header that
		/// binary values get.
		/// </summary>
		public long WriteText(string text)
		{
			return WriteBlock(encoding.GetBytes(text), false);
		}
	}
}
