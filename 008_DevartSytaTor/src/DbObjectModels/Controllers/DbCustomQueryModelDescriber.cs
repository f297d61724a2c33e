/*
 * Runs a custom query's definition text through its connection to get a schema table. It then
 * hands that table to a subclass to fill in the query model, and finally requires the query to
 * have a UID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.DbObjectModels.Controllers
{

	public abstract class DbCustomQueryModelDescriber
	{
		/// <summary>
		/// Subclasses fill the query from the schema table, and DescribeQuery checks afterwards
		/// that this step set a UID.
		/// </summary>
		protected abstract void InitializeFromSchemaTable(DbCustomQueryModel query, DataTable schemaTable);

		public void DescribeQuery(DbCustomQueryModel query)
		{
			var columns = new List<IColumnModel>();
			var schemaTable = QueryHelper.GetSchemaTable(query.ConnectionSupport, query.DefinitionText);
			InitializeFromSchemaTable(query, schemaTable);
			if (string.IsNullOrEmpty(query.UID))
				throw new InvalidOperationException("Custom query UID can't be empty. Required to repository.");
		}
	}
}
