/*
 * Holds the settings for importing one sheet of a Google Sheets spreadsheet, each exposed as a
 * property marked Persistent over a plain field. CheckOptionsValidity runs the base checks first,
 * then rejects a missing spreadsheet id, a negative range size when the range is set by hand, and
 * a negative header position. Each failure throws InvalidOperationException whose message is the
 * property name.
 */
using System;
using System.Drawing;
using Devart.Shell;
using R = Devart.SytaTor.DataExportImportSR;

namespace Devart.SytaTor.DataImport
{
	internal class GoogleSheetsImportOptions : DataImportOptions
	{
		private string spreadsheetUrl;
		private string spreadsheetId;
		/// <summary>
		/// Starts at -1 and AutoDetectRange starts true; the other fields keep their type defaults.
		/// </summary>
		private int sheetId = -1;
		private string sheetName;
		private DataDirection dataDirection;
		private Rectangle rangeBounds;
		private HeaderLocation headerLocation;
		private Point headerPosition;
		private bool autoDetectRange = true;

		[Persistent]
		public string SpreadsheetUrl
		{
			get { return spreadsheetUrl; }
			set { spreadsheetUrl = value; }
		}

		[Persistent]
		public string SpreadsheetId
		{
			get { return spreadsheetId; }
			set { spreadsheetId = value; }
		}

		[Persistent]
		public int SheetId
		{
			get { return sheetId; }
			set { sheetId = value; }
		}

		[Persistent]
		public string SheetName
		{
			get { return sheetName; }
			set { sheetName = value; }
		}

		[Persistent]
		public DataDirection DataDirection
		{
			get { return dataDirection; }
			set { dataDirection = value; }
		}

		[Persistent]
		public Rectangle RangeBounds
		{
			get { return rangeBounds; }
			set { rangeBounds = value; }
		}

		[Persistent]
		public HeaderLocation HeaderLocation
		{
			get { return headerLocation;}
			set { headerLocation = value; }
		}

		[Persistent]
		public Point HeaderPosition
		{
			get { return headerPosition; }
			set { headerPosition = value; }
		}

		[Persistent]
		public bool AutoDetectRange
		{
			get { return autoDetectRange; }
            set { autoDetectRange = value; }
        }

		public override void CheckOptionsValidity()
		{
			base.CheckOptionsValidity();
			// Only the id is required; SpreadsheetUrl is not checked.
			if (string.IsNullOrEmpty(SpreadsheetId))
				throw new InvalidOperationException("SpreadsheetId");
			// Range bounds are checked only when auto-detection is off, so a width of -1 passes
			// while AutoDetectRange is true.
			if (!AutoDetectRange)
			{
				if (RangeBounds.Width < 0 || RangeBounds.Height < 0)
					throw new InvalidOperationException(nameof(RangeBounds));
			}
			// Checked in every case; the default header position (0, 0) passes.
			if(HeaderPosition.X<0 || HeaderPosition.Y <0)
				throw new InvalidOperationException(nameof(HeaderPosition));
		}
	}
}
