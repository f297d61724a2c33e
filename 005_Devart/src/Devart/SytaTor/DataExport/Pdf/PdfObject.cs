using System.Globalization;
using System.IO;

namespace Devart.SytaTor.DataExport.Pdf
{
	/// <summary>
	/// Base for numbered PDF objects; subclasses wrap their body between WriteBegin and WriteEnd,
	/// and the opening and closing dictionary markers are written only when Type is set.
	/// </summary>
	internal abstract class PdfObject
	{
		private int _index;
		private string _type;
		private string _comment;
		private long _offset;

		public int Index{
			get{ return _index; }
			set{ _index = value; }
		}

		public string Type{
			get{ return _type; }
			set{ _type = value; }
		}

		public long Offset{
			get{ return _offset; }
			set{ _offset = value; }
		}

		public string Comment{
			set{ _comment = value; }
		}

		protected void WriteBegin(StreamWriter writer)
		{
			// The flush is needed so that the base stream length includes everything written
			// before this object.
			writer.Flush();
			
			// The offset is where the object's header starts, so it is only meaningful when
			// writing appends at the end of the stream.
			Offset = writer.BaseStream.Length;
			writer.WriteLine( string.Format(CultureInfo.InvariantCulture,
                "{0} 0 {1}", Index, PdfConfigRes.ObjectBegin) );
			if(!string.IsNullOrEmpty(Type))
				writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                    , "<< {0} {1}", PdfConfigRes.ObjectType, Type) );
		}

		protected void WriteEnd(StreamWriter writer)
		{
			if(!string.IsNullOrEmpty(Type))
				writer.WriteLine(">>");
			writer.WriteLine(PdfConfigRes.ObjectEnd);
		}

        public abstract void Write(StreamWriter writer);
	}
}
