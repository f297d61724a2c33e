/*
 * Read-only holders that describe a lookup constraint. LookupConstraintInfo ties a
 * LookupTableInfo, which names a table by database, schema and table name, to a list of
 * LookupColumnInfo pairs and to a referenced table given only as a string. Each LookupColumnInfo
 * pairs a local column name with the name of the column it refers to.
 */
using System;
using System.Collections.Generic;

namespace Devart.SytaTor
{
	internal class LookupConstraintInfo
	{
		/// <summary>
		/// TableInfo
		/// </summary>
		private LookupTableInfo m_TableInfo;
		/// <summary>
		/// ColumnInfo
		/// </summary>
		private IList<LookupColumnInfo> m_ColumnInfo;
		/// <summary>
		/// RefTableInfo
		/// </summary>
		private string m_RefTableInfo;

		public LookupConstraintInfo(LookupTableInfo tableInfo
			, IList<LookupColumnInfo> columnInfo
			, String refTableInfo
			)
		{
			m_TableInfo = tableInfo;
			// The list is kept by reference, not copied, so changes the caller makes to it later
			// show through ColumnInfo.
			m_ColumnInfo = columnInfo;
			m_RefTableInfo = refTableInfo;
		}

		public LookupTableInfo TableInfo
		{
			get { return m_TableInfo; }
		}

		public IList<LookupColumnInfo> ColumnInfo
		{
			get { return m_ColumnInfo; }
		}

		public string RefTableInfo
		{
			get { return m_RefTableInfo; }
		}
	}

	internal class LookupTableInfo
	{
		/// <summary>
		/// DatabaseName
		/// </summary>
		private string m_DatabaseName;
		/// <summary>
		/// SchemaName
		/// </summary>
		private string m_SchemaName;
		/// <summary>
		/// TableName
		/// </summary>
		private string m_TableName;

		/// <summary>
		/// None of the three names is checked, so any of them may be null or empty.
		/// </summary>
		public LookupTableInfo(string databaseName, string schemaName, string tableName)
		{
			m_DatabaseName = databaseName;
			m_SchemaName = schemaName;
			m_TableName = tableName;
		}

		public string DatabaseName
		{
			get { return m_DatabaseName; }
		}

		public string SchemaName
		{
			get { return m_SchemaName; }
		}

		public string TableName
		{
			get { return m_TableName; }
		}
	}

	internal class LookupColumnInfo
	{
		/// <summary>
		/// ColumnName
		/// </summary>
		private string m_ColumnName;

		/// <summary>
		/// RefColumnName
		/// </summary>
		private string m_RefColumnName;

		public LookupColumnInfo(string columnName
			, string refColumnName
			)
		{
			// Neither name is checked for null or empty.
			m_ColumnName = columnName;
			m_RefColumnName = refColumnName;
		}

		public string ColumnName
		{
			get { return m_ColumnName; }
		}

		public string RefColumnName
		{
			get { return m_RefColumnName; }
		}
	}
}
