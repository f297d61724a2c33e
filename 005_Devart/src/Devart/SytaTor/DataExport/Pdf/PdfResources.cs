namespace Devart.SytaTor.DataExport.Pdf
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	/// <summary>
	///   Container for pdf fonts
	/// </summary>
	internal class PdfResources : PdfObject
	{
		private List<PdfFont> _fonts;
		/// <summary>
		/// Creates a new instance of PdfResources.
		/// </summary>
		public PdfResources()
		{
			this.Comment = "Pdf resources";
			this._fonts = new List<PdfFont>();
		}
	   /// <summary>
	   /// Gets the <see cref="PdfFont" /> object by index.
	   /// </summary>
		public PdfFont this[int pos]
		{
			get{return _fonts[pos];}
		}
	   /// <summary>
	    /// Gets the count of the list of fonts.
	    /// </summary>
		public int FontsCount
		{
			get{return _fonts.Count;}
		}
        /// <summary>
	    /// Adds <see cref="PdfFont" /> object to the list.
		/// </summary>
		/// <param name="font">The <see cref="PdfFont" /> object.</param>
		public void AddFont(PdfFont font)
		{
			this._fonts.Add(font);
		}
	    /// <summary>
		/// Writes an object to the specified stream.
		/// </summary>
		/// <param name="writer">The stream writer, to which the object is written.</param>
		public override void Write(StreamWriter writer)
		{
			this.WriteBegin(writer);			
			writer.WriteLine("<<");
			writer.Write(string.Format(CultureInfo.InvariantCulture,"{0} <<",PdfConfigRes.TypeFont));
			for(int i = 0; i < this._fonts.Count; i++)
			{
				// Each font goes in the Font dictionary under its own name, pointing to the font's
				// object number.
				writer.Write(string.Format(CultureInfo.InvariantCulture,"/{0} {1} 0 R ",this[i].Name, this[i].Index));
			}
			writer.WriteLine(">>");
			// Closes the resources dictionary that was opened on the line "<<" above.
			writer.WriteLine("/ProcSet [ /PDF /Text ] >>");
			this.WriteEnd(writer);
		}
	}
}
