using System;
using System.Text;
using Microsoft.Win32;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
    /// <summary>
	/// Xml import options.
    /// </summary>
    public class XmlImportOptions : DataImportOptions
    {
        #region Constructors

        /// <summary>
        /// Defaults to the system ANSI encoding, so validation passes unless a caller sets the
        /// encoding to null.
        /// </summary>
        public XmlImportOptions()
        {
            this.encoding = Encoding.Default;
        }

        #endregion

        #region Public Properties

        /// <summary>
		/// Specifies the file to import from.
        /// </summary>
        [Persistent]
        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }
        /// <summary>
		/// Specifies the file encoding.
        /// </summary>
        [Persistent]
        public Encoding Encoding
        {
            get { return this.encoding; }
            set { this.encoding = value; }
        }

		/// <summary>
		/// Specifies the source tablerow tag.
		/// </summary>
		[Persistent]
		public string TableRowTagName
		{
			// Names the element that marks one table row; it is not checked in
			// CheckOptionsValidity.
			get { return this.tableRowTagName; }
			set { this.tableRowTagName = value; }
		}

		/// <summary>
		/// Specifies whether to import attributes as a columns of data files.
		/// </summary>
		[Persistent]
		public bool ReadAttributes
		{
			get { return this.readAttributes; }
			set { this.readAttributes = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Requires a file name and a non-null encoding; TableRowTagName is not validated here.
		/// </summary>
		public override void CheckOptionsValidity()
        {
            base.CheckOptionsValidity();

            if(string.IsNullOrEmpty(this.fileName))
            {
                throw new InvalidOperationException("fileName");
            }
			if (this.encoding == null)
			{
				throw new InvalidOperationException("encoding");
			}
        }

		#endregion

		#region Private Fields

		private string fileName;
		private string tableRowTagName;
		private Encoding encoding;
		/// <summary>
		/// Attributes are imported as columns by default.
		/// </summary>
		private bool readAttributes = true;

		#endregion
	}
}
