using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Devart.Data.SqlServer;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjectControllers.Refactoring;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.Utils;
using Devart.SytaTor.SqlServer;
using Devart.Shell;

namespace SytaTor.DbObjectControllers.SqlServer.Devart.Interops
{
	/// <summary>
	/// Dependency extractor for SQL Server.
	/// </summary>
	internal class DependencyExtractorForSqlServer : DependencyExtractor
	{
		#region ctors

		/// <summary>
		/// Initializes a new instance of the <see cref="DependencyExtractorForSqlServer"/> class.
		/// </summary>
		/// <param name="container">The <see cref="IIocContainer">container</see>.</param>
		/// <param name="connection">The connection to the server.</param>
		public DependencyExtractorForSqlServer(IIocContainer container, IDataConnectionSupport connection)
			: base(container, connection)
		{
		}

		#endregion


		#region Overrides

		/// <summary>
		/// Retrieves a list of objects that use a given database object.
		/// </summary>
		/// <param name="asyncOperation">
		/// The <see cref="IAsyncOperation">operation</see> to pass as an argument if this method is called asynchronously; or NULL if it is called synchronously.
		/// </param>
		/// <param name="isDependent">Whether requested objects dependent or required.</param>
		/// <param name="isRecursive">Whether deep search is required on nested levels.</param>
		/// <param name="objectType">
		/// The type of the object for which the dependencies are to be defined.
		/// </param>
		/// <param name="objectSchema">The schema of the object that a dependency list is requested for.</param>
		/// <param name="objectName">The name of the object that a dependency list is requested for.</param>
		/// <param name="parentName">Parent object name.</param>
		/// <param name="getBodyAction">Specifies which source of the object body should be used.</param>
		/// <param name="dbObject">The database object for which a dependency list is requested.</param>
		/// <returns>The list that returns the names of objects that use a given object.</returns>
		public override IList<DbDependencyInfo> GetDependentObjects(IAsyncOperation asyncOperation, bool isDependent, bool isRecursive,
			string objectType, string objectSchema, string objectName, string parentName = null, GetBodyAction getBodyAction = null, IDbObject dbObject = null)
		{
			// Cancellation is checked before the connection is opened and locked, and again inside
			// the callback, so a cancel that is already requested costs no round trip.
			if (asyncOperation != null && asyncOperation.CancelRequested)
				throw new OperationCanceledException();
			
			List<DbDependencyInfo> result = new List<DbDependencyInfo>();

			ExecuteReaderMethod(ConnectionSupport,
				GetUsedByScript(ConnectionSupport.ServerInformation,
					objectType,
					objectSchema,
					isDependent,
					objectName),
				getParameters(objectName), reader =>
					{
						if (asyncOperation != null && asyncOperation.CancelRequested)
							throw new OperationCanceledException();
						if (reader == null)
							return;

						for (; reader.Read();)
						{
							// Checked per row so a long result set can be abandoned mid-read. The
							// exception passes through ExecuteReaderMethod, which kills or unlocks
							// the connection on its way out.
							if (asyncOperation != null && asyncOperation.CancelRequested)
								throw new OperationCanceledException();

							var objName1 = reader.GetString(1);
							var objName3 = reader.GetString(2);
							var userType = reader.GetString(3);
							var func = userType;

							// For a schema, the query's third column is replaced by the name of
							// the passed dbObject. Here dbObject must not be null, or this line
							// throws.
							if (objectType == "Schema")
								objName3 = dbObject.Name;

							// Every dependent entry is recorded under the requested object's
							// schema, not under a schema read from the row.
							var objName2 = objectSchema;

							var internalObjectType = SqlDbObjectUtils.GetType(userType);
							// Only views, procedures and functions are flagged as having a body.
							// In GetDependencies the flag is always false.
							var hasBody = internalObjectType == "View" ||
											internalObjectType == "Procedure" ||
											internalObjectType == "Function";

							DbDependencyInfo dependencyInfo = new DependencyInfoForSqlServer(objName1, objName2, internalObjectType, hasBody, objName3);
							result.Add(dependencyInfo);

							// The raw type code from column 3 is kept in func so that a function
							// entry can be classified as table-valued from the same code its type
							// was derived from.
							if (internalObjectType == "Function")
								((DependencyInfoForSqlServer)dependencyInfo).CheckTableValued(func);
						}
					}, objectSchema);

			return result;
		}


		/// <summary>
		/// Retrieves a list of objects that a given database object depends on.
		/// </summary>
		/// <param name="asyncOperation">
		/// The <see cref="IAsyncOperation">operation</see> to pass as an argument if this method is called asynchronously; or NULL if it is called synchronously.
		/// </param>
		/// <param name="objectType">
		/// The type of the object for which the dependencies are to be defined.
		/// </param>
		/// <param name="objectName">The name of the object that a dependency list is requested for.</param>
		/// <param name="objectSchema">The schema of the object that a dependency list is requested for.</param>
		/// <param name="command">A command for the logical connection.</param>
		/// <param name="o">The database object for which a dependency list is requested.</param>
		/// <returns>The list that returns the names of objects that a given object depends on.</returns>
		public override IList<DbDependencyInfo> GetDependencies(IAsyncOperation asyncOperation, string objectType,
			string objectName, string objectSchema, IDbCommandExtension command = null, IDbObject o = null)
		{
			List<DbDependencyInfo> result = new List<DbDependencyInfo>();
			ExecuteReaderMethod(ConnectionSupport, GetDependsOnScript(objectType, objectName, objectSchema, ConnectionSupport.ServerInformation, o), getParameters(objectName),
				reader =>
				{
					try
					{
						if (asyncOperation != null && asyncOperation.CancelRequested)
						throw new OperationCanceledException();

						if (reader == null)
							return;

						for (; reader.Read(); )
						{
							string dbServerObjectName = null;
							string dbServerObjectSchema = null;
							string dbServerObjectType = null;
							string dbServerFuncType = null;
							int isConstraint = -1;

							// Column 0 is parsed leniently. A NULL or non-numeric value leaves
							// isConstraint at -1, which later forces the type to "Unknown".
							object isCon = reader.GetValue(0);
							if (isCon != DBNull.Value)
								int.TryParse(isCon.ToString(), out isConstraint);

							dbServerObjectName = reader.GetString(1);
							dbServerObjectSchema = reader.GetString(2);
							dbServerFuncType = reader.GetString(3);

							// Types that can have their own schema take it from column 4. The
							// remaining types use the requested objectSchema, since their queries
							// return no such column. Any type not listed here leaves
							// dbServerObjectType null.
							switch (objectType)
							{
								case "Table":
								case "View":
								case "Synonym":
								case "Trigger":
								case "XmlSchemaCollection":
								case "Procedure":
								case "Aggregate":
								case "DdlTrigger":
								case "Function":
									dbServerObjectType = reader.GetString(4);
									break;
								case "ClrType":
								case "UserTableType":
								case "UserDataType":
								case "Sequence":
								case "Default":
								case "Rule":
								case "Assembly":
								case "RemoteServiceBinding":
								case "Route":
								case "BrokerPriority":
								case "EventNotification":
								case "Service":
								case "Queue":
								case "Contract":
								case "MessageType":
								case "DatabaseRole":
								case "ApplicationRole":
								case "User":
								case "AsymmetricKey":
								case "SymmetricKey":
								case "Certificate":
								case "Schema":
								case "FullTextCatalog":
								case "FullTextStoplist":
								case "PartitionScheme":
								case "PartitionFunction":
								case "SearchPropertyList":
								case "SecurityPolicy":
								case "ColumnMasterKey":
								case "ColumnEncryptionKey":
									dbServerObjectType = objectSchema;
									break;
							}

							string objType;
							// For example, a row with column 0 = NULL, or with an empty type code
							// in column 3, is reported with type "Unknown" instead of being mapped
							// through SqlDbObjectUtils.
							if (isConstraint == -1 || String.IsNullOrEmpty(dbServerFuncType))
								objType = "Unknown";
							else
								objType = SqlDbObjectUtils.GetType(dbServerFuncType);

							// Rows with an empty name are skipped and never added to the result.
							if (dbServerObjectName != string.Empty)
							{
								DependencyInfoForSqlServer dependencyInfo = new DependencyInfoForSqlServer(dbServerObjectName,
									dbServerObjectType,
									objType,
									false,
									dbServerObjectSchema);
								result.Add(dependencyInfo);

								if (objType == "Function")
									dependencyInfo.CheckTableValued(dbServerFuncType);
							}
						}
					}
					finally
					{
						// Closing here as well as in ExecuteReaderMethod is harmless, because
						// IsClosed guards the second close. By the time ExecuteReaderMethod checks
						// EndOfData, the reader has already been closed on every path.
						if (reader != null && !reader.IsClosed)
							reader.Close();
					}
				}, objectSchema);
			return result;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Create and execute method with parameters
		/// </summary>
		/// <param name="connection">connection</param>
		/// <param name="commandText">command text</param>
		/// <param name="parameters">list of parameters</param>
		/// <param name="action">action</param>
		/// <param name="database">value passed when the connection is locked</param>
		private static void ExecuteReaderMethod(IDataConnectionSupport connection, string commandText, Hashtable parameters, ReaderReadDelegate action, string database = null)
		{
			connection.Open();
			// The connection is locked for the duration of one query. For both public methods the
			// object's schema is passed as the database argument.
			IDbConnectionExtension conn = connection.LockIDbConnection(database);
			IDbCommandExtension command = connection.CreateCommand(commandText);
			((IDbCommand)command).Connection = (IDbConnection)conn;
			try
			{
				IDbDataReader reader = (IDbDataReader)ExecuteReader(command, CommandBehavior.Default, parameters);
				try
				{
					if (action != null)
						action((IDataReader)reader);
				}
				finally
				{
					if (reader != null)
					{
						// Stopping early leaves unread rows on the locked connection. When the
						// provider can kill it, the connection is killed instead of drained, and
						// conn is set to null so the outer finally does not unlock or return a
						// killed connection.
						if (!reader.EndOfData && connection.SupportKillIDbConnection)
						{
							connection.KillIDbConnectionAsync((IDbConnection)conn, null, null);
							conn = null;
						}
						((IDataReader)reader).Close();
					}
				}
			}
			finally
			{
				// Runs on every path, including an OperationCanceledException thrown inside the
				// reader callback, so the lock taken by LockIDbConnection is always released
				// unless the connection was handed to KillIDbConnectionAsync above.
				if (conn != null)
					connection.UnlockIDbConnection((IDbConnection)conn, true, false);
			}
		}

		private static IDataReader ExecuteReader(IDbCommandExtension command, CommandBehavior behavior, Hashtable parameters)
		{
			// Assumes the command created by the connection is a SqlCommand. Any other type makes
			// the cast yield null and the next line throw NullReferenceException.
			SqlCommand sqlCommand = command as SqlCommand;
			sqlCommand.ParameterCheck = true;
			if (parameters != null)
			{
				foreach (DictionaryEntry item in parameters)
				{
					// Parameters that already exist on the command are overwritten rather than
					// added again, so a name that appears both in the command and in the table
					// does not raise a duplicate-parameter error.
					if (sqlCommand.Parameters.Contains(item.Key.ToString()))
						sqlCommand.Parameters[item.Key.ToString()].Value = item.Value;
					else
						sqlCommand.Parameters.Add(item.Key.ToString(), item.Value);
				}
			}
			return ((IDbCommand)command).ExecuteReader(behavior);
		}

		private string GetUsedByScript(IServerInformation serverInformation, string objectType, string objectSchema, bool isDependent, params string[] namesToFindInSource)
		{
			// Version numbers are compared as a packed integer. 9000000 is the threshold this
			// method treats as SQL Server 2005, and anything below it is rejected before any query
			// is chosen.
			if (ServerInfo.ServerVersionNumber < 9000000)
				throw new NotSupportedException("The 'Used By' function is available since version SQL Server 2005.");

			switch (objectType)
			{
				case "Table":
					return SqlMetadataSql.GetUsedByForTable(ServerInfo);
				case "View":
					return SqlMetadataSql.GetUsedByForView(ServerInfo);
				case "Synonym":
					return SqlMetadataSql.GetUsedByForSynonym(ServerInfo);
				case "Procedure":
					return SqlMetadataSql.GetUsedByForProcedure(ServerInfo);
				case "Function":
				case "Aggregate":
					return SqlMetadataSql.GetUsedByForFunction(ServerInfo);
				case "XmlSchemaCollection":
					return SqlMetadataSql.GetUsedByForXmlSchemaCollection(ServerInfo);
				case "ClrType":
					return SqlMetadataSql.GetUsedByForCLRType(ServerInfo);
				case "UserTableType":
					return SqlMetadataSql.GetUsedByForUserTableType(ServerInfo);
				case "UserDataType":
					return SqlMetadataSql.GetUsedByForUserDataType(ServerInfo);
				case "Sequence":
					return SqlMetadataSql.GetUsedByForSequence(ServerInfo);
				case "Default":
					return SqlMetadataSql.GetUsedByForDefault(ServerInfo);
				case "Rule":
					return SqlMetadataSql.GetUsedByForRule(ServerInfo);
				case "Assembly":
					return SqlMetadataSql.GetUsedByForAssembly(ServerInfo);
				case "Schema":
					return SqlMetadataSql.GetUsedByForSchema(ServerInfo);
				case "Service":
					return SqlMetadataSql.GetUsedByForService(ServerInfo);
				case "Queue":
					return SqlMetadataSql.GetUsedByForQueue(ServerInfo);
				case "Contract":
					return SqlMetadataSql.GetUsedByForContract(ServerInfo);
				case "MessageType":
					return SqlMetadataSql.GetUsedByForMessageType(ServerInfo);
				case "User":
				case "DatabaseRole":
				case "ApplicationRole":
					return SqlMetadataSql.GetUsedByForRole(ServerInfo);
				case "AsymmetricKey":
					return SqlMetadataSql.GetUsedByForAsymmetricKey(ServerInfo);
				case "SymmetricKey":
					return SqlMetadataSql.GetUsedByForSymmetricKey(ServerInfo);
				case "Certificate":
					return SqlMetadataSql.GetUsedByForCertificate(ServerInfo);
				case "FullTextCatalog":
					return SqlMetadataSql.GetUsedByForFullTextCatalog(ServerInfo);
				case "FullTextStoplist":
					return SqlMetadataSql.GetUsedByForFullTextStoplist(ServerInfo);
				case "PartitionScheme":
					return SqlMetadataSql.GetUsedByForPartitionScheme(ServerInfo);
				case "PartitionFunction":
					return SqlMetadataSql.GetUsedByForPartitionFunction(ServerInfo);
				case "SearchPropertyList":
					return SqlMetadataSql.GetUsedByForSearchPropertyList(ServerInfo);
				case "ColumnMasterKey":
					return SqlMetadataSql.GetUsedByForColumnMasterKey(ServerInfo);
				case "ColumnEncryptionKey":
					// Only ColumnEncryptionKey passes the schema argument to its query builder.
					// Every other type gets a query that depends on the server information alone.
					return SqlMetadataSql.GetUsedByForColumnEncryptionKey(ServerInfo, objectSchema);
				// Unknown types throw MessageException here, while GetDependsOnScript throws
				// NotImplementedException. Callers that catch by type must handle both.
				default:
					throw new MessageException(string.Format("Not supported object type {0}", objectType));
			}
		}

		/// <summary>
		/// Both queries are bound through this single parameter table built from the object name,
		/// so the queries must use the parameter names it produces.
		/// </summary>
		private Hashtable getParameters(string objectName)
		{
			return SqlMetadataSql.GetParameters(objectName);
		}

		private string GetDependsOnScript(string objectType, string objectName, string objectSchema, IServerInformation cnSupport, IDbObject o)
		{
			// Same version gate as GetUsedByScript, but it reads the version from the passed
			// server information instead of ServerInfo.
			if (cnSupport.ServerVersionNumber < 9000000)
				throw new NotSupportedException("The 'Depends On' function is available since version SQL Server 2005.");

			switch (objectType)
			{
				case "Table":
					return SqlMetadataSql.GetDependsOnForTable(cnSupport);
				case "View":
					return SqlMetadataSql.GetDependsOnForView(cnSupport);
				case "Synonym":
					return SqlMetadataSql.GetDependsOnForSynonym(cnSupport);
				case "Trigger":
					return SqlMetadataSql.GetDependsOnForDmlTrigger(cnSupport, o);
				case "ClrType":
					return SqlMetadataSql.GetDependsOnForCLRType(cnSupport);
				case "UserTableType":
					return SqlMetadataSql.GetDependsOnForUserTableType(cnSupport);
				case "UserDataType":
					return SqlMetadataSql.GetDependsOnForUserDataType(cnSupport);
				case "Sequence":
					return SqlMetadataSql.GetDependsOnForSequence(cnSupport);
				case "Assembly":
					return SqlMetadataSql.GetDependsOnForAssembly(cnSupport);
				case "Function":
				case "Procedure":
					return SqlMetadataSql.GetDependsOnForSourceObject(cnSupport);
				case "DdlTrigger":
					return SqlMetadataSql.GetDependsOnForDdlTrigger(cnSupport);
				case "Schema":
					return SqlMetadataSql.GetDependsOnForSchema(cnSupport);
				case "RemoteServiceBinding":
					return SqlMetadataSql.GetDependsOnForRemoteServiceBinding(cnSupport);
				case "Route":
					return SqlMetadataSql.GetDependsOnForRoute(cnSupport);
				case "BrokerPriority":
					return SqlMetadataSql.GetDependsOnForBrokerPriority(cnSupport);
				case "EventNotification":
					return SqlMetadataSql.GetDependsOnForEventNotification(cnSupport);
				case "Service":
					return SqlMetadataSql.GetDependsOnForService(cnSupport);
				case "Queue":
					return SqlMetadataSql.GetDependsOnForQueue(cnSupport);
				case "Contract":
					return SqlMetadataSql.GetDependsOnForContract(cnSupport);
				case "MessageType":
					return SqlMetadataSql.GetDependsOnForMessageType(cnSupport);
				case "DatabaseRole":
				case "ApplicationRole":
				case "User":
					return SqlMetadataSql.GetDependsOnForRole(cnSupport);
				case "AsymmetricKey":
					return SqlMetadataSql.GetDependsOnForAsymmetricKey(cnSupport);
				case "SymmetricKey":
					return SqlMetadataSql.GetDependsOnForSymmetricKey(cnSupport);
				case "Certificate":
					return SqlMetadataSql.GetDependsOnForCertificate(cnSupport);
				case "FullTextCatalog":
					return SqlMetadataSql.GetDependsOnForFullTextCatalog(cnSupport);
				case "FullTextStoplist":
					return SqlMetadataSql.GetDependsOnForFullTextStoplist(cnSupport);
				case "PartitionScheme":
					return SqlMetadataSql.GetDependsOnForPartitionScheme(cnSupport);
				case "SearchPropertyList":
					return SqlMetadataSql.GetDependsOnForSearchPropertyList(cnSupport);
				case "SecurityPolicy":
					return SqlMetadataSql.GetDependsOnForSecurityPolicy(cnSupport);
				case "ColumnEncryptionKey":
					return SqlMetadataSql.GetDependsOnForColumnEncryptionKey(cnSupport);
				default:
					throw new NotImplementedException("Not supported object Type = " + objectType);
			}
		}

        #endregion
    }
}
