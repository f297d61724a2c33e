/*
 * Writes one page object and lays out text and table rows through the page's content stream.
 * currentY is the height already used below the top of the print area. GetRemainingHeight turns it
 * into the y of the next line, which falls as content is added. rowBreaks collects each row's
 * lower edge for ApplyTableStyle's grid and border. When content would pass the bottom margin, the
 * methods call the writer's StartFirstPage and continue on writer.GetCurrentPage(), which is then
 * another page.
 */
namespace DataImportWizards
{
    using System.IO;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Globalization;
    using Devart.SytaTor.DataExport;
    using Devart.SytaTor.DataExport.Pdf;

    /// <summary>
    /// Represents the pdf-page in pdf-structure.
    /// </summary>
    internal class PdfPage : PdfObject
    {
        #region Field

        private int pageNumber;
        private int parentIndex;
        private int contentIndex;
        private Rectangle mediaBox;
        private Rectangle printArea;
        private PdfContentStream content;
        private List<int> rowBreaks;
        private float currentY;
        private PdfDocumentWriter writer;

        #endregion

        #region Constructor

        public PdfPage()
        {
            this.SetLabel("Pdf page");
            this.SetTypeName(PdfObjectIds.iv11);
            this.rowBreaks = new List<int>();
        }

        public PdfPage(int pageNumber, PdfDocumentWriter writer, Dictionary<ColumnInfo, float> currColumns) : this()
        {
            this.writer = writer;
            this.pageNumber = pageNumber;
        }

        #endregion

        public List<int> GetRowBreaks()
        {
            return this.rowBreaks;
        }

        public float GetCurrentY()
        {
            return currentY;
        }

        public void SetCurrentY(float value)
        {
            currentY = value;
        }

        public int GetPageNumber()
        {
            return this.pageNumber;
        }

        public void SetParentIndex(int value)
        {
            this.parentIndex = value;
        }

        public void SetContentIndex(int value)
        {
            this.contentIndex = value;
        }

        public void SetMediaBox(Rectangle mediaBox)
        {
            this.mediaBox = mediaBox;
        }

        public Rectangle GetPrintArea()
        {
            return this.printArea;
        }

        public void SetPrintArea(Rectangle printArea)
        {
            this.printArea = printArea;
        }

        public PdfContentStream GetContent()
        {
            return this.content;
        }

        public void SetContent(PdfContentStream content)
        {
            this.content = content;
        }

        /// <summary>
        /// SetContent, SetMediaBox and SetPrintArea must be called first. Both rectangles are
        /// written in Left Top Right Bottom order.
        /// </summary>
        public override void WriteContent(StreamWriter sw)
        {
            this.WriteHeader(sw);

            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} 0 R", PdfObjectIds.lv1D, this.parentIndex));
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} 0 R", PdfObjectIds.vv1O, this.contentIndex));

            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1} {2} {3} {4}]", PdfObjectIds.tv1e, this.mediaBox.Left, this.mediaBox.Top, this.mediaBox.Right, this.mediaBox.Bottom));
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1} {2} {3} {4}]", PdfObjectIds.bv14, this.printArea.Left, this.printArea.Top, this.printArea.Right, this.printArea.Bottom));
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} 0 R", PdfObjectIds.Kv1S, this.content.Index));
            this.WriteFooter(sw);
        }

        /// <summary>
        /// Moves up to newCount leading strings from each column list into a new list and removes
        /// them from the input, so successive calls return successive slices. A column of 5 lines
        /// split by 3 gives 3 and keeps 2; a second call with 3 gives the last 2. A column with no
        /// lines left gives an empty list.
        /// </summary>
        protected static List<List<string>> SplitRows(List<List<string>> columnsValues, int newCount)
        {
            List<List<string>> lostValues = new List<List<string>>(columnsValues.Count);
            List<string> currList = null;
            for (int i = 0; i < columnsValues.Count; i++)
            {
                List<string> currentList = columnsValues[i];
                currList = new List<string>();
                int currentCount = currentList.Count;
                for (int j = 0; j < newCount; j++)
                {
                    if (currentList.Count == 0 || currentCount - 1 < j)
                    {
                        break;
                    }
                    string par = currentList[0];
                    currList.Add(par);
                    currentList.RemoveAt(0);
                }

                lostValues.Add(currList);
            }

            return lostValues;
        }

        internal void AddRowBreak(int posi)
        {
            this.rowBreaks.Add(posi);
        }

        internal void ClearRowBreaks()
        {
            this.rowBreaks.Clear();
        }

        /// <summary>
        /// Reads rowBreaks as collected so far, so only rows already drawn get lines. It draws
        /// horizontal lines first, then vertical lines, then the border.
        /// </summary>
        internal void ApplyTableStyle(PdfTableStyle style, Dictionary<ColumnInfo, float> columns)
        {
            this.content.GetWriter().DrawHorizontalGridLines(this.printArea, style, this.rowBreaks);
            this.content.GetWriter().DrawVerticalGridLines(this.printArea, style, this.rowBreaks, columns);
            this.content.GetWriter().DrawTableBorder(this.printArea, style, this.rowBreaks, columns);
        }

        /// <summary>
        /// Example: a media box 842 high, a print area top of 36 and currentY of 100 give 706, the
        /// y at which the next line starts.
        /// </summary>
        internal float GetRemainingHeight()
        {
            return this.mediaBox.Height - this.printArea.Top - this.currentY;
        }

        internal void AddText(string line, PdfFont font, Color color)
        {
            // Line height comes from measuring a single "A" in the font, and each wrapped line
            // advances by that amount.
            float linesHeight = PdfContentWriter.MeasureStringSize("A", font.GetFont()).Height;
            List<string> lines = ExportHelpers.WrapTextMeasured(line, Graphics.FromHwnd(System.IntPtr.Zero), font.GetFont(), this.printArea.Width);
            this.writer.GetCurrentPage().GetRemainingHeight();
            // fillEdge is the space below the print area; with media height 842, print top 36 and
            // print height 770 it is 36. A line moves to a new page when remaining height minus
            // one line drops below it, as 50 - 15 = 35 would.
            float fillEdge = this.mediaBox.Height - (this.printArea.Top + this.printArea.Height);
            for (int i = 0; i < lines.Count; i++)
            {
                if (this.writer.GetCurrentPage().GetRemainingHeight() - linesHeight < fillEdge)
                {
                    // A single leftover break on the old page is cleared before the switch. The
                    // new page's breaks are cleared too, so it starts with none.
                    if (this.writer.GetCurrentPage().GetRowBreaks().Count == 1)
                    {
                        this.writer.GetCurrentPage().ClearRowBreaks();
                    }

                    this.writer.StartFirstPage();
                    this.writer.GetCurrentPage().ClearRowBreaks();
                    // The new page's currentY is advanced by one line height before the first
                    // wrapped line is drawn on it.
                    this.writer.GetCurrentPage().SetCurrentY(this.writer.GetCurrentPage().GetCurrentY() + linesHeight);
                }

                // The y position comes from the writer's current page, while the x coordinate is
                // this page's print-area left edge.
                this.writer.GetCurrentPage().GetContent().GetWriter().DrawText(lines[i], this.printArea.Left, (int)this.writer.GetCurrentPage().GetRemainingHeight(), font, color);
                this.writer.GetCurrentPage().SetCurrentY(this.writer.GetCurrentPage().GetCurrentY() + linesHeight);
            }
        }

        /// <summary>
        /// Header cells are the schema column names in schema order, drawn with the header colors.
        /// The true flag makes DrawTable pick the header font and pass no metadata when wrapping.
        /// </summary>
        internal void AddHeaderRow(MetaData schema, Dictionary<ColumnInfo, float> columns, PdfTableStyle tableStyle)
        {
            string[] headers = new string[schema.Count];
            int index;
            for (index = 0; index < headers.Length; index++)
            {
                headers[index] = schema[index].ColumnName;
            }

            object[] values = headers;
            this.DrawTable(values, columns, true, tableStyle.HeaderBackColor, tableStyle.HeaderForeColor);
        }

        /// <summary>
        /// Draws one slice of a row that DrawTable has split across pages. The lines are already
        /// wrapped, and lineHeight is the height per line. The slice's lower edge is the remaining
        /// height minus currentHeight, and it becomes a new row break. The fill spans from the
        /// previous break down to that edge, and currentY grows by currentHeight.
        /// </summary>
        internal void DrawRows(List<List<string>> columnValues, Dictionary<ColumnInfo, float> columns, bool ishead, float lineHeight, float currentHeight, Color backColor, Color foreColor)
        {
            float offsetEm = 0;
            float shiftryadka = this.printArea.Left;
            PdfFont myfont = ishead ? this.writer.GetFonts().GetFont(PdfObjectIds.Nv1h) : this.writer.GetFonts().GetFont(PdfObjectIds.Jv1Q);
            // Integer division runs before the assignment, so a font size of 10 gives 2, not 2.5.
            offsetEm = myfont.GetFontSize() / 4;

            float startDraw = this.GetRemainingHeight() - lineHeight;
            float heightPressedLine = 0;

            int startposi = (int)(this.GetRemainingHeight() - currentHeight);
            // At least one row break must already exist; the last one is taken as this slice's top
            // edge.
            int height = this.rowBreaks[rowBreaks.Count - 1] - startposi;
            this.AddRowBreak(startposi);

            if (backColor != Color.White)
            {
                this.content.GetWriter().DrawRectangle(shiftryadka, startposi, this.printArea.Width, height, backColor);
            }

            int columncount = 0;
            // Columns are paired with columnValues by position in the dictionary's enumeration
            // order. Each column's x is the print-area left plus the widths of the columns before
            // it.
            foreach (float currWidth in columns.Values)
            {
                List<string> item = columnValues[columncount];

                heightPressedLine = 0;
                for (int i = 0; i < item.Count; i++) //строки, котоыре попали в заначения по ширине колонки
                {
                    this.content.GetWriter().DrawText(item[i], (int)(shiftryadka + offsetEm), (int)(startDraw - heightPressedLine + offsetEm), myfont, foreColor);
                    heightPressedLine += lineHeight;
                }

                shiftryadka += currWidth;
                columncount++;
            }

            this.currentY += currentHeight;
        }

        /// <summary>
        /// Wraps each value to its column width, then draws the whole row here if it fits above the
        /// bottom margin, or else spreads it over pages. WrapRowValues returns the wrapped height,
        /// which gets 2 * offsetEm of padding, and returnBy is the height per line. A wrapped
        /// height of 30 with offsetEm 2 gives 34, and 2 lines give 17 per line.
        /// </summary>
        internal void DrawTable(object[] vals, Dictionary<ColumnInfo, float> columns, bool ishead, Color backColor, Color foreColor)
        {
            float offsetEm;
            float shiftryadka = this.printArea.Left;
            float heightPressedLine = 0;

            int maxNumberLines = 0;
            PdfFont myfont = ishead ? this.writer.GetFonts().GetFont(PdfObjectIds.Nv1h) : this.writer.GetFonts().GetFont(PdfObjectIds.Jv1Q);
            offsetEm = myfont.GetFontSize() / 4;

            float sumHeight = 0;
            List<List<string>> columnValues = PdfContentWriter.WrapRowValues(vals, columns, myfont, this.writer.Columns, ishead ? null : this.writer.GetMetaData(), this.writer.CultureInfo, out sumHeight, out maxNumberLines, this.writer.Columns.Options.BinaryEncoding);
            sumHeight = sumHeight + 2 * offsetEm;
            float returnBy = sumHeight / maxNumberLines;
            float startDraw = this.GetRemainingHeight() - returnBy;
            // startposi is the row's lower edge; if it lies below leftSpace, the bottom margin,
            // the row does not fit on this page.
            int startposi = (int)(this.GetRemainingHeight() - sumHeight);
            int height = this.rowBreaks[rowBreaks.Count - 1] - startposi;

            float leftSpace = this.mediaBox.Height - (this.printArea.Top + this.printArea.Height);

            if (startposi < leftSpace)
            {
                int prerabotat = 0;
                int currentStrNextPage = 0;
                int numberStrOnPage = 0;
                // With room for at least two lines the row is split across pages; otherwise the
                // whole row moves to a new page.
                if (startDraw - returnBy > leftSpace)
                {
                    while (prerabotat < maxNumberLines)
                    {
                        // Lines that fit between startDraw and the margin, truncated: startDraw
                        // 100, leftSpace 36 and 17 per line give 3. The first pass takes that
                        // many, and later passes take what is left, capped at that count.
                        numberStrOnPage = (int)((startDraw - leftSpace) / returnBy);

                        if (prerabotat != 0)
                        {
                            currentStrNextPage = maxNumberLines - prerabotat;
                            if (currentStrNextPage > numberStrOnPage)
                            {
                                currentStrNextPage = numberStrOnPage;
                            }
                        }
                        else
                        {
                            currentStrNextPage = numberStrOnPage;
                        }

                        prerabotat += currentStrNextPage;
                        // SplitRows removes the taken lines from columnValues, so the next pass
                        // gets the lines that follow.
                        List<List<string>> preparedColumns = SplitRows(columnValues, currentStrNextPage);
                        this.writer.GetCurrentPage().DrawRows(preparedColumns, columns, ishead, returnBy, currentStrNextPage * returnBy, backColor, foreColor);
                        if (prerabotat < maxNumberLines)
                        {
                            // The writer's current page changes here, and startDraw is recomputed
                            // from the new page's remaining height.
                            this.writer.StartFirstPage();
                            startDraw = this.writer.GetCurrentPage().GetRemainingHeight() - returnBy;
                        }
                    }
                }
                else
                {
                    // DrawTable runs again on the new page with the original values, so the row is
                    // wrapped afresh there.
                    this.writer.StartFirstPage();
                    this.writer.GetCurrentPage().DrawTable(vals, columns, ishead, backColor, foreColor);
                }
            }
            else
            {
                // For a row that fits, its lower edge is recorded as a row break, the background
                // is filled unless it is White, and the text is drawn with 2 * offsetEm of
                // padding.
                this.AddRowBreak(startposi);
                if (backColor != Color.White)
                {
                    this.content.GetWriter().DrawRectangle(shiftryadka, startposi, this.printArea.Width, height, backColor);
                }

                int columncount = 0;
                foreach (float currWidth in columns.Values)
                {
                    List<string> item = columnValues[columncount];

                    heightPressedLine = 0;
                    for (int i = 0; i < item.Count; i++) //строки, которые попали в значения по ширине колонки
                    {
                        // Empty strings are skipped and do not advance the line position, so the
                        // column's later lines move up into their place.
                        if (!string.IsNullOrEmpty(item[i]))
                        {
                            this.content.GetWriter().DrawText(item[i], (int)(shiftryadka + 2 * offsetEm), (int)(startDraw - heightPressedLine + 2 * offsetEm), myfont, foreColor);
                            heightPressedLine += returnBy;
                        }
                    }

                    shiftryadka += currWidth;
                    columncount++;
                }

                this.currentY += sumHeight;
            }
        }
    }
}
