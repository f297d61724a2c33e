using System;
using System.Drawing;
using Microsoft.Win32;
using Devart.Shell;

namespace DataImportWizards
{
    /// <summary>
    /// Mirrors the Excel options, but the source is identified by spreadsheet id and sheet rather
    /// than by a file name.
    /// </summary>
    internal class GoogleSheetsImportOptions : Devart.SytaTor.DataImport.DataImportOptions
    {
		#region Public Properties

		/// <summary>
		/// Contains the client id.
		/// </summary>
		[Persistent]
        public string ClientId
		{
			// Not checked in CheckOptionsValidity; only SpreadsheetId is required.
			get { return this.clientId; }
			set { this.clientId = value; }
		}

        /// <summary>
        /// Google spreadsheets id.
        /// </summary>
        [Persistent]
        public string SpreadsheetId
        {
            get { return this.m_spreadsheetId; }
            set { this.m_spreadsheetId = value; }
        }

        /// <summary>
        /// Sheet id.
        /// </summary>
        [Persistent]
        public int SheetId
        {
            // Defaults to -1 (see the field) until a sheet is chosen.
            get { return this.m_sheetId; }
            set { this.m_sheetId = value; }
        }

        /// <summary>
        /// Sheet name.
        /// </summary>
        [Persistent]
        public string SheetName
        {
            get { return this.m_sheetName; }
            set { this.m_sheetName = value; }
        }

        /// <summary>
        /// Returns or specifies whether data will be imported to file or exported to table.
        /// </summary>
        [Persistent]
        public Devart.SytaTor.DataImport.DataDirection Direction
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
        /// Contains data header location.
        /// </summary>
        [Persistent]
        public Devart.SytaTor.DataImport.HeaderLocation HeaderPlacement
        {
            // Backed by the same kind of HeaderLocation value that the Excel options expose as
            // HeaderLocation.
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

        #endregion

        #region Public Methods

        /// <summary>
        /// Throws InvalidOperationException naming the first property that fails: an empty
        /// SpreadsheetId, a negative range size when not auto-detecting, or a negative header
        /// position.
        /// </summary>
        public override void CheckOptionsValidity()
        {
            base.CheckOptionsValidity();

            if (string.IsNullOrEmpty(this.SpreadsheetId))
            {
                throw new InvalidOperationException("SpreadsheetId");
            }

			// RangeBounds matters only when the range is not auto-detected, so it is validated
			// only then.
			if (!this.AutoDetectRange)
			{
				if (this.RangeBounds.Width < 0 || this.RangeBounds.Height < 0)
				{
					throw new InvalidOperationException("RangeBounds");
				}
			}

			// Always validated, even when the header is on the first line and this position is
			// otherwise ignored.
			if (this.HeaderPosition.X < 0 || this.HeaderPosition.Y < 0)
            {
                throw new InvalidOperationException("HeaderPosition");
            }
        }

        #endregion

        #region Private Fields

        private string clientId;
        private string m_spreadsheetId;
        private string m_sheetName;
        private Devart.SytaTor.DataImport.DataDirection direction;
        private Rectangle rangeBounds;
        private Devart.SytaTor.DataImport.HeaderLocation headerLocation;
        private Point headerPosition;
        /// <summary>
        /// -1 marks that no sheet has been picked yet, since valid sheet ids are not negative.
        /// </summary>
        private int m_sheetId = -1;
        /// <summary>
        /// Auto-detection is on by default, so RangeBounds is ignored until it is turned off.
        /// </summary>
        private bool autoDefine = true;
		#endregion
	}
}
