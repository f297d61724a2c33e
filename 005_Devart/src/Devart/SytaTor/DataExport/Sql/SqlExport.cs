/*
 * Writes exported rows as a SQL DML script through a provider-specific script builder. BeginExport
 * turns the export columns into DmlColumnInfo entries, opens a file writer when needed, and starts
 * the script and the DML block. RowExport passes each row to the builder, and EndExport ends the
 * block. DestinationSequence lets several exports share one script: the first, or a standalone
 * one, writes the header and begins the script, and the last, or a standalone one, ends it.
 * ConnectionSupport must be set before BeginExport, because the builder and the name converter are
 * resolved from its provider's container.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;

using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Sql
{
	public class SqlExport : ExportBase<SqlExportOptionGroup>
	{
		private IScriptBuilder _scriptBuilder = null;
		private DmlParameters _parameters;
		private DmlColumnInfo[] _columns;
		private IDataConnectionSupport _connectionSupport;

		protected override bool ForceProviderSpecificFetchType{
			get { return true;}
		}
		
		public IDataConnectionSupport ConnectionSupport
		{
			get {return _connectionSupport;}
			set {_connectionSupport = value;}
		}

		/// <summary>
		/// Resolved lazily from the provider's container and cached. Setting the field to null
		/// makes the next access resolve a fresh builder.
		/// </summary>
		IScriptBuilder ScriptBuilder
		{
			get
			{
				if(_scriptBuilder == null)
				{
					_scriptBuilder = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<IScriptBuilder>("ScriptBuilder");
				}
				return _scriptBuilder;
			}
		}
		protected override void GetMetaData(bool forceKeyColumns)
		{
			// For any DML type other than Insert, key columns are requested even if the caller did
			// not ask for them.
			base.GetMetaData(forceKeyColumns || (Options.ExportType != DmlType.Insert));
		}
		protected override void BeginExport()
		{
			_parameters = new DmlParameters(Options.TargetTableName);
			IList<DataExportColumnInfo> unmappedColumns = null;
			// Only unmapped not-null columns marked for export are collected. The list stays null
			// when there are none.
			foreach(DataExportColumnInfo column in Columns.UnmappedNotNullColumns)
			{
				if(column.Export)
				{
					if(unmappedColumns == null)
					{
						unmappedColumns = new List<DataExportColumnInfo>();
					}
					unmappedColumns.Add(column);
				}
			}

			int unmappedCount = unmappedColumns == null ? 0 : unmappedColumns.Count;
			// Mapped columns come first, then unmapped ones. For example, 3 mapped and 2 unmapped
			// give 5 entries, and entries 3 and 4 take unmappedColumns[0] and [1].
			_columns = new DmlColumnInfo[MetaData.Count + unmappedCount];
			_parameters.ObjectColumnsCount = _columns.Length;

			var nameErs = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>(); 
			for(int i = 0; i < _columns.Length; i++)
			{
				DmlColumnInfo newColumn = null;

				if(i < MetaData.Count)
				{
					ColumnInfo columnInfo = MetaData[i];
					DataColumnMapping mapping = MetaData[columnInfo];
					
					// Names pass through the provider's converter. A mapped column gets a single
					// null value, and key columns are marked conditional.
					newColumn = new DmlColumnInfo(nameErs.Validate(mapping.ExportColumnName, ValidateOptions.AppendZeroToFinish | ValidateOptions.Concat), columnInfo.ColumnTypeName, columnInfo.ColumnTypeName ,new System.Collections.ArrayList(){null});
					newColumn.ColumnPrecision = columnInfo.NumericPrecision;
					newColumn.ColumnLength = columnInfo.ColumnSize;
					newColumn.ColumnScale = columnInfo.NumericScale;
					if(mapping.IsKey)
					{
						newColumn.IsConditional = true;
					}
				}
				else
				{
					DataExportColumnInfo unmappedColumn = unmappedColumns[i - this.MetaData.Count];
					// An unmapped column carries its default value as its only value.
					newColumn = new DmlColumnInfo(nameErs.Validate(unmappedColumn.ColumnName, ValidateOptions.AppendZeroToFinish | ValidateOptions.Concat), unmappedColumn.ColumnTypeName, unmappedColumn.ColumnTypeName, new System.Collections.ArrayList(){unmappedColumn.DefaultValue});
					newColumn.ColumnPrecision = unmappedColumn.NumericPrecision;
					newColumn.ColumnLength = unmappedColumn.ColumnSize;
					newColumn.ColumnScale = unmappedColumn.NumericScale;
				}

				newColumn.ColumnIndex = i;
				_columns[i] = newColumn;
			}

			// Only a file destination gets a new writer here, opened with Options.Encoding or the
			// system default. Only that writer is closed in EndExport.
			if (DestinationType == ExportDestinationType.FileName)
			{
				destinationWriter = new StreamWriter((string)Destination, false, Options.Encoding == null ? Encoding.Default : Options.Encoding);
			}

			if ((DestinationSequence & DestinationSequence.First) != 0 || DestinationSequence == DestinationSequence.None)
			{
				if (Options.GenerateScriptHeader)
				{
					string header = SytaTorUtils.GenerateScriptHeader(ConnectionSupport,false);
					if (!string.IsNullOrEmpty(header))
					{	
						destinationWriter.Write(header);
					}
				}

				// Dropping the cached builder gives each new script a fresh one bound to the
				// current writer and options.
				_scriptBuilder = null;
				ScriptBuilder.Output = destinationWriter;
				ScriptBuilder.Options = Options;
				ScriptBuilder.BeginScript(ScriptType.DMLScript, ConnectionSupport.ServerInformation, true);
				ScriptBuilder.BuildNewLine();
			}
			DataTable schemaTable = null;
			// The schema comes from the reader when the source is an IDataReader, and otherwise
			// from the DataTable.
			IDataReader reader = DataSource as IDataReader;
			
			if (reader != null)
			{
				schemaTable = reader.GetSchemaTable();
			}
			else
			{
				schemaTable = (DataSource as DataTable).GetInfo().Schema;
			}

			if ((DestinationSequence & DestinationSequence.First) != 0 || DestinationSequence == DestinationSequence.None)
			{
				ScriptBuilder.BeginDmlForObject(Options.ExportType, _parameters, _columns, schemaTable);
			}
			else if ((DestinationSequence & DestinationSequence.Next) != 0 || (DestinationSequence & DestinationSequence.Last) != 0)
			{
				// A follow-up part of a shared script is separated from the previous block by a
				// new line.
				ScriptBuilder.BuildNewLine();
				ScriptBuilder.BeginDmlForObject(Options.ExportType, _parameters, _columns, schemaTable);
			}

			destinationWriter.Flush();
		}
		protected override void RowExport(object[] values)
		{
			ScriptBuilder.ProcessDmlValues(values);
		}
		protected override void EndExport()
			{
			ScriptBuilder.EndDmlForObject();

			// The script ends only for the last or a standalone destination. The builder is then
			// dropped so the next export resolves a new one.
			if ((DestinationSequence & DestinationSequence.Last) != 0 || DestinationSequence == DestinationSequence.None)
			{
				ScriptBuilder.EndScript();
				_scriptBuilder = null;
			}

			if (DestinationType == ExportDestinationType.FileName && destinationWriter != null)
			{
				destinationWriter.Close();
			}

			base.EndExport();
		}
	}
}
