/*
 * Holds the title, author, subject, creator and producer copied from a DocumentInfo, and writes
 * them as an information dictionary object. Every null or empty field is left out, and nothing at
 * all is written when all five are null or empty.
 */
using System.IO;

namespace Devart.SytaTor.DataExport.Pdf
{
	internal class PdfDocumentInfo : PdfObject
	{
		private string _title;
		private string _author;
		private string _subject;
		private string _creator;
		private string _producer;

		/// <summary>
		/// docInfo must not be null. Its values are read once here, so later changes to docInfo's
		/// properties do not reach this object.
		/// </summary>
		public PdfDocumentInfo(DocumentInfo docInfo)
		{
			_title = docInfo.Title;
			_author = docInfo.Author;
			_subject = docInfo.Subject;
			_creator = docInfo.Creator;
			_producer = docInfo.Producer;
		}

		public string Title{
			get{ return _title; }
			set{ _title = value; }
		}

		public string Subject{
			get{ return _subject; }
			set{ _subject = value; }
		}

		public string Author{
			get{ return _author; }
			set{ _author = value; }
		}

		public string Creator{
			get{ return _creator; }
			set{ _creator = value; }
		}

		public string Producer{
			get{ return _producer; }
			set{ _producer = value; }
		}

		public bool IsEmpty{
			get{
				return	string.IsNullOrEmpty(_title) &&
						string.IsNullOrEmpty(_author) &&
						string.IsNullOrEmpty(_creator) &&
						string.IsNullOrEmpty(_producer) &&
						string.IsNullOrEmpty(_subject);
			}
		}

        public override void Write(StreamWriter writer)
		{
			// With no field set, no header is written, so Offset keeps whatever value it held
			// before.
			if (IsEmpty)
				return;

			WriteBegin(writer);

			// Type is never set in this class, so WriteBegin and WriteEnd add no dictionary
			// brackets and this method writes its own.
			writer.WriteLine("<<");
			if(!string.IsNullOrEmpty(_title))
				writer.WriteLine("/Title ({0})", _title);
			if(!string.IsNullOrEmpty(_author))
				writer.WriteLine("/Author ({0})", _author);
			if(!string.IsNullOrEmpty(_creator))
				writer.WriteLine("/Creator ({0})", _creator);
			if(!string.IsNullOrEmpty(_producer))
				writer.WriteLine("/Producer ({0})", _producer);
			if(!string.IsNullOrEmpty(_subject))
				writer.WriteLine("/Subject ({0})", _subject);
			writer.WriteLine(">>");

			WriteEnd(writer);
		}
	}
}
