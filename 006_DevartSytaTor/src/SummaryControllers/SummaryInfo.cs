/*
 * Result of one summary request. It carries the requested summary flags, the owning database name
 * when known, and whichever of text, data table and properties were filled. Only the table is
 * reference-tracked through SytaTorUtils.
 */
using System;
using System.Data;

namespace Devart.SytaTor.SummaryControllers
{
	/// <summary>
	/// Holds a reference on its DataTable through SytaTorUtils and releases it on replacement or
	/// Dispose.
	/// </summary>
	public class SummaryInfo: ISummaryInfo, IDisposable
	{
		private SummaryTypes summaryType;
		private ISummaryProperties properties;
		private DataTable data;
		private string text;
		private string databaseName;

		public SummaryInfo(SummaryTypes summaryType)
		{
			this.summaryType = summaryType;
		}

		public string DatabaseName
		{
			get { return this.databaseName; }
			// Only code in this assembly sets it; GetSummaryInfoPrivate fills it for database
			// objects.
			internal set { this.databaseName = value; }
		}

		public SummaryTypes SummaryType
		{
			get { return this.summaryType; }
		}

		public ISummaryProperties Properties
		{
			get { return this.properties; }
			set { this.properties = value; }
		}

		public DataTable Data
		{
			get { return this.data; }
			set
			{
				// Assigning the same table again does nothing, so its reference is not added
				// twice. A new table releases the old one first, and assigning null only releases.
				if (this.data != value)
				{
					if (this.data != null)
						SytaTorUtils.ReleaseDataTable(this.data, this);
					this.data = value;
					if (this.data != null)
						SytaTorUtils.AddReferenceToDataTable(this.data, this);
				}
			}
		}

		public string Text
		{
			get { return this.text; }
			set { this.text = value; }
		}

		public void Dispose()
		{
			// Releases only the table; the text and properties are left as they are.
			if (this.data != null)
				SytaTorUtils.ReleaseDataTable(this.data, this);
		}
	}
}
