using System;
using System.Drawing;
using Microsoft.Win32;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
    /// <summary>
	/// Excel import options.
    /// </summary>
    public class ExcelImportOptions : DataImportOptions
    {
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
		/// Contain excel file version.
		/// </summary>
		public ExcelVersion ExcelVersion
		{
			get { return this.excelVersion; }
			set { this.excelVersion = value; }
		}

		/// <summary>
		/// Returns or specifies whether data will be imported to file or exported to table.
		/// </summary>
		[Persistent]
		public DataDirection DataDirection
        {
            get { return this.direction; }
            set { this.direction = value; }
        }

        /// <summary>
        /// Contains bounds of the data.
        /// </summary>
        [Persistent]
        public Rectangle RangeBounds
        {
            get { return this.rangeBounds; }
            set { this.rangeBounds = value; }
        }

        /// <summary>
        /// Contains sheet name.
        /// </summary>
        [Persistent]
        public string SheetName
        {
            get { return this.sheetName; }
            set { this.sheetName = value; }
        }

        /// <summary>
        /// Contains data header location.
        /// </summary>
        [Persistent]
        public HeaderLocation HeaderLocation
        {
            get { return this.headerLocation; }
            set { this.headerLocation = value; }
        }

        /// <summary>
        /// Contains custom data header bounds.
        /// ignore if HeaderLocation is FirstLine
        /// </summary>
        [Persistent]
        public Point HeaderPosition
        {
            get { return this.headerPosition; }
            set { this.headerPosition = value; }
        }

		/// <summary>
		/// Specifies whether importer must auto define data range or use RangeBounds.
		/// </summary>
		[Persistent]
        public bool AutoDetectRange
		{
			get { return this.autoDefine; }
			set { this.autoDefine = value; }
		}

		/// <summary>
		/// When true, empty cells are meant to be read as null rather than as empty strings.
		/// </summary>
		[Persistent]
		public bool ConsiderEmptyAsNull
		{
			get { return this.considerEmptyAsNull; }
			set { this.considerEmptyAsNull = value; }
		}

        /// <summary>
        /// Throws InvalidOperationException, with the failing option's name as the message, for the
        /// first invalid setting found.
        /// </summary>
        public override void CheckOptionsValidity()
        {
            base.CheckOptionsValidity();

            if(string.IsNullOrEmpty(this.fileName))
            {
                throw new InvalidOperationException("fileName");
            }

            // RangeBounds is checked only when auto-detection is off, because otherwise it is not
            // used to find the data.
            if (!this.AutoDetectRange)
            {
                // Zero width or height passes; only negative sizes are rejected.
                if (this.RangeBounds.Width < 0 || this.RangeBounds.Height < 0)
                {
					throw new InvalidOperationException("rangeBounds");
                }
            }

            // Checked even when HeaderLocation makes the position irrelevant, so a negative point
            // always fails validation.
            if (this.headerPosition.X < 0 || this.headerPosition.Y < 0)
            {
				throw new InvalidOperationException("headerPosition");
            }
        }

        /// <summary>
        /// The Excel version field is not marked Persistent, so it is not part of the saved option
        /// set.
        /// </summary>
        private DataDirection direction;
        private Rectangle rangeBounds;
        private string sheetName;
        private HeaderLocation headerLocation;
        private Point headerPosition;
        private string fileName;
        private bool considerEmptyAsNull;
        private ExcelVersion excelVersion;
        /// <summary>
        /// Defaults to true, so RangeBounds is ignored unless a caller turns auto-detection off.
        /// </summary>
        private bool autoDefine = true;
		#endregion
	}
}
