/*
 * Builds an Excel 2007 workbook inside an Open XML SpreadsheetDocument. ExcelWorkbook creates the
 * workbook part, then an ExcelSst for shared strings and an ExcelStyles that holds the stylesheet
 * with its font, fill, border, cell-format and number-format collections. Cell text goes through
 * AddStringToSst, which returns an index into the shared string table; repeated texts are found by
 * their SHA-1 hash and reuse their index. AddSheet creates sheets with increasing ids and makes
 * the newest one active. Close goes last: it saves the active sheet, writes the shared string
 * totals, then saves the workbook.
 */
using System;
using System.Security.Cryptography;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Devart.SytaTor.DataExport.Xml;
using System.Collections.Generic;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel2007
{
	#region ExcelSst
	// SharedStringTablePart
	internal class ExcelSst
	{
		#region Fields

		private SharedStringTablePart sharedStringTablePart;
		/// <summary>
		/// Counts every string added, repeats included, and becomes the table's Count, while
		/// cache.Count supplies UniqueCount.
		/// </summary>
		private uint count = 0;
		/// <summary>
		/// Maps the hex SHA-1 hash of a string to its index in the shared string table, so indexes
		/// follow the order in which unique strings first arrived.
		/// </summary>
		private Dictionary<string, int> cache = new Dictionary<string, int>();
		private SHA1 sha1 = SHA1.Create();

		#endregion

		#region ExcelSst				

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ExcelSst(WorkbookPart workbookPart)
		{
			sharedStringTablePart = workbookPart.AddNewPart<SharedStringTablePart>();
			sharedStringTablePart.SharedStringTable = new SharedStringTable();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Save()
		{
			// The totals are taken at the moment of saving, so Save belongs after the last
			// AddStringWithCache call.
			sharedStringTablePart.SharedStringTable.Count = new DocumentFormat.OpenXml.UInt32Value(count);
			sharedStringTablePart.SharedStringTable.UniqueCount = new DocumentFormat.OpenXml.UInt32Value((uint)(cache.Count));
			sharedStringTablePart.SharedStringTable.Save();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int AddStringWithCache(string str)
		{
			// The key is the hash rather than the text, so every dictionary key is 40 characters
			// however long the string is.
			string hashedStr = CalculateHash(sha1, str);
			count++;
			int pos;
			if (!cache.TryGetValue(hashedStr, out pos))
			{
				// A new string takes the next free index: the first unique string gets 0 and the
				// second gets 1, and a repeat of the first returns 0 without appending anything.
				pos = cache.Count;
				cache.Add(hashedStr, pos);
				// The hash was taken from the raw text before this conversion, so cache lookups
				// compare the original strings.
				str = XmlConverter.ToXml(str);
				sharedStringTablePart.SharedStringTable.AppendChild(new SharedStringItem(new DocumentFormat.OpenXml.Spreadsheet.Text(str)));
			}
			return pos;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static private string CalculateHash(SHA1 sha1, string lineToBeHashed)
		{
			// Each of the 20 hash bytes becomes two lowercase hex digits, giving a 40-character
			// key.
			byte[] data = sha1.ComputeHash(Encoding.UTF8.GetBytes(lineToBeHashed));
			StringBuilder sBuilder = new StringBuilder();

			for (int i = 0; i < data.Length; i++)
			{
				sBuilder.Append(data[i].ToString("x2"));
			}
			return sBuilder.ToString();
		}

		#endregion
	}
	#endregion

	#region ExcelStyles
	internal class ExcelStyles
	{
		#region Fields

		//styles
		private Stylesheet excelStyleSheet;
		private WorkbookStylesPart workbookStylesPart;
		private ExcelFonts fonts;
		private ExcelFills fills;
		private ExcelCellFormats cellFormats;
		private ExcelBorders borders;
		private ExcelDataFormats dataFormats;

		#endregion

		#region ExcelStyles
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ExcelStyles(WorkbookPart workbookPart)
		{
			workbookStylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
			excelStyleSheet = workbookStylesPart.Stylesheet = new Stylesheet();

			// A single cell style format that points at id 0 of the number format, font, fill and
			// border lists is registered, and its Count is set by hand to match that one entry.
			excelStyleSheet.CellStyleFormats = new CellStyleFormats();
			CellFormat defaultCellFormat = new CellFormat()
			{
				NumberFormatId = 0,
				FontId = 0,
				FillId = 0,
				BorderId = 0
			};
			excelStyleSheet.CellStyleFormats.Append(defaultCellFormat);
			excelStyleSheet.CellStyleFormats.Count = 1;

			// Each collection is built around the same Stylesheet object, so their changes all
			// land in the one styles part.
			this.Fonts = new ExcelFonts(excelStyleSheet);
			this.Fills = new ExcelFills(excelStyleSheet);
			this.Borders = new ExcelBorders(excelStyleSheet);
			this.CellFormats = new ExcelCellFormats(excelStyleSheet);
			this.DataFormats = new ExcelDataFormats(excelStyleSheet);
		}
		#endregion

		#region ExcelStyles

		public ExcelFonts Fonts
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return fonts;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				fonts = value;
			}
		}

		public ExcelFills Fills
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return fills;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				fills = value;
			}
		}

		public ExcelCellFormats CellFormats
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return cellFormats;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				cellFormats = value;
			}
		}

		public ExcelBorders Borders
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return borders;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				borders = value;
			}
		}

		public ExcelDataFormats DataFormats
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return dataFormats;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				dataFormats = value;
			}
		}

		#endregion
	}
	#endregion

	// this class represents ExcelWorkbook file and contains all the methods to do with work sheets and style of cells
	#region ExcelWorkbook
	internal class ExcelWorkbook
	{
		#region Fields

		//document
		private SpreadsheetDocument document;

		//workbook
		private Workbook excelWorkbook;

		//SharedStringTable
		private ExcelSst excelSST;

		//worksheets
		private Excel2007Sheet activeSheet;
		/// <summary>
		/// Holds the id to give the next sheet; it starts at 1, so it stays one above the number of
		/// sheets created, which SheetsCount corrects by subtracting 1.
		/// </summary>
		private uint sheetsCount = 1;

		//styles
		private ExcelStyles excelStyles = null;

		#endregion

		#region Constructors		

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ExcelWorkbook(SpreadsheetDocument document)
		{
			// Set the parameters.
			this.document = document;

			// The workbook part has to exist before ExcelSst and ExcelStyles are built, because
			// both add their own parts under it.
			WorkbookPart excelWorkbookPart = document.AddWorkbookPart();
			excelWorkbookPart.Workbook = new Workbook();
			excelWorkbook = excelWorkbookPart.Workbook;

			excelSST = new ExcelSst(excelWorkbookPart);
			Styles = new ExcelStyles(excelWorkbookPart);
		}
		#endregion

		#region ExcelWorkbook

		public Excel2007Sheet ActiveSheet
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return activeSheet;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				activeSheet = value;
			}
		}

		public uint SheetsCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return sheetsCount - 1;
			}
		}

		public ExcelStyles Styles
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return excelStyles;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				excelStyles = value;
			}
		}

		#endregion		

		#region Methods

		/// <summary>
		/// Returns the shared string index to store in a cell; identical texts always get the same
		/// index.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int AddStringToSst(string str)
		{
			return excelSST.AddStringWithCache(str);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Excel2007Sheet AddSheet(string name)
		{
			// The first call passes id 1 and the second id 2, after which SheetsCount returns 2.
			Excel2007Sheet sheet = new Excel2007Sheet(this.document, this.sheetsCount, name);
			this.sheetsCount++;
			// Only the latest sheet is kept as active, and Close saves just that one.
			this.ActiveSheet = sheet;
			return sheet;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void Close()
		{
			// If AddSheet was never called, ActiveSheet is null, and only the string table and
			// workbook are saved.
			if (this.ActiveSheet != null)
			{
				this.ActiveSheet.Save();
			}
			this.excelSST.Save();
			this.excelWorkbook.Save();
		}

		#endregion
	}
	#endregion
}
