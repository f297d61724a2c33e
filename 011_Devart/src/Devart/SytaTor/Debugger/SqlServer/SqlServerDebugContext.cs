/*
 * A debug context that gets procedure text as stored-procedure command text and opens documents in
 * the SQL Server object editor.
 */
using Devart.SytaTor;
using Devart.SytaTor.Debugger;
using Devart.Shell.Debugger;
using System;
using System.Data;

namespace Devart.SytaTor.Debugger.SqlServer
{
	public class SqlServerDebugContext : DebugContext
	{
		public SqlServerDebugContext(DebugTarget target)
			: base(target)
		{
		}

		protected override string GetSqlText(IDbObject dbObject)
		{
			if (dbObject is IDbProcedure storedProcedure)
			{
				return storedProcedure.GetCommandText(CommandType.StoredProcedure);
			}
			// Objects that are not procedures give an empty SQL text.
			return string.Empty;
		}

		public override Guid EditorFactoryId => DocumentFactories.SqlServerObjectDocumentIdGuid;
	}
}
