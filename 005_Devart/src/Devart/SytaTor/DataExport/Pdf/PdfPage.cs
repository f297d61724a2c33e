namespace Devart.SytaTor.DataExport.Pdf
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	
	/// <summary>
	/// The page is object for store pdf page params 
	/// </summary>
	internal class PdfPage : PdfObject
	{
		private int _pageNumber;
		private int _pageParent;
		private int _pageResource;
		private Rectangle _mediaBox;
		private Rectangle _trimBox;
		private PdfStream _pageContents;
		private float _pageOutputOffset;
				
		private List<int> _rowsY;
		private PdfDocument _document;
		
		/// <summary>
		/// Creates a new instance of <see cref="PdfPage" /> object.
		/// </summary>
		public PdfPage() : base()
		{
			this.Comment = "Pdf page";
			this.Type = PdfConfigRes.TypePage;
			this._rowsY = new List<int>();
		}
        /// <summary>
		/// Creates a new instance of <see cref="PdfPage" /> object with specified values.
		/// </summary>
		/// <param name="number"> Current page number </param>
		/// <param name="document"> The current <see cref="PdfDocument" /> object</param>
		/// <param name="colWidths"> Dictionary collections with data column widths</param>
		public PdfPage(int number, PdfDocument document, Dictionary<ColumnInfo, float> colWidths) : this()
		{
			this._document = document;
			this._pageNumber = number;
		}
		
		/// <summary>
		/// Gets a collection of the table rows position on current page.
		/// </summary>
		public List<int> RowsY
		{
			get{return this._rowsY;}
		}
        /// <summary>
		/// Gets or sets the output offset on current page.
		/// </summary>
		public float PageOutputOffset
		{
			get {return this._pageOutputOffset;}
			set {this._pageOutputOffset = value;}
		}
        /// <summary>
		/// Gets the current page number.
		/// </summary>
		public int PageNumber
		{
			get{return this._pageNumber;}	
		}
		/// <summary>
		/// Sets the page parent <see cref="PdfPages" /> object.
		/// </summary>
		public int PageParent
		{
			set{this._pageParent = value;}
		}
		
		/// <summary>
		/// Sets the page resources <see cref="PdfResources" /> object.
		/// </summary>
		public int PageResource
		{
			set{this._pageResource = value;}
		}
        /// <summary>
		/// Sets a page size.
		/// </summary>
		public Rectangle MediaBox
		{
			set{this._mediaBox = value;}
		}
	    public Rectangle TrimBox
		{
			get { return _trimBox; }
			set { _trimBox = value; }
		}
		/// <summary>
		/// Gets or sets the page content <see cref="PdfStream" /> object.
		/// </summary>
		public PdfStream PageContents
		{
			get{return this._pageContents;}
			set{this._pageContents = value;}
		}
		
	    /// <summary>
		/// Writes an object to the specified stream.
        /// </summary>
		/// <param name="writer">The stream writer, to which the object is written.</param>
		public override void Write(StreamWriter writer)
		{	
			this.WriteBegin(writer);
			// Indirect references in the form "N 0 R", using generation 0.
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture,"{0} {1} 0 R", PdfConfigRes.PageParent, this._pageParent));
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture,"{0} {1} 0 R",PdfConfigRes.PageResources, this._pageResource));
			// Writes Left, Top, Right, Bottom as the four numbers of the box array.
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1} {2} {3} {4}]", PdfConfigRes.PageMediabox, this._mediaBox.Left, this._mediaBox.Top ,this._mediaBox.Right, this._mediaBox.Bottom));
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture,"{0} [{1} {2} {3} {4}]", PdfConfigRes.PageTrimbox, this._trimBox.Left, this._trimBox.Top, this._trimBox.Right, this._trimBox.Bottom));
			// Requires PageContents to be set before Write, or this throws.
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture,"{0} {1} 0 R",PdfConfigRes.PageContents, this._pageContents.Index));
			this.WriteEnd(writer);
		}
		/// <summary>
		/// Splits the cell string value into substring according to the text returning.
		/// </summary>
		/// <param name="cells">List of string cell values</param>
		/// <param name="lines">Int number of strings for split</param>
		/// <returns>List of List of string values</returns>
		protected static List<List<string>> SplitToRow(List<List<string>> cells, int lines )
		{
			List<List<string>> rowCol = new List<List<string>>(cells.Count);
			List<string> cell = null;
			for(int i = 0; i < cells.Count; i++)
			{
				List<string> list = cells[i];
				cell = new List<string>();
				int col = list.Count;
				for( int j = 0; j < lines; j++)
				{
					// Stops when the cell has run out of lines, so shorter cells give fewer
					// entries.
					if (list.Count == 0 || col - 1 < j) 
					{
						break;
					}
					string column = list[0];
					cell.Add(column);
					// Removes the taken lines from the caller's lists, so each call continues
					// where the last one stopped.
					list.RemoveAt(0);
				}
				rowCol.Add(cell);
			}
			return rowCol;
		}
		/// <summary>
		/// Adds row position to array.
		/// </summary>
		/// <param name="y">The row position .</param>
		internal void AddY(int y)
		{
			this._rowsY.Add(y);
		}
        /// <summary>
		/// Clears the row position to array.
		/// </summary>
		internal void ClearRowsY()
		{
			this._rowsY.Clear();
		}
		/// <summary>
		/// Draws table vertical and horisontal lines.
		/// </summary>
		/// <param name="tabStyle">The <see cref="PdfTableStyle" /> object.</param>
		/// <param name="columnWidths">Table columns collection.</param>
		internal void DrawTableLines(PdfTableStyle tabStyle, Dictionary<ColumnInfo, float> columnWidths)
		{
			this._pageContents.Graphics.DrawHorisontalLines(this._trimBox, tabStyle, this._rowsY);
			this._pageContents.Graphics.DrawVerticalLines(this._trimBox, tabStyle, this._rowsY, columnWidths);
			this._pageContents.Graphics.DrawTableBorder(this._trimBox, tabStyle, this._rowsY, columnWidths);
		}
		/// <summary>
		/// Gets current output position on current page.
		/// </summary>
		/// <returns>Current output position on current page.</returns>
		internal float GetPageOutPos()
		{	
			// PDF user space has its origin at the bottom left, so the output position is measured
			// up from the bottom: media height minus the top margin minus what is already drawn.
			// For example, height 842, top 36 and offset 100 give 706.
			return this._mediaBox.Height - this._trimBox.Top- this._pageOutputOffset;
		}
		
		/// <summary>
		/// Draws the single text line.
		/// </summary>
		/// <param name="str">Text for draw.</param>
		/// <param name="font">The font to use for drawing.</param>
		/// <param name="color">The color of text.</param>
		internal void  DrawLine(string str, PdfFont font, Color color)
		{
			float lineHeight = PdfGraphics.MeasureString("A", font.FontGDI).Height;			
			List<string> strLines =  MiscUtils.SplitLines(str, Graphics.FromHwnd(IntPtr.Zero), font.FontGDI, this._trimBox.Width);	
			// Lowest usable Y, i.e. the bottom edge of the trim box in PDF coordinates. A line
			// that would fall below it moves to a new page.
			float minPos = _mediaBox.Height - (_trimBox.Top + _trimBox.Height); 
			for(int i = 0; i < strLines.Count; i++)
			{
				// Goes through _document.Page rather than this, because AddPage replaces the
				// current page and later lines must land on the new one.
				if(this._document.Page.GetPageOutPos() -lineHeight <minPos )
				{
					// A single stored Y is only the starting edge with no row drawn under it, so
					// it is dropped before the page break.
					if ( this._document.Page.RowsY.Count == 1)
					{
						this._document.Page.ClearRowsY();
					}
					this._document.AddPage();					
					this._document.Page.ClearRowsY();
					// Reserves one line of space at the top of the new page before drawing.
					this._document.Page.PageOutputOffset +=lineHeight;
				}
				// The text is drawn at the position left after the offset has been advanced, so
				// each line starts one line height below the previous one.
				this._document.Page.PageContents.Graphics.DrawString(strLines[i], this._trimBox.Left, (int)_document.Page.GetPageOutPos(),font, color );
				this._document.Page.PageOutputOffset +=lineHeight;
			}
		}
		/// <summary>
		/// Draws the table capthion.
		/// </summary>
		/// <param name="columns">Metadata table columns collection.</param>
		/// <param name="colWidts">Collection of dictionary table columns.</param>
		/// <param name="tabStyle"><see cref="PdfTableStyle" /> object.</param>
		internal void DrawTableCaption(MetaData columns, Dictionary<ColumnInfo,float> colWidts, PdfTableStyle tabStyle)
		{	
			string[] cols = new string[columns.Count];
			int i;
			for (i = 0; i < cols.Length; i++)
			{
				cols[i] = columns[i].ColumnName;
			}	
			object [] res = cols;	
			this.DrawRow(res, colWidts, true, tabStyle.HeaderBackColor, tabStyle.HeaderForeColor);			   
		}
		/// <summary>
		/// Draws the table row with the list of the string parameter.
		/// </summary>
		/// <param name="cells">The row cells list</param>
		/// <param name="columnWidths">Columns collection.</param>
		/// <param name="isCaption">Shows if caption is drawn.</param>
		/// <param name="lineHeight">The line hight.</param>
		/// <param name="rowHeight">The row height.</param>
		/// <param name="backCol">The background color.</param>
		/// <param name="foreCol">The foreground color.</param>
		internal void DrawRow(List<List<string>> cells, Dictionary<ColumnInfo, float> columnWidths, bool isCaption, float lineHeight, float rowHeight, Color backCol, Color foreCol)
		{
			float offsetRow = 0;			
			float startRow = this._trimBox.Left;
			PdfFont font = isCaption ? this._document.Resources[PdfConfigRes.FontCaption] : this._document.Resources[PdfConfigRes.FontData];
			
			// A padding of a quarter of the font size keeps text off the cell borders.
			offsetRow = font.Size/4;
			float currentRow = this.GetPageOutPos()- lineHeight;
			float currentHeight = 0;
			// The row's bottom edge, stored so that DrawTableLines can draw the grid at it.
			int top = (int)(this.GetPageOutPos() - rowHeight); 
			// Precondition: _rowsY holds at least one Y, the bottom of the previous row; the fill
			// height is the gap from that edge down to this row's top.
			int rowHei = this._rowsY[this._rowsY.Count -1] -top;
            this.AddY(top);
			if(backCol != Color.White)
			{
				this._pageContents.Graphics.FillRectangle(startRow, top, this._trimBox.Width, rowHei, backCol);
			}
			int col = 0;
			foreach(float width in columnWidths.Values)
			{
				// Cells are matched to columns by position, so cells must follow the same order as
				// columnWidths.Values.
				List<string> row = cells[col];
				currentHeight =0;
				for(int i = 0; i < row.Count; i++)
				{
					this._pageContents.Graphics.DrawString(row[i],(int)(startRow+offsetRow), (int)(currentRow-currentHeight+offsetRow), font, foreCol);
					currentHeight +=lineHeight;
				}	
				startRow +=width;	
				col++;
			}
			this._pageOutputOffset +=rowHeight;
		}
		/// <summary>
		/// Draws the new row with the text scale.
		/// </summary>
		/// <param name="values">List of cell values</param>
		/// <param name="columnWidths">Collection table columns</param>
		/// <param name="isCaption">Sets if table caption is drawned.</param>
		/// <param name="backColor">Table background color.</param>
		/// <param name="foreColor">Table foreground color.</param>
		internal void DrawRow(object[] values, Dictionary<ColumnInfo, float> columnWidths, bool isCaption, Color backColor, Color foreColor)
		{		
			float startRow = this._trimBox.Left;
			float rowHeight = 0; 
			int lineCounts = 0;
			PdfFont font = isCaption ? this._document.Resources[PdfConfigRes.FontCaption] : this._document.Resources[PdfConfigRes.FontData];
			float offsetRow = 0;
			offsetRow = font.Size/4;
			
			List<List<string>> rows = PdfGraphics.SplitRow(values, 
			                                               columnWidths, 
			                                               font, 
			                                               this._document.Columns,
			                                               isCaption ? null : this._document.MetaData,
			                                               this._document.CultureInfo, 
			                                               out rowHeight, 
			                                               out lineCounts,
			                                               this._document.Columns.Options.BinaryEncoding);

			// Adds the padding above and below the text to the measured height.
			rowHeight += offsetRow*2;
			// Assumes SplitRow reports a nonzero lineCounts; with zero this gives infinity or NaN.
			// Example: a height of 40 over 4 lines gives 10 per line.
			float lineHeight = rowHeight/lineCounts;
			float currentRow = this.GetPageOutPos()- lineHeight;
			float currentHeight = 0;
			
			int top = (int)(this.GetPageOutPos() - rowHeight); 
			int rowHei = this._rowsY[this._rowsY.Count -1] -top;
			float minPos = _mediaBox.Height - (_trimBox.Top+_trimBox.Height);
			// The row does not fit above the bottom margin, so it is either split across pages or
			// moved whole to the next page.
			if(top <minPos )
			{	
				int linePage = 0;
				int lineCur = 0;
				int space = 0;
				// The row is split only if at least one line still fits on this page. Otherwise
				// the whole row is redrawn on a new page.
				if(currentRow-lineHeight >minPos)
				{				
					while(linePage < lineCounts)
					{
						// Number of whole lines that fit between the current line and the bottom
						// margin. Example: (300 - 36) / 12 = 22.
						space = (int)((currentRow-minPos)/lineHeight);
						if(linePage != 0 )
						{
							// After the first piece, the lines that remain are capped by the free
							// space on the fresh page.
							lineCur = lineCounts - linePage;
							if(lineCur >space)
							{
								lineCur = space;
							}
						}
						else 
						{
							lineCur =space;
						}
						linePage +=lineCur;
						// SplitToRow takes lines out of the rows lists, so each pass moves on
						// through the remaining text.
						List<List<string>> subCol =SplitToRow(rows, lineCur );
						// Goes through _document.Page, because after AddPage this object is no
						// longer the current page.
						_document.Page.DrawRow(subCol, columnWidths, isCaption, lineHeight, lineCur*lineHeight, backColor, foreColor);
						if( linePage < lineCounts )
						{
							_document.AddPage();
							currentRow = _document.Page.GetPageOutPos()- lineHeight;
						}					
					} 	
					return;
				}
				this._document.AddPage();
				// Recursion on the new page. The row must fit an empty page or be split there, or
				// the recursion does not end.
				this._document.Page.DrawRow(values, columnWidths, isCaption, backColor, foreColor );
				return;
			}
			
			this.AddY(top);	
			if(backColor != Color.White)
			{
				this._pageContents.Graphics.FillRectangle(startRow, top, this._trimBox.Width, rowHei, backColor);
			}
			int col = 0;
			foreach(float width in columnWidths.Values)
			{
				List<string> row = rows[col];
				currentHeight =0;
				for(int i = 0; i < row.Count; i++)
				{
					// Empty line entries are skipped and do not take vertical space.
					if(!string.IsNullOrEmpty(row[i]))
					{
						this._pageContents.Graphics.DrawString(row[i],(int)(startRow+ 2*offsetRow ), (int)(currentRow-currentHeight+2*offsetRow),font, foreColor);
					    currentHeight +=lineHeight;
					}
				}	
				startRow +=width;	
				col++;
			}
			this._pageOutputOffset +=rowHeight;			
		}
		
		
	}
}
