/*
 * Drives the PDF export for one table. The constructor writes the file header. AddPage closes the
 * previous page's content stream and opens the next. EndDocument finishes the last page and writes
 * every remaining object, the cross-reference table and the trailer. Column widths are computed
 * once, when the first page is added, from the page size, margins and measured fonts, and every
 * page shares that width map. Object numbers come from one counter, so the order of GetNewIndex
 * calls in AddPage and EndDocument fixes each object's number and must match the order GetXRef
 * lists offsets. AddPage must run at least once before EndDocument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Globalization;
using System.Drawing.Drawing2D;

namespace Devart.SytaTor.DataExport.Pdf
{
    /// <summary>
    /// Writes one PDF file in a single pass: page content streams go out as rows arrive, and the
    /// shared objects (outlines, fonts, resources, page tree, pages, catalog, info) are written
    /// only in EndDocument, after every page exists.
    /// </summary>
    internal class PdfDocument
    {
        private StreamWriter _writer;

        private PdfCatalog _catalog;
        private PdfPage _currentPage;
        private PdfResources _resources;
        private PdfOptions _pageOptions;

        private MetaData _metaData;
        private DataExportTableMap _columns;
        private Dictionary<ColumnInfo, float> _columnWidths;
        private CultureInfo _cultureInfo;
        private PdfDocumentInfo _docInfo;
        /// <summary>
        /// Last object number handed out; it starts at 0 so the first object is number 1, leaving 0
        /// for the free entry XRef writes.
        /// </summary>
        private int _objectCounter = 0;
        /// <summary>
        /// Set once the table caption has been drawn on the first page; later pages repeat the
        /// caption only while this is true.
        /// </summary>
        private bool _printingRows = false;
        /// <summary>
        /// Set when EndDocument starts, so a page added from then on gets no repeated caption.
        /// </summary>
        private bool _endingDocument = false;

        public PdfDocument(StreamWriter writer, PdfOptions options, PdfExport export, CultureInfo cultureInfo)
        {
            _pageOptions = options;
            _writer = writer;
            _metaData = export.MetaData;
            _columns = export.Columns;
            _cultureInfo = cultureInfo;
            _docInfo = new PdfDocumentInfo(options.DocumentInfo);

            _resources = new PdfResources();
            _catalog = new PdfCatalog();

            // The header goes out at construction, before any page, so creating this object
            // already writes to the stream.
            _writer.WriteLine(PdfConfigRes.PdfBegin);
        }

        public CultureInfo CultureInfo
        {
            get
            {
                return _cultureInfo;
            }
        }

        internal MetaData MetaData
        {
            get
            {
                return _metaData;
            }
        }

        internal DataExportTableMap Columns
        {
            get
            {
                return _columns;
            }
        }

        public PdfResources Resources
        {
            get
            {
                return _resources;
            }
        }


        public PdfPage Page
        {
            get
            {
                return _currentPage;
            }
        }

        public PdfOptions Options
        {
            get
            {
                return _pageOptions;
            }
        }

        public Dictionary<ColumnInfo, float> ColumnWidths
        {
            get
            {
                return _columnWidths;
            }
        }

        public PdfDocumentInfo DocumentInfo
        {
            get
            {
                return _docInfo;
            }
        }

        private int GetNewIndex()
        {
            // Pre-increment gives numbers 1, 2, 3 in call order.
            _objectCounter++;
            return _objectCounter;
        }

        internal void EndCurrentPage()
        {
            // There is nothing to close before the first AddPage.
            if (_currentPage == null)
                return;

            // Grid and border lines are drawn after all rows and before the stream end, so they
            // land inside this page's content stream.
            _currentPage.DrawTableLines(this.Options.TableStyle, _columnWidths);

            _currentPage.PageContents.WriteStreamEnd(_writer);
        }


        private float GetMaxColumnWidth(ColumnInfo col)
        {
            // Picks a sample value whose printed form sets the data width: Int16 measures "-32768"
            // and Int32 measures "-2147483648", while types not listed keep 0 and measure "0".
            object objMaxVal = 0;
            if (col.DataType == typeof(Char))
                objMaxVal = Int16.MinValue;
            if (col.DataType == typeof(Byte))
                objMaxVal = Int16.MinValue;
            if (col.DataType == typeof(Int16))
                objMaxVal = Int16.MinValue;
            else if (col.DataType == typeof(Int32))
                objMaxVal = Int32.MinValue;
            else if (col.DataType == typeof(Int64))
                objMaxVal = Int32.MinValue;
            else if (col.DataType == typeof(Decimal))
                objMaxVal = Int32.MinValue;
            else if (col.DataType == typeof(Single))
                objMaxVal = Single.MinValue;
            else if (col.DataType == typeof(Double))
                objMaxVal = Double.MinValue;

            float MaxWidth = PdfGraphics.MeasureString(objMaxVal.ToString(), _resources[PdfConfigRes.FontData]).Width;
            float HeaderWidth = PdfGraphics.MeasureString(col.ColumnName, _resources[PdfConfigRes.FontCaption]).Width;

            // Widens the column for a long header: sample 40 and header 100 give 60; sample 40,
            // header 50 and a "W" width of 8 give a gap of 10, under 16, so 56; header 60 leaves
            // 40.
            if (HeaderWidth > MaxWidth * 2)
                MaxWidth += MaxWidth / 2;
            else
                if ((HeaderWidth > MaxWidth) && ((HeaderWidth - MaxWidth) < PdfGraphics.MeasureString("W", _resources[PdfConfigRes.FontData]).Width * 2))
                    MaxWidth += PdfGraphics.MeasureString("W", _resources[PdfConfigRes.FontData]).Width * 2;

            return MaxWidth;
        }

        internal void CalcColumnsWidth()
        {
            float SummColumnsWidth = 0;
            int i;

            // If any non-numeric share falls below this, every column falls back to an equal
            // split.
            const int MinColumnWidth = 20;

            // Usable width is the page width minus the left and right margins, the same box
            // AddPage sets as TrimBox.
            Rectangle trimBox = new Rectangle((int)Options.PageOptions.GetMarginLeftValue(), (int)Options.PageOptions.GetMarginTopValue(),
                (int)(Options.PageOptions.GetWidthValue() - (Options.PageOptions.GetMarginRightValue() + Options.PageOptions.GetMarginLeftValue())),
                (int)(Options.PageOptions.GetHeightValue() - (Options.PageOptions.GetMarginBottomValue() + Options.PageOptions.GetMarginTopValue())));

            int NumericColumnCount = 0;
            _columnWidths = new Dictionary<ColumnInfo, float>(_metaData.Count);
            // First pass: numeric columns get a measured width and their sum is kept, while other
            // columns get a placeholder 0.
            foreach (ColumnInfo col in _metaData)
            {
                if (ColumnInfoCollection.IsNumeric(col.DataType))
                {
                    _columnWidths.Add(col, GetMaxColumnWidth(col));
                    SummColumnsWidth += _columnWidths[col];
                    NumericColumnCount++;
                }
                else
                {
                    _columnWidths.Add(col, 0);
                }
            }

            bool SmallColumnWidth = false;
            // Second pass: non-numeric columns share what is left equally. For example, width 500,
            // numeric sum 100 and 4 non-numeric columns give 100 each. The loop stops at the first
            // share under 20.
            for (i = 0; i < _metaData.Count; i++)
            {
                ColumnInfo col = _metaData[i];
                if (!ColumnInfoCollection.IsNumeric(col.DataType))
                {
                    if (_columnWidths.Count > 0)
                        _columnWidths[col] = (trimBox.Width - SummColumnsWidth) / (_metaData.Count - NumericColumnCount);
                    else
                        _columnWidths[col] = (float)trimBox.Width / _metaData.Count;

                    if (_columnWidths[col] < MinColumnWidth)
                    {
                        SmallColumnWidth = true;
                        break;
                    }
                }
            }

            bool AllColumnsNumeric = NumericColumnCount == _metaData.Count;

            // All-numeric tables, or a too-small share, switch to equal widths and drop the
            // measured ones; for example, 500 over 5 columns gives 100 each.
            if (SmallColumnWidth || AllColumnsNumeric)
            {
                float Width = (float)trimBox.Width / _metaData.Count;
                foreach (ColumnInfo col in _metaData)
                {
                    _columnWidths[col] = Width;
                }
            }
        }

        /// <summary>
        /// Entries are added in object-number order: each page's stream, its length and the page,
        /// then the outlines, fonts, resources, page tree, catalog and info. This order must
        /// match the order of GetNewIndex calls in AddPage and EndDocument.
        /// </summary>
        private XRef GetXRef()
        {
            XRef Ref = new XRef();
            for (int i = 0; i < _catalog.Pages.Count; i++)
            {
                Ref.AddReference(_catalog.Pages[i].PageContents.Offset);
                Ref.AddReference(_catalog.Pages[i].PageContents.StreamLength.Offset);
                Ref.AddReference(_catalog.Pages[i].Offset);
            }

            Ref.AddReference(_catalog.Outlines.Offset);

            for (int i = 0; i < _resources.FontsCount; i++)
                Ref.AddReference(_resources[i].Offset);

            Ref.AddReference(_resources.Offset);
            Ref.AddReference(_catalog.Pages.Offset);
            Ref.AddReference(_catalog.Offset);
            Ref.AddReference(_docInfo.Offset);
            return Ref;
        }

        internal void EndDocument()
        {
            _endingDocument = true;

            // Advances the output position by two footer font sizes before the closing text; size
            // 8 gives 16.
            _currentPage.PageOutputOffset += _resources[PdfConfigRes.FontFooter].Size * 2;
            if (!string.IsNullOrEmpty(this.Options.FooterText))
                this._currentPage.DrawLine(this.Options.FooterText, _resources[PdfConfigRes.FontFooter], this.Options.Paragraph.Color);

            // The last page's stream is closed first, since every object below must come after it
            // in the file.
            EndCurrentPage();

            // Numbers are assigned just before each write, in the order GetXRef lists offsets.
            _catalog.Outlines.Index = GetNewIndex();
            _catalog.Outlines.Write(_writer);

            for (int i = 0; i < _resources.FontsCount; i++)
            {
                _resources[i].Index = GetNewIndex();
                _resources[i].Write(_writer);
            }

            _resources.Index = GetNewIndex();
            _resources.Write(_writer);

            _catalog.Pages.Index = GetNewIndex();
            _catalog.Pages.Write(_writer);

            // Page objects are written only now because they point at the page tree and resources,
            // whose numbers were just assigned; their own numbers were fixed in AddPage.
            for (int i = 0; i < _catalog.Pages.Count; i++)
            {
                _catalog.Pages[i].PageParent = _catalog.Pages.Index;
                _catalog.Pages[i].PageResource = _resources.Index;
                _catalog.Pages[i].Write(_writer);
            }

            _catalog.Index = GetNewIndex();
            _catalog.Write(_writer);

            // An empty info object gets no number and is left out of the trailer.
            if (!_docInfo.IsEmpty)
            {
                _docInfo.Index = GetNewIndex();
                _docInfo.Write(_writer);
            }

            XRef Ref = GetXRef();
            // Writes the xref and trailer; the end marker follows and the writer is closed, so
            // nothing can be written after EndDocument.
            Ref.Write(_writer, _catalog, _docInfo);

            _writer.WriteLine(PdfConfigRes.PdfEnd);
            _writer.Close();
        }

        internal void AddPage()
        {
            // The first call has no page to close and computes column widths instead; later calls
            // end the previous page's stream first.
            bool IsFirstPage = (_currentPage == null);

            if (IsFirstPage)
                CalcColumnsWidth();
            else
                EndCurrentPage();

            // The page number is one more than the pages so far. The stream and length objects
            // take the next two numbers and the page itself the third, the order GetXRef expects.
            PdfPage newPage = new PdfPage(_catalog.Pages.Count + 1, this, _columnWidths);
            newPage.PageContents = new PdfStream(this.GetNewIndex(), _writer);
            newPage.PageContents.StreamLength = new PdfValue(this.GetNewIndex());
            // The stream is opened at once, so this page's content written from here on lands in
            // it.
            newPage.PageContents.WriteStreamBegin(_writer);
            _catalog.Pages.Add(newPage);

            newPage.Index = this.GetNewIndex();

            // The media box is the whole page, with values truncated to whole points.
            newPage.MediaBox = new Rectangle(0, 0, (int)Options.PageOptions.GetWidthValue(), (int)Options.PageOptions.GetHeightValue());

            // table rectangul size (to draw lines)
            newPage.TrimBox = new Rectangle((int)Options.PageOptions.GetMarginLeftValue(), (int)Options.PageOptions.GetMarginTopValue(),
                (int)(Options.PageOptions.GetWidthValue() - (Options.PageOptions.GetMarginRightValue() + Options.PageOptions.GetMarginLeftValue())),
                (int)(Options.PageOptions.GetHeightValue() - (Options.PageOptions.GetMarginBottomValue() + Options.PageOptions.GetMarginTopValue())));

            _currentPage = newPage;
            // Page footer and header go into the stream before any table content.
            _currentPage.PageContents.Graphics.DrawFooter(Options.PageOptions.PageFooter, _resources[PdfConfigRes.FontPageHeader], _currentPage.TrimBox, _currentPage.PageNumber);
            _currentPage.PageContents.Graphics.DrawHeader(Options.PageOptions.PageHeader, _resources[PdfConfigRes.FontPageFooter], _currentPage.TrimBox, _currentPage.PageNumber);

            // Only the first page gets the header text and, if there are columns, the caption;
            // with no columns it returns without drawing a caption or starting rows.
            if (IsFirstPage && Options.TableStyle.PrintHeader)
            {
                PdfFont FontCaption = _resources[PdfConfigRes.FontHeader];
                if (!string.IsNullOrEmpty(Options.HeaderText))
                {
                    _currentPage.PageOutputOffset += FontCaption.Size;
                    _currentPage.DrawLine(Options.HeaderText, FontCaption, Options.Paragraph.Color);
                }

                if (_metaData.Count == 0)
                    return;

                _currentPage.AddY((int)_currentPage.GetPageOutPos());

                _currentPage.DrawTableCaption(_metaData, ColumnWidths, Options.TableStyle);

                _printingRows = true;
                return;
            }

            _currentPage.AddY((int)_currentPage.GetPageOutPos());
            // Later pages repeat the caption only when the options ask for it, the first page's
            // caption was drawn and the document is not ending.
            if (Options.PageOptions.RepeatTableHeader && _printingRows && !_endingDocument)
            {
                _currentPage.DrawTableCaption(_metaData, ColumnWidths, Options.TableStyle);
            }
        }
    }


}
