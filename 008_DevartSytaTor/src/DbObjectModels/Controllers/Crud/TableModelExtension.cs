/*
 * Extension helpers that read naming and column facts from an ITableModel. The name and owner come
 * from the model's own name parts and fall back to the raw name or to parent references. The
 * column helpers either test a condition (primary key, auto-increment) or return the matching
 * columns in original or ordinal alphabetical order. The Has and HasOnly checks scan Columns by
 * index and stop at the first deciding column. The Get filters return deferred LINQ queries, so
 * they see the columns as they are when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	public enum ColumnsOrder
	{
		Original,
		Alphabetically
	}

	public static class TableModelExtension
	{
		/// <summary>
		/// Uses ModelName.ValidName when it is set; only a null or empty value makes the converter
		/// escape the raw Name instead.
		/// </summary>
		public static string ValidName(this ITableModel model, ISchemaObjectNameConverter nameConverter)
		{
			string str = model.ModelName.ValidName;
			if (string.IsNullOrEmpty(str))
				str = nameConverter.Validate(model.Name, ValidateOptions.EscapeIfInvalid);
			return str;
		}

		/// <summary>
		/// Takes the Schema name part, else the direct parent's name, and always runs the result
		/// through the converter, so a model with neither passes the empty or null value on to
		/// Validate.
		/// </summary>
		public static string Owner(this ITableModel model, ISchemaObjectNameConverter nameConverter)
		{
			string str = model.ModelName.Parts["Schema"];
			if (string.IsNullOrEmpty(str))
			{
                IDbObjectReference parent = model.Parent;
				if (parent != null)
					str = parent.Name;
			}
			return nameConverter.Validate(str, ValidateOptions.EscapeIfInvalid);
		}

		/// <summary>
		/// Unlike Owner, the result is not escaped. The parent walk stops at the first Database
		/// reference; if none is found, the original empty or null part is returned.
		/// </summary>
		public static string Database(this ITableModel model)
		{
			string str = model.ModelName.Parts["Database"];
			if (string.IsNullOrEmpty(str))
			{
                for (IDbObjectReference dbObjectReference = model.Parent; dbObjectReference != null; dbObjectReference = dbObjectReference.Parent)
				{
					if (dbObjectReference.Type == DbObjectType.Database)
					{
						str = dbObjectReference.Name;
						break;
					}
				}
			}
			return str;
		}

		public static bool HasPrimaryKey(this ITableModel model)
		{
			for (int index = 0; index < model.Columns.Count; ++index)
			{
				if (model.Columns[index].IsPrimary)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true for a table with no columns, since no column fails the test.
		/// </summary>
		public static bool HasOnlyPrimaryKeyColumns(this ITableModel model)
		{
			for (int index = 0; index < model.Columns.Count; ++index)
			{
				if (!model.Columns[index].IsPrimary)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Any ColumnsOrder value outside the two defined members, such as a cast integer, throws
		/// InvalidOperationException; the sibling Get methods follow the same rule.
		/// </summary>
		public static IEnumerable<IColumnModel> GetPrimaryKeyColumns(this ITableModel model, ColumnsOrder order)
		{
			IEnumerable<IColumnModel> enumerable = model.Columns.Where<IColumnModel>(c => c.IsPrimary);
			switch (order)
			{
				case ColumnsOrder.Original:
					return enumerable;
				case ColumnsOrder.Alphabetically:
					return enumerable.OrderByAlphabetically();
				default:
					throw new InvalidOperationException("Unknown the order of columns.");
			}
		}

		public static IEnumerable<IColumnModel> GetColumnsExceptPrimaryKeys(this ITableModel model, ColumnsOrder order)
		{
			IEnumerable<IColumnModel> enumerable = model.Columns.Where<IColumnModel>(c => !c.IsPrimary);
			switch (order)
			{
				case ColumnsOrder.Original:
					return enumerable;
				case ColumnsOrder.Alphabetically:
					return enumerable.OrderByAlphabetically();
				default:
					throw new InvalidOperationException("Unknown the order of columns.");
			}
		}

		/// <summary>
		/// In original order this returns the Columns collection itself, not a filtered query.
		/// </summary>
		public static IEnumerable<IColumnModel> GetColumns(this ITableModel model, ColumnsOrder order)
		{
			switch (order)
			{
				case ColumnsOrder.Original:
					return model.Columns;
				case ColumnsOrder.Alphabetically:
					return model.Columns.OrderByAlphabetically();
				default:
					throw new InvalidOperationException("Unknown the order of columns.");
			}
		}

		/// <summary>
		/// Like HasOnlyPrimaryKeyColumns, this is true when there are no columns.
		/// </summary>
		public static bool HasOnlyAutoIncrementColumns(this ITableModel model)
		{
			for (int index = 0; index < model.Columns.Count; ++index)
			{
				if (!model.Columns[index].IsAutoIncrement)
					return false;
			}
			return true;
		}

		public static bool HasAutoIncrementColumns(this ITableModel model)
		{
			for (int index = 0; index < model.Columns.Count; ++index)
			{
				if (model.Columns[index].IsAutoIncrement)
					return true;
			}
			return false;
		}

		public static IEnumerable<IColumnModel> GetAutoIncrementColumns(this ITableModel model, ColumnsOrder order)
		{
			IEnumerable<IColumnModel> enumerable = model.Columns.Where<IColumnModel>(c => c.IsAutoIncrement);
			switch (order)
			{
				case ColumnsOrder.Original:
					return enumerable;
				case ColumnsOrder.Alphabetically:
					return enumerable.OrderByAlphabetically();
				default:
					throw new InvalidOperationException("Unknown the order of columns.");
			}
		}

		public static IEnumerable<IColumnModel> GetColumnsExceptAutoIncrement(this ITableModel model, ColumnsOrder order)
		{
			IEnumerable<IColumnModel> enumerable = model.Columns.Where<IColumnModel>(c => !c.IsAutoIncrement);
			switch (order)
			{
				case ColumnsOrder.Original:
					return enumerable;
				case ColumnsOrder.Alphabetically:
					return enumerable.OrderByAlphabetically();
				default:
					throw new InvalidOperationException("Unknown the order of columns.");
			}
		}

		/// <summary>
		/// Ordinal comparison sorts by character code, so "Name" precedes "id" because 'N' (78) is
		/// lower than 'i' (105). OrderBy is stable, so equal names keep their original relative
		/// order.
		/// </summary>
		private static IEnumerable<IColumnModel> OrderByAlphabetically(this IEnumerable<IColumnModel> c)
		{
			return c.OrderBy<IColumnModel, string>(o => o.Name, StringComparer.Ordinal);
		}
	}
}
