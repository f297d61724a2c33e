using System;
using System.Collections.Generic;
using System.Globalization;

namespace Devart.SytaTor.Debugger.SqlServer
{
	/// <summary>
	/// SQL Server's data types as the debugger shows and assigns its variables: the server's own type names, their
	/// categories (text held as UTF-16, CLR, other, sizable) and a value written as a literal of its type.
	/// </summary>
	public class SqlDataTypeHelper : IDataTypeHelper
	{
		private static readonly Dictionary<string, string> Categories = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "char", "SizableCategory TextAssignedCategory" }, { "varchar", "SizableCategory TextAssignedCategory" },
			{ "nchar", "SizableCategory TextAssignedCategory" }, { "nvarchar", "SizableCategory TextAssignedCategory" },
			{ "text", "TextAssignedCategory" }, { "ntext", "TextAssignedCategory" }, { "xml", "TextAssignedCategory" },
			{ "binary", "SizableCategory BinaryCategory" }, { "varbinary", "SizableCategory BinaryCategory" }, { "image", "BinaryCategory" },
			{ "hierarchyid", "ClrCategory" }, { "geometry", "ClrCategory" }, { "geography", "ClrCategory" },
			{ "sql_variant", "OtherCategory" }, { "uniqueidentifier", "OtherCategory" }, { "timestamp", "OtherCategory BinaryCategory" },
			{ "rowversion", "OtherCategory BinaryCategory" }, { "cursor", "OtherCategory" }, { "table", "OtherCategory" },
			{ "bit", "NumericCategory" }, { "tinyint", "NumericCategory" }, { "smallint", "NumericCategory" }, { "int", "NumericCategory" },
			{ "bigint", "NumericCategory" }, { "decimal", "NumericCategory" }, { "numeric", "NumericCategory" },
			{ "money", "NumericCategory" }, { "smallmoney", "NumericCategory" }, { "float", "NumericCategory" }, { "real", "NumericCategory" },
			{ "date", "DateCategory" }, { "time", "DateCategory" }, { "datetime", "DateCategory" }, { "datetime2", "DateCategory" },
			{ "smalldatetime", "DateCategory" }, { "datetimeoffset", "DateCategory" }
		};

		public bool IsSystemType(string typeName)
		{
			return typeName != null && Categories.ContainsKey(typeName);
		}

		public bool IsInCategory(string typeName, params string[] categories)
		{
			string own;
			if (typeName == null || !Categories.TryGetValue(typeName, out own))
				return false;
			foreach (string category in own.Split(' '))
				if (Array.IndexOf(categories, category) >= 0)
					return true;
			return false;
		}

		/// <summary>
		/// NULL for no value; numbers and binary values (0x...) as they are written; text as a Unicode string literal
		/// and every other value as a string literal that the server converts, with its quotes doubled.
		/// </summary>
		public string FormatTypeValue(object provider, string typeName, string value)
		{
			if (value == null)
				return "NULL";
			if (IsInCategory(typeName, "NumericCategory", "BinaryCategory"))
				return value;
			string literal = "'" + value.Replace("'", "''") + "'";
			return IsInCategory(typeName, "TextAssignedCategory") ? "N" + literal : literal;
		}
	}
}
