/*
 * A background operation that prepares table metadata before export. A wizard data source that is
 * a table list is described directly. Otherwise, when the "DataExportLimitedRows" feature is
 * unavailable and the source is a dictionary, a "Data" key builds a query schema. Any other
 * dictionary has its tables parsed again and compared with the existing source. Column mapping is
 * refreshed at the end only when CheckMapping is requested.
 */
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor.DataExport;
using Devart.Shell.Common.AsyncOperation;

namespace Devart.SytaTor.Wizards
{
	internal class DescribeTablesOperation : AsyncOperation
	{
		private DataExportWizard wizard;
		private DataTable readerSchemaTable;

		public DescribeTablesOperation(DataExportWizard wizard) : base((System.ComponentModel.ISynchronizeInvoke)null, true)
		{
			this.wizard = wizard;
		}

		public DataTable ReaderSchemaTable
		{
			get { return readerSchemaTable; }
		}

		protected override void DoWork()
		{
			IList<IDbTable> list = wizard.DataSource as IList<IDbTable>;
			if (list != null)
				wizard.Export.DescribeTables(list, this, false);
			else
			{
				if (!Devart.Shell.ServiceManager.Features.IsAvailable("DataExportLimitedRows"))
				{
					var dict = wizard.Export.DataSource as IDictionary<string, IList<string>>;
					if (dict != null)
					{
						if (dict.ContainsKey("Data"))
						{
							readerSchemaTable = wizard.CreateQueryMapping();
							// This return skips the mapping refresh at the end, so a query source
							// gets only ReaderSchemaTable.
							return;
						}
						else
						{
							List<IDbTable> tables = null;
							string fileName = wizard.FileName;
							try
							{
								tables = wizard.ParseSourceTables();
							}
							finally
							{
								// FileName is restored even if parsing throws, so no change made
								// during ParseSourceTables persists.
								wizard.FileName = fileName;
							}
							bool areDataSourcesDifferent = !Export.AreDataSourcesEqual(tables, dict);
							wizard.Export.SetDataSource(tables, areDataSourcesDifferent);
							// Example: when the parsed tables equal the dictionary source,
							// CheckMapping is set and the check below refreshes the mapping. When
							// they differ, None is set and no refresh happens.
							if (!areDataSourcesDifferent)
								wizard.TableActionsRequired = TableActions.CheckMapping;
							else
								wizard.TableActionsRequired = TableActions.None;
						}
					}
				}
			}
			if ((wizard.TableActionsRequired & TableActions.CheckMapping) == TableActions.CheckMapping)
				wizard.Export.RefreshColumnMapping(null);
		}
	}
}
