/*
 * Converts values to SQL Server column types and writes the SQL Server form of data and schema
 * scripts, grouping statements into GO-separated batches. DbValueConverter looks up a conversion
 * function by the column type name, then trims strings and binaries to the column length.
 * ScriptBuilder holds one open or closed batch state: SetupBulk opens it, and while it is open
 * RaiseStatementReady buffers text. FinalizeBulkAndProcessPreparedBulkStatements closes it, and
 * WriteGoStatement releases the buffer followed by GO. Batches close by row count and written
 * size, and identity inserts are wrapped in SET IDENTITY_INSERT ON/OFF batches. DependencySorter
 * and DdlGenerator order objects by a fixed list of sort groups.
 */
using System;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Common;
using Devart.SytaTor.DbObjects.SqlServer;
using System.Collections.Generic;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjectControllers;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using Microsoft.SqlServer.Types;
using System.Globalization;
using System.Linq;
using Wintellect.PowerCollections;
using System.Collections;

namespace Devart.SytaTor.DbObjectControllers.Internal
{

	#region class DbValueConverter

	/// <summary>
	/// Maps a SQL Server column type name to a conversion function. Convert reports failure through
	/// its return value rather than throwing for unknown types and for cast, format or overflow
	/// errors.
	/// </summary>
	class DbValueConverter : IDbValueConverter
	{
		public DbValueConverter(IIocContainer c)
		{
			// Keys must match columnType.Name exactly with the default case-sensitive comparer, so
			// "INT" finds nothing. Length variants such as "varchar(max)" are separate keys. All
			// string types share ConvertToString and all binary types share ConvertToByteArray,
			// which Convert later uses to decide on truncation.
			this.converters = new Dictionary<string, DbObjects.DbValueConverter.ConvertFunction>();
			this.converters.Add("bit", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToBoolean));
			this.converters.Add("tinyint", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToByte));
			this.converters.Add("smallint", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToShort));
			this.converters.Add("int", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToInteger));
			this.converters.Add("bigint", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToLong));
			this.converters.Add("uniqueidentifier", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToGuid));
			// These four types use the local methods below, which keep hex and text input apart;
			// the other types use the shared DbObjects converters.
			this.converters.Add("hierarchyid", new DbObjects.DbValueConverter.ConvertFunction(ConvertHierarchyId));
			this.converters.Add("geometry", new DbObjects.DbValueConverter.ConvertFunction(ConvertGeometry));
			this.converters.Add("geography", new DbObjects.DbValueConverter.ConvertFunction(ConvertGeography));
			this.converters.Add("sql_variant", new DbObjects.DbValueConverter.ConvertFunction(ConvertSqlVariant));
			this.converters.Add("real", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToFloat));
			this.converters.Add("float", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDouble));
			this.converters.Add("decimal", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDecimal));
			this.converters.Add("numeric", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDecimal));
			this.converters.Add("money", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDecimal));
			this.converters.Add("smallmoney", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDecimal));
			this.converters.Add("xml", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString));
			this.converters.Add("text", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString));
			this.converters.Add("char", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString));
			this.converters.Add("varchar", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString));
			this.converters.Add("varchar(max)", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString));
			this.converters.Add("ntext", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString));
			this.converters.Add("nvarchar", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString));
			this.converters.Add("nchar", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString));
			this.converters.Add("nvarchar(max)", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString));
			this.converters.Add("time", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToTimeSpan));
			this.converters.Add("date", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDateTime));
			this.converters.Add("datetime", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDateTime));
			this.converters.Add("datetimeoffset", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDateTimeOffset));
			this.converters.Add("smalldatetime", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDateTime));
			this.converters.Add("datetime2", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToDateTime));
			this.converters.Add("binary", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToByteArray));
			this.converters.Add("varbinary", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToByteArray));
			this.converters.Add("varbinary(max)", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToByteArray));
			this.converters.Add("image", new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToByteArray));
		}

		/// <summary>
		/// Filled once by the constructor and only read afterwards.
		/// </summary>
		Dictionary<string, DbObjects.DbValueConverter.ConvertFunction> converters;

		#region IDbValueConverter Members

		/// <summary>
		/// Null and DBNull pass through unchanged as success. Hex strings for the three spatial and
		/// hierarchy types become bytes before lookup. Any other value goes to the type's
		/// converter, and a type name with no entry returns false with a null output.
		/// </summary>
		public bool Convert(IDbColumnType columnType, object value, out object convertedValue)
		{
			Guard.ArgumentNotNull(columnType, "columnType");

			if (value == null || System.Convert.IsDBNull(value))
			{
				convertedValue = value;
				return true;
			}

			// A string that MiscUtils.IsHex accepts is stored as raw bytes. Anything else falls
			// through to ConvertHierarchyId, ConvertGeometry or ConvertGeography, which parse
			// text.
			if (((columnType.Name == "hierarchyid") || (columnType.Name == "geometry") || (columnType.Name == "geography")) && (value is string))
			{
				string str = (string)value;
				if (MiscUtils.IsHex(str))
				{
					convertedValue = MiscUtils.FromHex(str);
					return true;
				}
			}

			DbObjects.DbValueConverter.ConvertFunction converter;
			if (this.converters.TryGetValue(columnType.Name, out converter))
			{
				try
				{
					if (converter(value, out convertedValue))
					{
						// Delegates compare equal when they wrap the same static method, so a new
						// delegate identifies the shared string or binary converter without
						// checking type names. The DbColumnType cast throws InvalidCastException
						// for another IDbColumnType implementation, and the catch below turns that
						// into false.
						if (converter == new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToString))
						{
							TruncateString(ref convertedValue, ((DbColumnType)columnType).Length);
						}
						else if (converter == new DbObjects.DbValueConverter.ConvertFunction(DbObjects.DbValueConverter.ConvertToByteArray))
						{
							TruncateBinary(ref convertedValue, ((DbColumnType)columnType).Length, columnType.IsBlob);
						}
						return true;
					}

					// The converter declined the value; convertedValue keeps whatever the
					// converter assigned.
					return false;
				}
				catch (InvalidCastException)
				{
					convertedValue = null;
					return false;
				}
				catch (FormatException)
				{
					convertedValue = null;
					return false;
				}
				catch (OverflowException)
				{
					convertedValue = null;
					return false;
				}
			}
			else
			{
				convertedValue = null;
				return false;
			}
		}

		/// <summary>
		/// A length of -1 marks MAX types, which are never cut. Otherwise the string keeps its
		/// first columnLength characters, so "abcdefg" for a length of 5 becomes "abcde". Shorter
		/// strings are left as they are.
		/// </summary>
		void TruncateString(ref object convertedValue, int columnLength)
		{
			if (columnLength == -1)//for MAX types
				return;

			string stringValue = (string)convertedValue;
			if (stringValue.Length > columnLength)
			{
				convertedValue = stringValue.Substring(0, columnLength);
			}
		}

		/// <summary>
		/// Blob columns are never cut, whatever their length. For other columns the array keeps its
		/// first columnLength bytes, so 10 bytes written to a length of 4 keep bytes 0 to 3.
		/// </summary>
		void TruncateBinary(ref object convertedValue, int columnLength, bool isBlob)
		{
			byte[] binaryValue = (byte[])convertedValue;
			if (binaryValue.Length > columnLength && !isBlob)
			{
				byte[] newValue = new byte[columnLength];
				Array.Copy(binaryValue, newValue, newValue.Length);
				convertedValue = newValue;
			}
		}

		/// <summary>
		/// sql_variant accepts any value unchanged, so this conversion always succeeds.
		/// </summary>
		bool ConvertSqlVariant(object value, out object convertedValue)
		{
			convertedValue = value;
			return true;
		}

		/// <summary>
		/// Non-string values and empty strings are returned unchanged as success. A "0x" prefix is
		/// read as hex bytes, and other text goes to SqlHierarchyId.Parse. Any parse exception
		/// gives false with a null output instead of propagating.
		/// </summary>
		bool ConvertHierarchyId(object value, out object convertedValue)
		{
			string str = value as string;
			if (!String.IsNullOrEmpty(str))
			{
				if (str.StartsWith("0x"))
				{
					byte[] valueBytes = DbObjects.DbValueConverter.HexStringToByteArray(str);
					convertedValue = valueBytes;
					return true;
				}
				else
				{
					try
					{
						convertedValue = SqlHierarchyId.Parse(new SqlString(str));
						return true;
					}
					catch (Exception)
					{
						convertedValue = null;
						return false;
					}
				}
			}
			else
			{
				convertedValue = value;
				return true;
			}
		}

		/// <summary>
		/// Follows the same pattern as ConvertHierarchyId, but text goes to SqlGeometry.Parse,
		/// which reads well-known text such as "POINT (1 2)". Any parse error returns false.
		/// </summary>
		bool ConvertGeometry(object value, out object convertedValue)
		{
			string str = value as string;
			if (!String.IsNullOrEmpty(str))
			{
				if (str.StartsWith("0x"))
				{
					byte[] valueBytes = DbObjects.DbValueConverter.HexStringToByteArray(str);
					convertedValue = valueBytes;
					return true;
				}
				else
				{
					try
					{
						convertedValue = SqlGeometry.Parse(new SqlString(str));
						return true;
					}
					catch (Exception)
					{
						convertedValue = null;
						return false;
					}
				}
			}
			else
			{
				convertedValue = value;
				return true;
			}
		}

		/// <summary>
		/// Follows the same pattern as ConvertGeometry, parsing text with SqlGeography.Parse; parse
		/// errors return false with a null output.
		/// </summary>
		bool ConvertGeography(object value, out object convertedValue)
		{
			string str = value as string;
			if (!String.IsNullOrEmpty(str))
			{
				if (str.StartsWith("0x"))
				{
					byte[] valueBytes = DbObjects.DbValueConverter.HexStringToByteArray(str);
					convertedValue = valueBytes;
					return true;
				}
				else
				{
					try
					{
						convertedValue = SqlGeography.Parse(new SqlString(str));
						return true;
					}
					catch (Exception)
					{
						convertedValue = null;
						return false;
					}
				}
			}
			else
			{
				convertedValue = value;
				return true;
			}
		}

		#endregion
	}

	#endregion
}

namespace Devart.SytaTor.DbObjectControllers.Internal
{

	/// <summary>
	/// Writes SQL Server data scripts as batches. Each batch ends with GO and, depending on state,
	/// an error or transaction check. Bulk statements are capped at 1000 rows and the written size
	/// is checked against a 1048576-character limit. Identity columns are handled with SET
	/// IDENTITY_INSERT, and session SET options open the script.
	/// </summary>
	class ScriptBuilder : Devart.SytaTor.DbObjectControllers.ScriptBuilder
	{
		public ScriptBuilder(IIocContainer iocContainer) : base(iocContainer)
		{
			// bulkSize counts rows in the current multi-row statement, starting at 1.
			// ShouldTerminateBulk increments it, and FinalizeBulkAndProcessPreparedBulkStatements
			// resets it.
			this.bulkSize = 1;
		}

		/// <summary>
		/// Characters written since the last batch closed. wrapper_StringWritten and
		/// UpdateBulkParameterWrittenSize add to it, and closing a batch sets it back to 0.
		/// </summary>
		int bulkParamsCurrentWrittenSize;
		int bulkSize;
		/// <summary>
		/// The most recent statement passed to CheckLastNotBulkStatementForNull. ShouldPrepareBulk
		/// adds its length to the size test.
		/// </summary>
		string last_notBulkStatement;
		/// <summary>
		/// While true, RaiseStatementReady buffers text instead of passing it on. SetupBulk sets
		/// it, and FinalizeBulkAndProcessPreparedBulkStatements clears it.
		/// </summary>
		bool bulkEnabled;
		StringBuilder statementsForBulk;

		/// <summary>
		/// Returns an empty separator; batch boundaries come from the GO lines this class writes.
		/// </summary>
		protected override string SeparatorString
		{
			get
			{
				return string.Empty;
			}
		}

		bool DropKeys
		{
			get
			{
				return GetOptionValue<bool>("DropKeys", false);
			}
		}
		bool ShouldPrepareBulk
		{
			get
			{
				// True when nothing has been written yet, or when adding the last statement would
				// take the batch past 1048576 characters. For example, with 1048000 written and a
				// 1000-character statement, the sum is 1049000 and a new batch is needed. A null
				// last_notBulkStatement counts as zero characters.
				return bulkParamsCurrentWrittenSize == 0 || bulkParamsCurrentWrittenSize + (last_notBulkStatement == null ? 0 : last_notBulkStatement.Length) > 1048576;
			}
		}

		/// <summary>
		/// Created on first use with a capacity of 1048576 characters, the same size limit used for
		/// batches.
		/// </summary>
		StringBuilder Buffer
		{
			get
			{
				if (statementsForBulk == null)
				{
					statementsForBulk = new StringBuilder(1048576);
				}

				return statementsForBulk;
			}
		}

		/// <summary>
		/// Bulk statements are built only for inserts and deletes; update and merge return false.
		/// </summary>
		protected override bool IsBulkSupportDmlType
		{
			get
			{
				return (CurrentDmlType == DmlType.Insert) || (CurrentDmlType == DmlType.Delete);
			}
		}

		/// <summary>
		/// Calls base.RaiseStatementReady directly, because the override would put the text back
		/// into Buffer while a batch is open. Checking statementsForBulk first avoids creating the
		/// large builder just to find it empty.
		/// </summary>
		void WriteGoStatement()
		{
			if (statementsForBulk != null && (Buffer.Length > 0))
			{
				base.RaiseStatementReady(Buffer.ToString());
				Buffer.Length = 0;
			}
			BuildNewLine();
			Writer.Write("GO");
		}

		/// <summary>
		/// Returns true when an identity column appears in the DML column list, comparing names
		/// after NameConverter.Validate. Each element of values is cast to SqlColumn. Unlike
		/// HasIdColumn, this also returns true for Delete.
		/// </summary>
		internal bool hasIdColumn(DmlType dmlType, IList<DmlColumnInfo> columns, IEnumerable values)
		{
			if (dmlType == DmlType.Insert || dmlType == DmlType.Merge || dmlType == DmlType.Delete)
			{
				foreach (SqlColumn col in values)
				{
					if (col.IsIdentity && Algorithms.FindFirstWhere(columns, c => c.ColumnName == NameConverter.Validate(col.Name)) != null)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Matches the exact lower-case name "sql_variant" with an ordinal comparison.
		/// </summary>
		static bool HasVariantColumn(IEnumerable<DmlColumnInfo> columns)
		{
            return columns.Any(dci => string.Equals(dci.ColumnType, "sql_variant", StringComparison.Ordinal));
		}

		/// <summary>
		/// Reads an ADO.NET schema table and returns false when it has no IsIdentity column. A row
		/// counts only when IsIdentity holds a boolean true, so DBNull is skipped, and when its
		/// BaseColumnName equals a DML column name.
		/// </summary>
		internal static bool HasIdColumn(DmlType dmlType, IList<DmlColumnInfo> columns, DataTable schemaTable)
		{
			if (dmlType == DmlType.Insert || dmlType == DmlType.Merge)
			{
				if (schemaTable.Columns.Contains("IsIdentity"))
				{
					foreach (DataRow column in schemaTable.Rows)
					{
						if ((column["IsIdentity"] is bool) && ((bool)column["IsIdentity"]))
						{
							if (Algorithms.FindFirstWhere(columns, col => col.ColumnName == column[SchemaTableColumn.BaseColumnName] as string) != null)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// When the schema table shows an identity column in the column list, this writes SET
		/// IDENTITY_INSERT ON before any rows. EndDmlForObject reads the flag later to write the
		/// matching OFF.
		/// </summary>
		public override void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> columns, DataTable schemaTable)
		{
			base.BeginDmlForObject(dmlType, dmlParams, columns, schemaTable);

			if (schemaTable == null)
			{
				isUsingIdentityStatement = false;
				return;
			}
			else if (HasIdColumn(CurrentDmlType, columns, schemaTable))
			{
				isUsingIdentityStatement = true;
				SetupWriteIdentity(dmlParams);
				return;
			}

			isUsingIdentityStatement = false;
		}

		public override void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> columns, object schemaTable)
		{
			base.BeginDmlForObject(dmlType, dmlParams, columns, schemaTable);

			// MS SQL Server's bulk insert doesn't work for sql_variant columns.
			if (dmlType == DmlType.Insert && OptionBulkInsert && HasVariantColumn(columns))
			{
				// Records that bulk insert was switched off here, so EndDmlForObject turns it back
				// on once this object is done.
				temporaryDisableavailable = true;
				OptionBulkInsert = false;
			}

			// A schema object that is not a SqlTable gets no identity handling.
			SqlTable table = schemaTable as SqlTable;
			if (table == null)
			{
				isUsingIdentityStatement = false;
				return;
			}
			else if (hasIdColumn(CurrentDmlType, columns, table.Columns))
			{
				isUsingIdentityStatement = true;
				SetupWriteIdentity(dmlParams);
				return;
			}

			isUsingIdentityStatement = false;
		}

		/// <summary>
		/// Closes the previous object's DML before the base starts the new one. This happens when
		/// the target object changes or when an insert is followed by another DML type, so
		/// IDENTITY_INSERT OFF and the final GO come before the next object's statements.
		/// </summary>
		public override void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> columns)
		{
			if (this.dmlParams != null)
			{
				if (this.dmlParams.ObjectFullName != dmlParams.ObjectFullName
					|| (CurrentDmlType == DmlType.Insert && dmlType != DmlType.Insert))
				{
					EndDmlForObject();
				}
			}
			base.BeginDmlForObject(dmlType, dmlParams, columns);
		}

		/// <summary>
		/// Restores bulk insert if it was switched off for sql_variant. When identity insert was
		/// active, a GO closes the row batch, the counters reset, and SET IDENTITY_INSERT OFF is
		/// written in its own batch.
		/// </summary>
		public override void EndDmlForObject()
		{
			if (temporaryDisableavailable)
			{
				temporaryDisableavailable = false;

				//restore O_BULK_INSERT
				OptionBulkInsert = true;
			}

			//end IDENTITY_INSERT
			if (isUsingIdentityStatement && this.dmlParams != null)
			{
				// The name is read before base.EndDmlForObject runs, so the OFF statement names
				// the same object as the ON statement.
				string objectName = this.dmlParams.ObjectFullName;
				base.EndDmlForObject();
				WriteGoStatement();
				this.bulkParamsCurrentWrittenSize = 0;
				this.currentBulkSize = 0;
				this.bulkSize = 1;

				SetupBulk();
				// Wrapping OFF in SetupBulk and a finalize buffers it and closes it with GO and
				// the usual error checks.
				base.ProcessCustomStatement(string.Format(CultureInfo.InvariantCulture, "SET IDENTITY_INSERT {0} OFF", objectName), 0);
				FinalizeBulkAndProcessPreparedBulkStatements();
				return;
			}

			base.EndDmlForObject();
			FinalizeBulkAndProcessPreparedBulkStatements();
		}

		/// <summary>
		/// When flag bit 1 is set, the open batch is closed and a new one opened before the
		/// statement. When bit 2 is set, the batch is closed after the statement.
		/// </summary>
		public override void ProcessCustomStatement(string statement, int flags = 0)
		{
			if (MiscUtils.GetBit(flags, 1))
			{
				FinalizeBulkAndProcessPreparedBulkStatements();
				SetupBulk();
			}

			// The size check runs before writing, so a statement that would pass the limit closes
			// the current batch first. Its length is counted only afterwards, and only if a batch
			// is open.
			CheckLastNotBulkStatementForNull(statement);
			base.ProcessCustomStatement(statement, flags);
			UpdateBulkParameterWrittenSize(statement);

			if (MiscUtils.GetBit(flags, 2))
			{
				FinalizeBulkAndProcessPreparedBulkStatements();
			}
		}

		/// <summary>
		/// In direct-write mode a comment sets the size counter to 0, which makes ShouldPrepareBulk
		/// true for the next string statement.
		/// </summary>
		public override void ProcessComment(string comment, bool clearBuffer = false)
		{
			base.ProcessComment(comment, clearBuffer);
			if (this.DirectWrite)
			{
				this.bulkParamsCurrentWrittenSize = 0;
			}
		}

		/// <summary>
		/// Print comments are dropped entirely when the option is off. Otherwise each one is
		/// followed by GO, which also releases any buffered text.
		/// </summary>
		public override void ProcessPrintComment(string comment, bool clearBuffer = false)
		{
			if (!OptionIncludePrintComments)
				return;
			base.ProcessPrintComment(comment, clearBuffer);
			WriteGoStatement();
		}

		/// <summary>
		/// Every DML statement here sits inside its own open and finalize pair, so it ends with GO.
		/// </summary>
		public override void ProcessDmlStatement()
		{
			SetupBulk();
			base.ProcessDmlStatement();
			FinalizeBulkAndProcessPreparedBulkStatements();
		}

		/// <summary>
		/// Writes SET DATEFORMAT ymd and the two combined SET lists as one batch. With both options
		/// false, this gives "SET ARITHABORT, ANSI_PADDING, ANSI_WARNINGS, CONCAT_NULL_YIELDS_NULL,
		/// QUOTED_IDENTIFIER, ANSI_NULLS, NOCOUNT ON" and "SET NUMERIC_ROUNDABORT,
		/// IMPLICIT_TRANSACTIONS, XACT_ABORT OFF".
		/// </summary>
		protected override void SetSessionOptions(IServerInformation serverInformation)
		{
			SetupBulk();
			base.ProcessCustomStatement("SET DATEFORMAT ymd", 0);

			List<string> turnON = new List<string>();
			List<string> turnOFF = new List<string>();
			turnOFF.Add("NUMERIC_ROUNDABORT"); 
			turnOFF.Add("IMPLICIT_TRANSACTIONS");         
            turnON.Add("ARITHABORT");
			turnON.Add("ANSI_PADDING");
			turnON.Add("ANSI_WARNINGS");
			turnON.Add("CONCAT_NULL_YIELDS_NULL");
			turnON.Add("QUOTED_IDENTIFIER"); 
			turnON.Add("ANSI_NULLS");
			if (GetOptionValue("TrackAffectedRecords", false))
				turnOFF.Add("NOCOUNT");
			else
				turnON.Add("NOCOUNT");
			if (GetOptionValue("ExecuteAsSingleTransaction", false))
                turnON.Add("XACT_ABORT");
			else
				turnOFF.Add("XACT_ABORT");

			base.ProcessCustomStatement(CombineOptions("ON", turnON), 0);
			base.ProcessCustomStatement(CombineOptions("OFF", turnOFF), 0);
            FinalizeBulkAndProcessPreparedBulkStatements();
		}

		/// <summary>
		/// An empty list yields an empty string. For ["A", "B"] and "OFF", the builder holds "SET
		/// A, B, "; removing the comma at Length - 2 leaves "SET A, B ", and the result is "SET A,
		/// B OFF".
		/// </summary>
		static string CombineOptions(string command, IList<string> options)
		{
			if (options.Count == 0)
				return string.Empty;

			StringBuilder sb = new StringBuilder().Append("SET").Append(' ');

			for (int i = 0; i < options.Count; i++)
			{
				sb.Append(options[i]).Append(',').Append(' ');
			}
			sb.Remove(sb.Length - 2, 1);
			sb.Append(command);

			return sb.ToString();
		}

		/// <summary>
		/// Set for each object by BeginDmlForObject and read by EndDmlForObject to decide whether
		/// SET IDENTITY_INSERT OFF is needed.
		/// </summary>
		bool isUsingIdentityStatement;
		bool temporaryDisableavailable;

		/// <summary>
		/// Sets EnforceColumnList on the stored this.dmlParams. Any open batch is closed first, so
		/// SET IDENTITY_INSERT ON, named from the parameter, stands in a batch of its own ending
		/// with GO.
		/// </summary>
		void SetupWriteIdentity(DmlParameters dmlParams)
		{
			this.dmlParams.EnforceColumnList = true;
			if (bulkEnabled)
			{
				FinalizeBulkAndProcessPreparedBulkStatements();
			}
			SetupBulk();
			base.ProcessCustomStatement(string.Format(CultureInfo.InvariantCulture, "SET IDENTITY_INSERT {0} ON", dmlParams.ObjectFullName), 0);
			FinalizeBulkAndProcessPreparedBulkStatements();
		}

		/// <summary>
		/// Opens a batch when none is open and the counter is 0 or above 891289, and always before
		/// the first record. After the statement is generated, a batch past 891289 characters is
		/// closed, the counter resets and firstBulkHeader is set. For example, 900000 characters
		/// written closes the batch at once.
		/// </summary>
		protected override void OutDmlStatement(Action statementGenerator)
		{
			//setup bulk
			if ((((this.bulkParamsCurrentWrittenSize == 0) || this.bulkParamsCurrentWrittenSize > 891289) && !bulkEnabled) || (RecordsProcessed == 0))
			{
				SetupBulk();
			}
			base.OutDmlStatement(statementGenerator);

			// reset the bulk buffer to prevent server side memory overflow on extremely large values
			if (bulkEnabled && this.bulkParamsCurrentWrittenSize > 891289)
			{
				FinalizeBulkAndProcessPreparedBulkStatements();
				this.bulkParamsCurrentWrittenSize = 0;
				firstBulkHeader = true;
			}
		}

		/// <summary>
		/// Uses ShouldPrepareBulk rather than the 891289 threshold to decide on opening a batch.
		/// The size check and counting happen around the base call, as in ProcessCustomStatement.
		/// </summary>
		protected override void OutDmlStatement(string dmlStatement)
		{
			//setup bulk
			if ((!bulkEnabled && ShouldPrepareBulk) || (RecordsProcessed == 0))
			{
				SetupBulk();
			}

			CheckLastNotBulkStatementForNull(dmlStatement);
			base.OutDmlStatement(dmlStatement);
			UpdateBulkParameterWrittenSize(dmlStatement);
		}

		void UpdateBulkParameterWrittenSize(string statement)
		{
			// Counts only while a batch is open; null and empty statements add nothing.
			if (bulkEnabled && !string.IsNullOrEmpty(statement))
			{				
				bulkParamsCurrentWrittenSize += statement.Length;
			}
		}

		/// <summary>
		/// When an open, non-empty batch plus this statement would pass 1048576 characters, the
		/// batch is closed first. For example, 1048000 written plus 1000 new characters closes it.
		/// bulkEnabled is then false, so the statement passes through unbuffered.
		/// </summary>
		void CheckLastNotBulkStatementForNull(string statement)
		{
			last_notBulkStatement = statement;
			if(!string.IsNullOrEmpty(statement))
			{
				if ((bulkEnabled && ShouldPrepareBulk && bulkParamsCurrentWrittenSize > 0))
				{
					FinalizeBulkAndProcessPreparedBulkStatements();					
				}
			}
		}

		/// <summary>
		/// Returns null while buffering; WriteGoStatement later releases the buffered lines as one
		/// text.
		/// </summary>
		protected override string RaiseStatementReady(string statement)
		{
			if (bulkEnabled)
			{
				Buffer.AppendLine(statement);
				return null;
			}
			else
			{
				return base.RaiseStatementReady(statement);
			}
		}

		protected override void wrapper_StringWritten(int value)
		{
			base.wrapper_StringWritten(value);
			// Adds every written count, whether or not a batch is open.
			bulkParamsCurrentWrittenSize += value;
		}

		/// <summary>
		/// Sets only the flag and resets no counters, so calling it while a batch is already open
		/// changes nothing.
		/// </summary>
		void SetupBulk()
		{
			this.bulkEnabled = true;
		}

		/// <summary>
		/// Does nothing when no batch is open, so repeated calls are harmless. bulkEnabled is
		/// cleared before GO is written, so the check lines that follow go straight through instead
		/// of into Buffer. The transaction check gets no GO of its own and joins the next batch;
		/// the optional error check gets one.
		/// </summary>
		void FinalizeBulkAndProcessPreparedBulkStatements()
		{
			if (bulkEnabled)
			{
				this.bulkEnabled = false;
				WriteGoStatement();
				this.bulkParamsCurrentWrittenSize = 0;
				if (inTransaction)//inTransaction= true; if BEGIN tran and false if commit tran
				{
					BuildNewLine();
					base.ProcessCustomStatement("IF @@ERROR<>0 OR @@TRANCOUNT=0 BEGIN IF @@TRANCOUNT>0 ROLLBACK SET NOEXEC ON END", 0);
				}
				else if (SytaTorUtils.GetOptionValue<bool>(Options, "AddingErrorHandling", false))
				{
					BuildNewLine();
					base.ProcessCustomStatement("IF @@ERROR <> 0 SET NOEXEC ON", 0);
                    WriteGoStatement();
                }
				currentBulkSize = 0;
				this.bulkSize = 1;
			}
		}

		protected override bool ShouldTerminateBulk(int paramsSize)
		{
			// The bulk limit cannot be more than 1000  
			// https://msdn.microsoft.com/en-us/library/ms175196.aspx
			if(++bulkSize == 1001)
			{
				bulkSize = 1;
				return true;
			}

			// Otherwise the statement ends when the base says so or when the parameter size plus
			// the written count reaches 1048576.
			return base.ShouldTerminateBulk(paramsSize) || (paramsSize + bulkParamsCurrentWrittenSize >= 1048576);
		}

		/// <summary>
		/// Once inTransaction is set, every later batch close adds the rollback-and-NOEXEC check.
		/// </summary>
		public override void StartTransaction()
		{
			base.ProcessCustomStatement("BEGIN TRANSACTION", 0);
			inTransaction = true;
			base.StartTransaction();
		}

		public override void Commit()
		{
			//to fetch an existed error of a tran commit
			base.ProcessCustomStatement("IF @@TRANCOUNT>0 COMMIT TRANSACTION", 0);
			// Later batch closes use the optional AddingErrorHandling check instead of the
			// transaction check.
			inTransaction = false;
			base.Commit();
		}

		public override void Rollback()
		{
			// ROLLBACK is written unconditionally, with no @@TRANCOUNT test, and the transaction
			// checks stop.
			base.ProcessCustomStatement("ROLLBACK", 0);
			inTransaction = false;
			base.Rollback();
		}
	}
}

namespace Devart.SytaTor.DbObjectControllers.Internal
{

	/// <summary>
	/// Orders DDL objects through DependencySorter and treats views as groups that can contain
	/// triggers.
	/// </summary>
	class DdlGenerator : Devart.SytaTor.DbObjectControllers.DdlGenerator
	{
		public DdlGenerator(IIocContainer iocContainer) : base(iocContainer)
		{
		}

		protected override List<IDbObject> SortByDependencies(IDictionary<string, IList<IDependencySortProvider>> objectsGroupedBySortGroup)
		{
			// Each sorted element is cast back to IDbObject, so an element that is not one throws
			// InvalidCastException.
			return DependencySorter.SortByDependencies(objectsGroupedBySortGroup).ConvertAll<IDbObject>(delegate(IDependencySortProvider element)
			{
				return (IDbObject)element;
			});
		}

		protected override bool IsGroupContainsTrigger(string currentGroup)
		{
			return (currentGroup == "View") || base.IsGroupContainsTrigger(currentGroup);
		}
	}
}

namespace Devart.SytaTor.DbObjectControllers.Internal
{

	/// <summary>
	/// Wraps a long object id, with implicit conversions both ways; converting back casts the base
	/// val to long.
	/// </summary>
	class ObjectId : Devart.SytaTor.DbObjectControllers.ObjectId
	{
		public ObjectId(long id) : base(id)
		{
		}

		public static implicit operator ObjectId(long id)
		{
			return new ObjectId(id);
		}

		public static implicit operator long(ObjectId l)
		{
			return (long)l.val;
		}
	}
}

namespace Devart.SytaTor.DbObjectControllers.Internal
{

	/// <summary>
	/// Dependency sorter with a fixed order of SQL Server object groups; tables get extra
	/// dependency building.
	/// </summary>
	class DependencySorter : Devart.SytaTor.DbObjectControllers.DependencySorter
	{
		#region Ctors

		public DependencySorter(IIocContainer iocContainer)
			: this(iocContainer, null)
		{
		}

		public DependencySorter(IIocContainer iocContainer, IOptionGroup parentOptionGroup)
			: base(iocContainer, parentOptionGroup)
		{
			SetupSortGroups();
		}

		void SetupSortGroups()
		{
			// Groups are added in this order, from Login through Trigger; Table and View are the
			// only ones created with true.
			sortGroups.AddRange(new Devart.SytaTor.DbObjectControllers.SortGroup[]
			                    	{
			                    		new Devart.SytaTor.DbObjectControllers.SortGroup("Login", false),
			                    		new Devart.SytaTor.DbObjectControllers.SortGroup("DatabaseRole", false),
			                    		new Devart.SytaTor.DbObjectControllers.SortGroup("ApplicationRole", false),
			                    		new Devart.SytaTor.DbObjectControllers.SortGroup("User", false),
			                    		new Devart.SytaTor.DbObjectControllers.SortGroup("Sequence", false),
			                    		new Devart.SytaTor.DbObjectControllers.SortGroup("Synonym", false),
			                    		new Devart.SytaTor.DbObjectControllers.SortGroup("Table", true),
			                    		new Devart.SytaTor.DbObjectControllers.SortGroup("View", true),
			                    		new Devart.SytaTor.DbObjectControllers.SortGroup("Trigger", false)
			                    	});
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Group names are returned unchanged.
		/// </summary>
		public override string GetSortGroupName(string sortGroupName)
		{
			return sortGroupName;
		}
		#endregion

		#region Methods

		protected override void BuildDependencies(IDictionary<Devart.SytaTor.DbObjectControllers.ObjectId, Devart.SytaTor.DbObjectControllers.DependencySortEntry> entries, string currentGroupName)
		{
			base.BuildDependencies(entries, currentGroupName);

			// Only the Table group gets BuildTableDependencies, after the base dependencies are
			// built.
			if (currentGroupName == "Table")
				BuildTableDependencies(entries);
		}

		//overriden to avoid boxing
		protected override Devart.SytaTor.DbObjectControllers.ObjectId FindTableId(string objectServerName, string objectDatabaseName, string objectOwner,
			IDictionary<Devart.SytaTor.DbObjectControllers.ObjectId, Devart.SytaTor.DbObjectControllers.DependencySortEntry> tables,
			Devart.SytaTor.DbObjectControllers.ObjectId fallback = null)
		{
			// The caller's fallback is ignored; the base always receives an ObjectId of -1.
			return base.FindTableId(objectServerName, objectDatabaseName, objectOwner, tables, new ObjectId(-1L));
		}

		protected override Devart.SytaTor.DbObjectControllers.ObjectId GetObjectId(IDependencySortProvider dependencySortProvider)
		{
			// The cast needs SortEntity.ObjectId to be this ObjectId or convertible to it, for
			// example through the long conversion above.
			return (ObjectId)dependencySortProvider.SortEntity.ObjectId;
		}

		#endregion
	}
}
