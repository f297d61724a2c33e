namespace Devart.SytaTor.DataExport.Pdf
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	
	/// <summary>
	/// List of the pdf pages objects.
	/// </summary>
	internal class PdfPages : PdfObject
	{
		private List<PdfPage > _list;
		/// <summary>
		/// Creates a new instance of <see cref="PdfPages" />.
		/// </summary>
		public PdfPages()
		{
			this.Comment = "Pdf pages";
			this.Type = PdfConfigRes.TypePages;
			_list = new List<PdfPage >();
		}
	    /// <summary>
        /// Gets the count of the objects in the list.
        /// </summary>
		public int Count
		{
			get{return _list.Count;}
		}
        /// <summary>
        /// Gets pdf page by number.
        /// </summary>
		public PdfPage  this[int pos]
		{
			get{return _list[pos];}
		}
        	  
		/// <summary>
		/// Writes an object to the specified stream.
		/// </summary>
		/// <param name="writer">The stream writer, to which the object is written.</param>
		public override void Write(StreamWriter writer)
		{
			this.WriteBegin(writer);
			// The page count written here must match the number of kid references that follow.
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture,"{0} {1}", PdfConfigRes.PagesCount , this._list.Count));
			writer.Write(string.Format(CultureInfo.InvariantCulture,"{0} [",PdfConfigRes.PagesKids));
			for(int i = 0; i < Count; i++)
			{
				// Only placeholder {1} is used; argument {0} is ignored, so each kid is written as
				// "N 0 R".
				writer.Write(string.Format(CultureInfo.InvariantCulture,"{1} 0 R ",PdfConfigRes.PagesKids, this[i].Index));
			}
			writer.WriteLine("]");
			this.WriteEnd(writer);
		}
	   /// <summary>
		/// Adds the <see cref="PdfPage" /> pdf page object to the collection.
		/// </summary>
		/// <param name="page">Pdf page <see cref="PdfPage" /> object.</param>
		public void Add(PdfPage page)
		{
			this._list.Add(page);
		}
	}
}
