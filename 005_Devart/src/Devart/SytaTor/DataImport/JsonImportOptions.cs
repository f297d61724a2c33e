/*
 * Holds JSON import settings: a persistent file name and a text encoding that starts as
 * Encoding.Default. The Encoding setter accepts null, so a null or empty value is only rejected
 * later. CheckOptionsValidity adds two checks to the base rules: a non-empty file name and a
 * non-null encoding.
 */
using System;
using System.Text;
using Microsoft.Win32;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Json import options.
	/// </summary>
	public class JsonImportOptions : DataImportOptions
	{
		#region Constructors

		public JsonImportOptions()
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

		#endregion

		#region Public Methods
        public override void CheckOptionsValidity()
        {
            base.CheckOptionsValidity();

            if (string.IsNullOrEmpty(this.FileName))
            {
                throw new InvalidOperationException("fileName");
            }

            // Catches a null assigned through the Encoding setter after construction.
            if (this.encoding == null)
            {
                throw new InvalidOperationException("encoding");
            }
        }
        #endregion

		#region Private Fields

		private string fileName;
		private Encoding encoding;

		#endregion
    }
}
