/*
 * Wraps one executed-query record for display. Most properties pass straight through to the
 * record, but the preview text and the byte size are computed once in the constructor and kept in
 * fields.
 */
using System;
using System.Text.RegularExpressions;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using DevExpress.Mvvm;

namespace Devart.SytaTor.ExecutionHistory
{
	internal class ExecutedQueryInfoViewModel : ViewModelBase
	{
		private readonly IExecutedQueryInfo queryInfo;
		private readonly string previewText;
		private readonly long sizeInBytes;

		public ExecutedQueryInfoViewModel(IExecutedQueryInfo info)
		{
			queryInfo = info;
			// Each run of whitespace, line breaks included, becomes one space, so "SELECT *\r\n
			// FROM t" shows as "SELECT * FROM t". A null or empty preview is stored as an empty
			// string.
			previewText = string.IsNullOrEmpty(QueryInfo.PreviewText) ? string.Empty : Regex.Replace(QueryInfo.PreviewText, @"\s+", " ");
			// Counts two bytes per character, so a query length of 500 gives 1000.
			sizeInBytes = QueryInfo.QueryLength*2;
		}

		public IExecutedQueryInfo QueryInfo { get { return queryInfo; } }
		public ExecutionStatus ExecutionStatus { get { return QueryInfo.ExecutionStatus; } }
		public string PreviewText { get { return previewText; } }
		public long SizeInBytes { get { return sizeInBytes; } }
		public DateTime ExecutedOn { get { return QueryInfo.ExecutedOn; } }
		public TimeSpan Duration { get { return QueryInfo.Duration; } }
		public string File { get { return QueryInfo.File; } }
		public string Server { get { return QueryInfo.Server; } }
		public string Database { get { return QueryInfo.Database; } }
		public string User { get { return QueryInfo.User; } }
		public Guid Provider { get { return QueryInfo.Provider; } }
		public string ConnectionString { get { return QueryInfo.ConnectionString; } }
	}
}
