/*
 * Holds the five document metadata strings and writes them as one PDF dictionary object. The
 * constructor copies them from an export DocumentInfo, and the setters can replace them
 * afterwards. WriteContent reads the fields only when it runs and skips any field that is null or
 * empty. When all five are empty it writes nothing at all, not even the object header and footer.
 */
using Devart.SytaTor.DataExport;
using System.IO;

#nullable enable
namespace DataImportWizards
{
    internal class PdfDocumentInfo : PdfObject
    {
        private string title;
        private string author;
        private string subject;
        private string creator;
        private string producer;

        /// <summary>
        /// The values are copied once, so later changes to info are not seen here. A null info
        /// throws NullReferenceException on the first property read.
        /// </summary>
        public PdfDocumentInfo(DocumentInfo info)
        {
            this.title = info.Title;
            this.author = info.Author;
            this.subject = info.Subject;
            this.creator = info.Creator;
            this.producer = info.Producer;
        }

        public string GetTitle()
        {
            return this.title;
        }

        public void SetTitle(string value)
        {
            this.title = value;
        }

        public string GetSubject()
        {
            return this.subject;
        }

        public void SetSubject(string value)
        {
            this.subject = value;
        }

        public string GetAuthor()
        {
            return this.author;
        }

        public void SetAuthor(string value)
        {
            this.author = value;
        }

        public string GetCreator()
        {
            return this.creator;
        }

        public void SetCreator(string value)
        {
            this.creator = value;
        }

        public string GetProducer()
        {
            return this.producer;
        }

        public void SetProducer(string value)
        {
            this.producer = value;
        }

        /// <summary>
        /// True only when all five fields are null or "". WriteContent uses this to suppress the
        /// whole object.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(this.title) && string.IsNullOrEmpty(this.author) && string.IsNullOrEmpty(this.creator) && string.IsNullOrEmpty(this.producer) && string.IsNullOrEmpty(this.subject);
        }

        /// <summary>
        /// Values are placed inside PDF literal strings with backslashes and parentheses
        /// escaped.
        /// </summary>
        public override void WriteContent(StreamWriter sw)
        {
            // Returning before WriteHeader means no object frame is written either, not just an
            // empty dictionary.
            if (this.IsEmpty())
                return;
            this.WriteHeader(sw);
            sw.WriteLine("<<");
            // Keys always come out in the fixed order Title, Author, Creator, Producer, Subject,
            // whatever order the setters were called in.
            if (!string.IsNullOrEmpty(this.title))
                sw.WriteLine("/Title ({0})", (object)EscapeLiteral(this.title));
            if (!string.IsNullOrEmpty(this.author))
                sw.WriteLine("/Author ({0})", (object)EscapeLiteral(this.author));
            if (!string.IsNullOrEmpty(this.creator))
                sw.WriteLine("/Creator ({0})", (object)EscapeLiteral(this.creator));
            if (!string.IsNullOrEmpty(this.producer))
                sw.WriteLine("/Producer ({0})", (object)EscapeLiteral(this.producer));
            if (!string.IsNullOrEmpty(this.subject))
                sw.WriteLine("/Subject ({0})", (object)EscapeLiteral(this.subject));
            sw.WriteLine(">>");
            this.WriteFooter(sw);
        }

        /// <summary>
        /// The backslash is replaced first so that the backslashes added for parentheses are not
        /// doubled again. Example: a(b)\c becomes a(b)\\c, then a\(b)\\c, then a\(b\)\\c.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }
}
