/*
 * Writes exported rows into a table reached through an ODBC connection string. BeginExport opens
 * the connection, builds a DatabaseDialect, checks every column type and can create the table. It
 * then derives a parameterised INSERT from a SELECT over the same columns, and closes the
 * connection and rethrows if any of these steps throws. RowExport binds each row's converted
 * values to that INSERT and runs it, and EndExport disposes the command and the connection. These
 * three fields are shared state set by BeginExport, so it must run before the other two.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Text;
using DataImportWizards;
using Devart.Shell.Common.Utils;
using Wintellect.PowerCollections;

namespace Devart.SytaTor.DataExport.Odbc
{
	public class OdbcExport : ExportBase<OdbcOptions>
	{
		protected override void BeginExport()
		{
			this.connection = new OdbcConnection(base.Options.ConnectionString);
			this.connection.Open();
			try
			{
				this.dialect = new DatabaseDialect(this.connection);
				string value = (string)this.Destination;
				// The destination is quoted unless it already starts and ends with the dialect's
				// quote.
				if (!value.StartsWith(this.dialect.GetQuoteString()) || !value.EndsWith(this.dialect.GetQuoteString()))
				{
					value = this.dialect.Quote(value);
				}
				for (int i = 0; i < base.MetaData.Count; i++)
				{
					if (!this.dialect.IsSupportedType(base.MetaData[i]))
					{
						throw new ArgumentException(DataExportImportSR.UnknownDataType);
					}
				}
				OdbcCommand odbcCommand = new OdbcCommand();
				odbcCommand.Connection = this.connection;
				odbcCommand.CommandType = CommandType.Text;
				string text = null;
				if (base.Options.CreateTable)
				{
					odbcCommand.CommandText = this.BuildCreateTableCommandText(value, out text);
					odbcCommand.ExecuteNonQuery();
					// Access tables get an extra index marked PRIMARY on the generated counter
					// column; the index is named after the table.
					if (this.dialect.GetKind() == DatabaseKind.Access)
					{
						odbcCommand.CommandText = string.Format(CultureInfo.InvariantCulture, "CREATE INDEX {0} ON {0} ({1}) WITH PRIMARY", value, text);
						odbcCommand.ExecuteNonQuery();
					}
				}
				// The command builder reads the SELECT's column list to derive the INSERT. Its
				// quotes are set to the dialect's so that the names it quotes match those produced
				// by Quote.
				OdbcCommandBuilder odbcCommandBuilder = new OdbcCommandBuilder(new OdbcDataAdapter(this.BuildSelectCommandText(value), this.connection));
				odbcCommandBuilder.QuotePrefix = this.dialect.GetQuoteString();
				odbcCommandBuilder.QuoteSuffix = this.dialect.GetQuoteString();
				this.insertCommand = odbcCommandBuilder.GetInsertCommand();
			}
			catch
			{
				this.connection.Close();
				throw;
			}
		}

		public override bool IsTypeSupported(IDbColumnType type)
		{
			// Every type is accepted when the table will be created; otherwise only the types the
			// provider type map supports are accepted.
			return base.Options.CreateTable | base.ProviderTypesMap.IsTypeSupported(type);
		}

		protected override void RowExport(object[] values)
		{
			OdbcExport.SetParameterValues(base.MetaData, values, this.insertCommand.Parameters, this.dialect);
			this.insertCommand.ExecuteNonQuery();
		}

		protected override void EndExport()
		{
			if (this.insertCommand != null)
			{
				this.insertCommand.Dispose();
			}
			if (this.connection != null)
			{
				this.connection.Close();
				this.connection.Dispose();
			}
			base.EndExport();
		}

		/// <summary>
		/// Joins the quoted column names with a comma and a space, and expects at least one column.
		/// </summary>
		private string BuildSelectCommandText(string tableName)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int count = base.MetaData.Count;
			for (int i = 0; i < count - 1; i++)
			{
				stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0}, ", this.dialect.Quote(base.MetaData[i].ColumnName));
			}
			stringBuilder.Append(this.dialect.Quote(base.MetaData[count - 1].ColumnName));
			return string.Format(CultureInfo.InvariantCulture, "SELECT {0} FROM {1}", stringBuilder.ToString(), tableName);
		}

		/// <summary>
		/// For Access, a counter column named ID0, ID1 and so on is added first, using the first
		/// name not already among the quoted column names. For example, with columns ID0 and ID1
		/// present, ID2 is used. The last column closes the parenthesis.
		/// </summary>
		private string BuildCreateTableCommandText(string tableName, out string keyColumnName)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "CREATE TABLE {0} ( ", tableName);
			keyColumnName = string.Empty;
			if (this.dialect.GetKind() == DatabaseKind.Access)
			{
				List<string> list = new List<string>(base.MetaData.Count);
				foreach (ColumnInfo columnInfo in base.MetaData)
				{
					list.Add(this.dialect.Quote(columnInfo.ColumnName));
				}
				int num = 0;
				do
				{
					keyColumnName = this.dialect.Quote("ID" + num++.ToString());
				}
				while (list.Contains(keyColumnName));
				stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} AUTOINCREMENT, ", keyColumnName);
			}
			int count = base.MetaData.Count;
			for (int i = 0; i < count; i++)
			{
				string format = (i < count - 1) ? "{0} {1}, " : "{0} {1} )";
				stringBuilder.AppendFormat(CultureInfo.InvariantCulture, format, this.dialect.Quote(base.MetaData[i].ColumnName), this.dialect.GetNativeTypeName(base.MetaData[i]));
			}
			return stringBuilder.ToString();
		}

		private static void SetParameterValues(IList<ColumnInfo> columns, object[] values, OdbcParameterCollection parameters, DatabaseDialect dialect)
		{
			List<Triple<ColumnInfo, object, OdbcParameter>> list = new List<Triple<ColumnInfo, object, OdbcParameter>>();
			// When the INSERT has one parameter per value, parameters pair with values by
			// position. Otherwise each parameter is matched, case-insensitively by name, to the
			// first column at or after its own index. A parameter with no match is not assigned
			// for this row and keeps the value it already held.
			if (parameters.Count == values.Length)
			{
				for (int i = 0; i < values.Length; i++)
				{
					list.Add(new Triple<ColumnInfo, object, OdbcParameter>(columns[i], values[i], parameters[i]));
				}
			}
			else
			{
				for (int j = 0; j < parameters.Count; j++)
				{
					for (int k = j; k < columns.Count; k++)
					{
						if (string.Compare(parameters[j].SourceColumn, columns[k].ColumnName, StringComparison.InvariantCultureIgnoreCase) == 0)
						{
							list.Add(new Triple<ColumnInfo, object, OdbcParameter>(columns[k], values[k], parameters[j]));
							break;
						}
					}
				}
			}
			for (int l = 0; l < list.Count; l++)
			{
				Triple<ColumnInfo, object, OdbcParameter> triple = list[l];
				// Each value goes through the dialect first, and the result is turned into text
				// when the parameter's DbType is one of the string types.
				object obj = dialect.ConvertValue(triple.First, triple.Second);
				if (triple.Third.DbType == DbType.AnsiString || triple.Third.DbType == DbType.AnsiStringFixedLength || triple.Third.DbType == DbType.String || triple.Third.DbType == DbType.StringFixedLength)
				{
					obj = obj.ToString();
				}
				triple.Third.Value = obj;
			}
		}

		private OdbcConnection connection;

		private OdbcCommand insertCommand;

		private DatabaseDialect dialect;
	}
}
