namespace Devart.SytaTor.DataExport.Pdf
{
	using System;
	using System.Globalization;
	using System.IO;
	/// <summary>
	/// Provide stream for writer the structured text and info into the pdf document.
	/// </summary>
	internal class PdfStream : PdfObject
	{
		private PdfGraphics _graphics;
		private PdfValue _length;
		/// <summary>
		/// Creates a new instance of PdfStream.
		/// </summary>
		public PdfStream() : base()
		{
			
		}
		/// <summary>
		/// Creates a new instance of PdfStream with specified values .
		/// </summary>
		/// <param name="Index"> The index of the current object in crossreference table.</param>
		/// <param name="writer"> The stream writer for write files </param>
		public PdfStream(int Index, StreamWriter writer) 
		{
			this.Index = Index;
			this._graphics = new PdfGraphics(writer);
		}
        /// <summary>
		/// Gets the<see cref="PdfGraphics"/> object.
		/// </summary>
		public PdfGraphics Graphics
		{
			get {return this._graphics;}
		}
        /// <summary>
		/// Gets or sets the stream length.
		/// </summary>
		public PdfValue StreamLength
		{
			get {return this._length;}
			set {this._length = value;}
		}
		/// <summary>
		/// Writes an object to the specified stream.
		/// </summary>
		/// <param name="writer">The stream writer, to which the object is written.</param>
		public override void Write(StreamWriter writer)
		{
			// Intentionally empty; the stream is written through WriteStreamBegin and
			// WriteStreamEnd instead.
			;
		}
		/// <summary>
		/// Writes strem begin attributes.
		/// </summary>
		/// <param name="writer">The stream writer to which the object is written.</param>
		public void WriteStreamBegin(StreamWriter writer)
		{
			// Records the byte position where the object starts, for the cross-reference table,
			// after flushing what is buffered.
			writer.Flush();
			this.Offset = writer.BaseStream.Length;
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} 0 {1}" , this.Index ,PdfConfigRes.ObjectBegin));
			// The length is an indirect reference because the size is not known until the content
			// has been written.
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "<< {0} {1} 0 R >>", PdfConfigRes.StreamLength,this._length.Index));
			writer.WriteLine (PdfConfigRes.StreamBegin);
		}
		/// <summary>
		/// Writes strem end attributes.
		/// </summary>
		/// <param name="writer">The stream writer to which the object is written.</param>
		public void WriteStreamEnd(StreamWriter writer)
		{
			// The length is known only after the content is written, so the value object is
			// written after this stream object.
			this._length.Value = this.Graphics.Length;
			writer.WriteLine (PdfConfigRes.StreamEnd);
			writer.WriteLine (PdfConfigRes.ObjectEnd);
		    this._length.Comment = string.Format(CultureInfo.InvariantCulture,"Page {0} stream length", this.Index);
			this._length.Write(writer);
		}
	}
}
