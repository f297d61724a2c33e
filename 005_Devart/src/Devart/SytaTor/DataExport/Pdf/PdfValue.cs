namespace Devart.SytaTor.DataExport.Pdf
{
	using System;
	using System.IO;
	
	/// <summary>
	/// The value is objects for store long docunents values
	/// </summary>
	internal class PdfValue : PdfObject
	{
		private long _value;
		/// <summary>
		/// cretes a new <see cref="PdfValue" />
		/// </summary>
		/// <param name="index"> index of the PdfValue object in crossreference table</param>
		public PdfValue(int index)
		{
			this.Index = index;
		}
		/// <summary>
		/// Sets the long pdf document value.
		/// </summary>
		public long Value
		{
			set {this._value = value;}
		}  
		/// <summary>
		/// Writes an object to the specified stream.
		/// </summary>
		/// <param name="writer">The stream writer, to which the object is written.</param>
		public override void Write(StreamWriter writer)    
		{
			this.WriteBegin(writer);			
			// Written with the current culture; for a long this gives plain digits.
			writer.WriteLine(this._value.ToString());
			this.WriteEnd(writer);
		}
	}
}
