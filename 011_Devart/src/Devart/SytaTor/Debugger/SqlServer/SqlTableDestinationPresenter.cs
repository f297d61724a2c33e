using System.Collections.Generic;
using System.Data;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.UI.Interfaces;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor.Debugger.SqlServer
{
	/// <summary>
	/// What the debug wizard's object picker lists on a SQL Server: the databases of the connection and the stored
	/// procedures of one of them (with whether each is encrypted, which the wizard's filter refuses). Functions are not
	/// listed: the model has no SQL Server function that the wizard's page takes (an IDbProcedure).
	/// </summary>
	public class SqlTableDestinationPresenter : ITableDestinationPresenter
	{
		public IList<string> GetOwners(IDataConnection connection)
		{
			return connection.ConnectionSupport.GetDatabaseNames(true);
		}

		public IList<IDbObject> GetObjects(IDataConnection connection, string owner, ListContentTypes contentTypes)
		{
			var objects = new List<IDbObject>();
			if ((contentTypes & ListContentTypes.Procedure) == 0)
				return objects;
			IDataConnectionSupport support = connection.ConnectionSupport;
			IDbConnectionExtension lent = support.LockIDbConnection(owner);
			try
			{
				using (IDbCommand command = lent.CreateCommand())
				{
					command.CommandText = "SELECT SCHEMA_NAME(schema_id), name, OBJECTPROPERTY(object_id, 'IsEncrypted') FROM sys.procedures ORDER BY 1, 2";
					using (IDataReader reader = command.ExecuteReader())
						while (reader.Read())
							objects.Add(new SqlProcedure(support, owner, reader.GetString(0), reader.GetString(1)) { IsEncrypted = reader.GetInt32(2) == 1 });
				}
			}
			finally
			{
				support.UnlockIDbConnection(lent, false, false);
			}
			return objects;
		}
	}
}
