/*
 * Wraps one executed-query record for display as a view model. The constructor computes a
 * whitespace-collapsed preview and a byte size once. Every other property reads straight through
 * to the wrapped record on each access.
 */
using System;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.SytaTor;
using System.Text.RegularExpressions;
using DevExpress.Mvvm;

namespace ExecutionHistory
{
	internal class ExecutedQueryItem : ViewModelBase
	{
		private readonly IExecutedQueryInfo executedQuery;
		private readonly string textPreview;
		private readonly long sizeInBytes;

		public ExecutedQueryItem(IExecutedQueryInfo executedQuery)
			: base()
		{
				this.executedQuery = executedQuery;
				// A null or empty preview becomes string.Empty. Otherwise each run of whitespace,
				// including line breaks, collapses to one space, so "SELECT *\r\n   FROM t"
				// becomes "SELECT * FROM t" and fits on a single row.
				this.textPreview = string.IsNullOrEmpty(this.GetQueryInfo().PreviewText) ? string.Empty : Regex.Replace(this.GetQueryInfo().PreviewText, @"\s+", " ");
				// The size counts two bytes per unit of query length, so a QueryLength of 500
				// gives 1000.
				this.sizeInBytes = this.GetQueryInfo().QueryLength * 2;
		}

		public IExecutedQueryInfo GetQueryInfo() { return this.executedQuery; }

		public ExecutionStatus ExecutionStatus { get { return this.GetQueryInfo().ExecutionStatus; } }
		public string PreviewText { get { return this.textPreview; } }
		public Int64 SizeInBytes { get { return this.sizeInBytes; } }
		public DateTime ExecutedOn { get { return this.GetQueryInfo().ExecutedOn; } }
		public TimeSpan Duration { get { return this.GetQueryInfo().Duration; } }
		public string File { get { return this.GetQueryInfo().File; } }
		public string Server { get { return this.GetQueryInfo().Server; } }
		public string Database { get { return this.GetQueryInfo().Database; } }
		public string User { get { return this.GetQueryInfo().User; } }
		public Guid Provider { get { return this.GetQueryInfo().Provider; } }
		public string ConnectionString { get { return this.GetQueryInfo().ConnectionString; } }
	}
}
