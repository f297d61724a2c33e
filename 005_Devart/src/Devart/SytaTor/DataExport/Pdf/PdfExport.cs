/*
 * Exports rows into a PDF through a PdfDocument. BeginExport opens the writer if Export did not
 * supply one, then builds the document, its fonts and the first page. RowExport draws each row
 * with alternating colours. EndExport finishes the document. BeginExport must run before
 * RowExport, because it creates the document.
 */
using DataImportWizards;
using System.Drawing;
using System.IO;
using System.Text;

namespace Devart.SytaTor.DataExport.Pdf
{
	public class PdfExport : ExportBase<PdfOptions>
	{
		private PdfDocument documentWriter;

		private int rowIndex;

		private StreamWriter writer;

		protected override bool NeedsTextRepresentation
		{
			get
			{
				return true;
			}
		}

		public PdfExport()
		{
		}

		public void Export(Stream stream)
		{
			ExportHelpers.ValidateNotNull(stream, "stream");
			// Falls back to Encoding.Default when no encoding is set.
			this.writer = new StreamWriter(stream, (base.Options.Encoding != null) ? base.Options.Encoding : Encoding.Default);
			base.ExportInternal();
		}

		protected override void BeginExport()
		{
			try
			{
				// Opens the destination path, overwriting it, when no writer was supplied or the
				// writer's base stream is null.
				if (this.writer == null || this.writer.BaseStream == null)
				{
					this.writer = new StreamWriter((string)base.Destination, false, (base.Options.Encoding != null) ? base.Options.Encoding : Encoding.Default);
				}
			}
			catch
			{
				// Closes any writer before rethrowing, so a failed open leaves no stream behind.
				if (this.writer != null)
				{
					this.writer.Close();
				}
				throw;
			}
			// The grid-line settings are overwritten with the line width and border colour, so any
			// values set on them beforehand are lost.
			base.Options.TableStyle.GridLineHorWidthDots = base.Options.TableStyle.LineWidth;
			base.Options.TableStyle.GridLineVerWidthDots = base.Options.TableStyle.LineWidth;
			base.Options.TableStyle.GridLineColor = base.Options.TableStyle.BorderColor;
			// Reset so that the first row of each export uses the normal colours.
			this.rowIndex = 0;
			try
			{
				this.documentWriter = new PdfDocument(this.writer, base.Options, this, base.CultureInfo);
				this.AddFonts();
				this.documentWriter.AddPage();
			}
			catch
			{
				this.writer.Close();
				throw;
			}
		}

		protected override void EndExport()
		{
			if (this.documentWriter != null)
			{
				this.documentWriter.EndDocument();
			}
			base.EndExport();
		}

		protected override void RowExport(object[] values)
		{
			// Even rows (0, 2, …) use the normal back and fore colours, and odd rows use the
			// alternating ones.
			Color backColor = (this.rowIndex % 2 == 0) ? base.Options.TableStyle.BackColor : base.Options.TableStyle.AlternatingBackColor;
			Color foreColor = (this.rowIndex % 2 == 0) ? base.Options.TableStyle.ForeColor : base.Options.TableStyle.AlternatingForeColor;
			this.documentWriter.Page.DrawRow(values, this.documentWriter.ColumnWidths, false, backColor, foreColor);
			this.rowIndex++;
		}

		/// <summary>
		/// The order fonts are added in sets their indexes in the resources, which the fixed font
		/// ids in PdfConfigRes depend on. The header and footer fonts both come from the
		/// paragraph font but are added as separate resources.
		/// </summary>
		private void AddFonts()
		{
			PdfFont pageHeaderFont = PdfFont.FromGdi(base.Options.PageOptions.PageHeader.Font, "PageHeaderFont");
			PdfFont pageFooterFont = PdfFont.FromGdi(base.Options.PageOptions.PageFooter.Font, "PageFooterFont");
			PdfFont captionFont = PdfFont.FromGdi(base.Options.TableStyle.HeaderFont, "CaptionFont");
			PdfFont dataFont = PdfFont.FromGdi(base.Options.TableStyle.Font, "DataFont");
			PdfFont headerFont = PdfFont.FromGdi(base.Options.Paragraph.Font, "HeaderFont");
			PdfFont footerFont = PdfFont.FromGdi(base.Options.Paragraph.Font, "FooterFont");
			this.documentWriter.Resources.AddFont(pageHeaderFont);
			this.documentWriter.Resources.AddFont(pageFooterFont);
			this.documentWriter.Resources.AddFont(dataFont);
			this.documentWriter.Resources.AddFont(headerFont);
			this.documentWriter.Resources.AddFont(footerFont);
			this.documentWriter.Resources.AddFont(captionFont);
		}
	}
}
