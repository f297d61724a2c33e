/*
 * Analytics source marked for startup. GetData returns a default struct whose two properties
 * always give "SQL Server" and "SQLComplete".
 */
using Devart.Shell;

namespace Devart.SytaTor.SqlComplete.Integration
{
	[AnalyticsStartupDataSource]
	public class SqlCompleteAnalyticsDataSource : IAnalyticsDataSource
	{
		private struct SqlCompleteProductInfoData
		{
			public string Provider
			{
				get
				{
					return "SQL Server";
				}
			}

			public string Product
			{
				get
				{
					return "SQLComplete";
				}
			}
		}

		public object GetData()
		{
			return default(SqlCompleteAnalyticsDataSource.SqlCompleteProductInfoData);
		}
	}
}
