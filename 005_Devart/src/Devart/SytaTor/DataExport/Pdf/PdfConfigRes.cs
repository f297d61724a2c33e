using System;
using System.Drawing;

namespace Devart.SytaTor.DataExport.Pdf
{
	/// <summary>
	/// PDF keywords and names that the document objects write (missing resource data), the indexes of the fonts in the
	/// order PdfExport adds them to the resources, and the character widths of the standard Type1 fonts.
	/// </summary>
	internal static class PdfConfigRes
	{
		public const string PdfBegin = "%PDF-1.4";
		public const string PdfEnd = "%%EOF";
		public const string ObjectBegin = "obj";
		public const string ObjectEnd = "endobj";
		public const string ObjectType = "/Type";
		public const string StreamBegin = "stream";
		public const string StreamEnd = "endstream";
		public const string StreamLength = "/Length";
		public const string TypeCatalog = "/Catalog";
		public const string TypeOutlines = "/Outlines";
		public const string TypePages = "/Pages";
		public const string TypePage = "/Page";
		public const string TypeFont = "/Font";
		public const string PagesKids = "/Kids";
		public const string PagesCount = "/Count";
		public const string PageParent = "/Parent";
		public const string PageResources = "/Resources";
		public const string PageContents = "/Contents";
		public const string PageMediabox = "/MediaBox";
		public const string PageTrimbox = "/TrimBox";
		public const string FontSubtype = "/Subtype";
		public const string FontName = "/Name";
		public const string FontBase = "/BaseFont";
		public const string FontEncoding = "/Encoding";
		public const string FontFirstChar = "/FirstChar";
		public const string FontLastChar = "/LastChar";
		public const string FontWidths = "/Widths";
		public const string FontTrueType = "TrueType";
		public const string FontType1 = "Type1";

		// Font indexes in PdfResources, in the order PdfExport.AddFonts adds them.
		public const int FontPageHeader = 0;
		public const int FontPageFooter = 1;
		public const int FontData = 2;
		public const int FontHeader = 3;
		public const int FontFooter = 4;
		public const int FontCaption = 5;

		private static int[] widthsHelvetica, widthsTimes, widthsCourier, widthsZapf;

		public static int[] WidthsHelvetica { get { return widthsHelvetica ?? (widthsHelvetica = MeasureWidths("Arial")); } }
		public static int[] WidthsTimes { get { return widthsTimes ?? (widthsTimes = MeasureWidths("Times New Roman")); } }
		public static int[] WidthsZapf { get { return widthsZapf ?? (widthsZapf = MeasureWidths("Wingdings")); } }

		// Courier is fixed pitch: every character is 600 units of 1000 wide.
		public static int[] WidthsCourier
		{
			get
			{
				if (widthsCourier == null)
				{
					widthsCourier = new int[256];
					for (int i = 0; i < widthsCourier.Length; i++)
						widthsCourier[i] = 600;
				}
				return widthsCourier;
			}
		}

		// Widths of codes 0..255 in units of 1000 per em, measured from the nearest installed family.
		private static int[] MeasureWidths(string family)
		{
			int[] widths = new int[256];
			using (Font font = new Font(family, 100, GraphicsUnit.Pixel))
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				StringFormat format = StringFormat.GenericTypographic;
				for (int i = 0; i < widths.Length; i++)
					widths[i] = i < 32 ? 0 : (int)Math.Round(g.MeasureString(((char)i).ToString(), font, PointF.Empty, format).Width * 10);
			}
			return widths;
		}
	}
}
