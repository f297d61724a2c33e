/*
 * Builds the parts of an Open XML spreadsheet stylesheet and writes the workbook package. Each
 * registry takes the shared Stylesheet and replaces one of its collections in its constructor. It
 * then maps caller-chosen names to the zero-based position of each appended element, so cell
 * formats can refer to them by index. Because the constructor discards that collection, create
 * each registry once per stylesheet, before anything is added through it. ColumnWidthManager
 * measures header text with GDI+ to size columns. SpreadsheetWriter creates the package, fills
 * extended properties from assembly attributes and builds the WorkbookWriter that is saved on
 * close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using SS = DocumentFormat.OpenXml.Spreadsheet;

namespace DataImportWizards
{
	internal class BorderRegistry
	{
		private Stylesheet _stylesheet;

		/// <summary>
		/// Maps a border name to its zero-based index in the Borders collection.
		/// </summary>
		private Dictionary<string, uint> _borders = new Dictionary<string, uint>();

		public BorderRegistry(Stylesheet stylesheet)
		{
			_stylesheet = stylesheet;

			// Assigning a new Borders drops any existing borders, so the default border registered
			// below lands at index 0.
			_stylesheet.Borders = new Borders();
			Border deafultBorder = new Border();
			deafultBorder.LeftBorder = new LeftBorder();
			deafultBorder.RightBorder = new RightBorder();
			deafultBorder.TopBorder = new TopBorder();
			deafultBorder.BottomBorder = new BottomBorder();
			deafultBorder.DiagonalBorder = new DiagonalBorder();
			AddBorder("Default", deafultBorder);
		}

		public void AddBorder(string name, Border border)
		{
			_stylesheet.Borders.AppendChild(border);
			// The count attribute is recomputed from the actual children, so it matches after
			// every append.
			_stylesheet.Borders.Count = (uint)_stylesheet.Borders.Elements<SS.Border>().Count();
			_stylesheet.Save();
			// Count minus one is the position of the border just appended: the default gets 0 and
			// the first added border gets 1. A duplicate name makes Dictionary.Add throw after the
			// border is already appended.
			_borders.Add(name, _stylesheet.Borders.Count - 1);
		}

		/// <summary>
		/// An unknown name yields 0, the default border, instead of throwing.
		/// </summary>
		public uint GetBorderIndex(string name)
		{
			uint result;
			if (_borders.TryGetValue(name, out result))
				return result;
			return 0;
		}
	}

	internal class NumberFormatRegistry
	{
		private Stylesheet _stylesheet;

		public NumberFormatRegistry(Stylesheet stylesheet)
		{
			_stylesheet = stylesheet;
			// Custom ids start at 1000, above the built-in number format ids that cells can use
			// without a NumberingFormat entry.
			_stylesheet.NumberingFormats = new NumberingFormats();
		}

		private Dictionary<string, uint> _numberingFormats = new Dictionary<string, uint>();

		const uint START_NUMBERINGFORMATID = 1000;

		uint nextNumberingFormatId = START_NUMBERINGFORMATID;

		public void AddNumberFormat(string numberFormat)
		{
			// Null, empty and already registered codes are ignored, so each distinct code gets one
			// id; adding "0.00" and then "#,##0" gives 1000 and 1001, and adding "0.00" again
			// changes nothing.
			if (string.IsNullOrEmpty(numberFormat) || _numberingFormats.ContainsKey(numberFormat))
				return;

			NumberingFormat fmt = new NumberingFormat();
			fmt.NumberFormatId = nextNumberingFormatId;
			fmt.FormatCode = StringValue.FromString(numberFormat);
			_stylesheet.NumberingFormats.Append(fmt);

			_numberingFormats.Add(numberFormat, nextNumberingFormatId);
			nextNumberingFormatId++;
		}

		public uint GetFormatId(string numberFormat)
		{
			uint result;

			// Null, empty or unregistered codes return 0, the built-in General format.
			if (string.IsNullOrEmpty(numberFormat) || !_numberingFormats.TryGetValue(numberFormat, out result))
				return 0;

			return result;
		}
	}

	internal class CellFormatRegistry
	{
		private Stylesheet _stylesheet;

		private Dictionary<string, uint> _cellFormats = new Dictionary<string, uint>();

		public CellFormatRegistry(Stylesheet stylesheet)
		{
			_stylesheet = stylesheet;
			_stylesheet.CellFormats = new CellFormats();

			// The default format points at number format, font and fill 0 and is registered first,
			// so it gets index 0.
			CellFormat cellFormat = new CellFormat();
			cellFormat.NumberFormatId = 0;
			cellFormat.FontId = 0;
			cellFormat.FillId = 0;
			cellFormat.FormatId = 0;

			AddCellFormat("Default", cellFormat);
		}

		/// <summary>
		/// The first argument is only the lookup name stored in the dictionary.
		/// </summary>
		public void AddCellFormat(string alignmentName, CellFormat cellFormat)
		{
			_stylesheet.CellFormats.AppendChild(cellFormat);
			_stylesheet.CellFormats.Count = (uint)_stylesheet.CellFormats.Elements<CellFormat>().Count();
			_stylesheet.Save();
			// Count() here is the LINQ count of child elements, which equals the count attribute
			// set just above.
			_cellFormats.Add(alignmentName, (uint)(_stylesheet.CellFormats.Count() - 1));
		}

		/// <summary>
		/// An unknown name yields 0, the default cell format.
		/// </summary>
		public uint GetCellFormatIndex(string name)
		{
			uint result;
			if (_cellFormats.TryGetValue(name, out result))
				return result;

			return 0;
		}
	}

	internal class ColumnWidthManager
	{
		private Columns _columns;

		public ColumnWidthManager()
		{
			Columns = new Columns();
		}

		public Columns Columns
		{
			get { return _columns; }
			private set {_columns = value; }
		}

		/// <summary>
		/// headerCount is the zero-based column position; setting Min and Max both to headerCount +
		/// 1 targets one one-based column.
		/// </summary>
		public void AddColumn(string headerText, uint headerCount, System.Drawing.Font screenTipFont)
		{
			Column column = new Column();
			column.CustomWidth = true;
			// The width never goes below 16, whatever the text measures.
			column.Width = Math.Max(16, CalculateCellWidthInPoints(headerText, screenTipFont));
			column.Min = column.Max = headerCount + 1;
			column.BestFit = true;

			Columns.AppendChild(column);
		}

		public void ClearColumns()
		{
			Columns.RemoveAllChildren();
		}

		private static double CalculateCellWidthInPoints(string v, System.Drawing.Font screenTipFont)
		{
			// Traced for a measured width of 70: 70 / 7 = 10, then 10 * 256 - 18 = 2542, then 2542
			// / 256 = 9.9297, plus 0.2 gives 10.13 after rounding, and doubled gives 20.26.
			return (double)Math.Round((decimal)((Texts(v, screenTipFont).Width / 7d * 256d - 18d) / 256d) + 0.2M, 2) * 2;
		}

		private static SizeF Texts(string v, System.Drawing.Font screenTipFont)
		{
			// A 1x1 bitmap only supplies a Graphics object to measure with; both are disposed on
			// return. An int.MaxValue layout width keeps the text on one line, and
			// GenericTypographic leaves out GDI+ padding.
			using (Bitmap bitMap = new Bitmap(1, 1))
			{
				using (Graphics graphics = Graphics.FromImage(bitMap))
				{
					return graphics.MeasureString(v, screenTipFont, int.MaxValue, StringFormat.GenericTypographic);
				}
			}
		}
	}

	internal class SpreadsheetWriter : IDisposable
	{
		private SpreadsheetDocument _spreadsheetDocument;

		public SpreadsheetWriter(Stream stream)
		{
			_spreadsheetDocument = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook);

			var extendedPropertiesPart = _spreadsheetDocument.AddExtendedFilePropertiesPart();

			extendedPropertiesPart.Properties = new DocumentFormat.OpenXml.ExtendedProperties.Properties();
			
			// Company and Application are added only when the assembly carries the matching
			// attribute; otherwise the element is omitted.
			var customAttributes = GetType().Assembly.GetCustomAttributes(false);

			var attributeCompany = customAttributes
				.FirstOrDefault(m => m is System.Reflection.AssemblyCompanyAttribute)
				as System.Reflection.AssemblyCompanyAttribute;
			if (attributeCompany != null)
			{
				extendedPropertiesPart.Properties
					.AppendChild(new DocumentFormat.OpenXml.ExtendedProperties.Company(attributeCompany.Company));
			}

			var attributeTitle = customAttributes
				.FirstOrDefault(p => p is System.Reflection.AssemblyTitleAttribute)
				as System.Reflection.AssemblyTitleAttribute;
			if (attributeTitle != null)
			{
				extendedPropertiesPart.Properties
					.AppendChild(new DocumentFormat.OpenXml.ExtendedProperties.Application(attributeTitle.Title));
			}

			Workbook = new WorkbookWriter(_spreadsheetDocument);
		}

		/// <summary>
		/// Saves workbook content through WorkbookWriter before closing the package; Dispose alone
		/// does not call this save.
		/// </summary>
		public void SaveAndClose()
		{
			Workbook.Save3();

			// Close the document.
			_spreadsheetDocument.Close();
		}

		public void Dispose()
		{
			// Clearing the field makes repeated Dispose calls do nothing.
			if (_spreadsheetDocument != null)
			{
				_spreadsheetDocument.Dispose();
				_spreadsheetDocument = null;
			}
		}

		public WorkbookWriter Workbook { get; private set; }

		
	}

	internal class FillRegistry
	{
		private Stylesheet _stylesheet;

		private Dictionary<string, uint> _fills = new Dictionary<string, uint>();

		public FillRegistry(Stylesheet stylesheet)
		{
			_stylesheet = stylesheet;
			_stylesheet.Fills = new Fills();

			// The None and Gray125 fills take indexes 0 and 1, so named fills start at index 2.
			AddPatternFill(PatternValues.None);
			AddPatternFill(PatternValues.Gray125);
		}

		public void AddFill(string name, System.Drawing.Color color)
		{
			Fill fill = new Fill();
			PatternFill patternFill = new PatternFill();
			patternFill.PatternType = PatternValues.Solid;
			// Color.Empty leaves the foreground color unset.
			if (color != System.Drawing.Color.Empty)
			{
				patternFill.ForegroundColor = new ForegroundColor()
				{
					Rgb = StyleValueMapper.ToOpenXmlHexColor(color)
				};
			}
			// Every named fill gets an opaque white background color.
			patternFill.BackgroundColor = new BackgroundColor()
			{
				Rgb = HexBinaryValue.FromString("FFFFFFFF")
			};
			fill.PatternFill = patternFill;

			_stylesheet.Fills.AppendChild(fill);
			_stylesheet.Fills.Count = (uint)_stylesheet.Fills.Elements<Fill>().Count();
			_stylesheet.Save();
			// The first AddFill call stores index 2, because of the two pattern fills added in the
			// constructor.
			_fills.Add(name, (uint)(_stylesheet.Fills.Count() - 1));
		}

		private void AddPatternFill(PatternValues patterntype)
		{
			Fill fill = new Fill();

			fill.PatternFill = new PatternFill();
			fill.PatternFill.PatternType = patterntype;

			_stylesheet.Fills.AppendChild(fill);
			_stylesheet.Fills.Count = (uint)_stylesheet.Fills.Elements<Fill>().Count();
			_stylesheet.Save();
		}

		/// <summary>
		/// Unlike borders and cell formats, an unknown fill name throws instead of falling back to
		/// index 0.
		/// </summary>
		public uint GetFillId(string name)
		{
			uint fillId;
			if (_fills.TryGetValue(name, out fillId))
				return fillId;

			throw new InvalidOperationException(string.Format("Fill '{0}' not found", name));
		}
	}

	internal class FontRegistry
	{
		private Stylesheet _stylesheet;

		private Dictionary<string, uint> _fonts = new Dictionary<string, uint>();

		public FontRegistry(Stylesheet stylesheet)
		{
			_stylesheet = stylesheet;
			// No default font is added, so index 0 belongs to whichever font is added first.
			_stylesheet.Fonts = new Fonts();
		}

		public void AddFont(string fontName, System.Drawing.Font screenTipFont, System.Drawing.Color screenTipForeColor)
		{
			_stylesheet.Fonts.AppendChild(CreateFont(screenTipFont, screenTipForeColor));
			// Count() counts child elements through LINQ, so the attribute follows every append.
			_stylesheet.Fonts.Count = (uint)_stylesheet.Fonts.Count();
			_stylesheet.Save();
			_fonts.Add(fontName, (uint)(_stylesheet.Fonts.Count() - 1));
		}

		public uint GetFontId(string name)
		{
			uint fontId;

			if (_fonts.TryGetValue(name, out fontId))
				return fontId;

			// An unknown font name throws rather than falling back to index 0.
			throw new InvalidOperationException(string.Format("Font '{0}' not found", name));
		}

		private static SS.Font CreateFont(System.Drawing.Font wfFont, System.Drawing.Color wfColor)
		{
			SS.Font font = new SS.Font();

			font.FontName = new FontName() { Val = new StringValue(wfFont.FontFamily.Name) };

			// Color.Empty falls back to theme color 1 instead of an explicit RGB value.
			font.Color = wfColor != System.Drawing.Color.Empty ? new SS.Color { Rgb = StyleValueMapper.ToOpenXmlHexColor(wfColor) }
				: new SS.Color { Theme = 1 };
			font.FontFamilyNumbering = new FontFamilyNumbering() { Val = 2 };
			font.FontSize = new FontSize() { Val = wfFont.SizeInPoints };

			// Only styles that are on get an element; a missing element leaves that style off.
			// Because of its guard, the underline is always Single.
			if (wfFont.Bold)
				font.Bold = new SS.Bold() { Val = wfFont.Bold };
			if (wfFont.Italic)
				font.Italic = new SS.Italic() { Val = wfFont.Italic };
			if (wfFont.Underline)
				font.Underline = new Underline() { Val = wfFont.Underline ? UnderlineValues.Single : UnderlineValues.None };
			if (wfFont.Strikeout)
				font.Strike = new SS.Strike() { Val = wfFont.Strikeout };

			return font;
		}
	}
}
