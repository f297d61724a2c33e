/*
 * Provides the SQL Server summary controllers that turn database objects into rows for a summary
 * grid. Each controller that shows rows pairs GetDataRow with GetPropertySchema. The values in a
 * row must line up, index by index, with the schema's columns: the object itself comes first, then
 * its image, then its properties. The column and constraint controllers produce their text by
 * describing a related object first. The database controller maps child type names to collections,
 * adds columns by server version, and counts objects of every listed type with a single query.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.DbObjectControllers.SqlServer;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Data;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.SytaTor.Utils;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectControllers.SqlServer
{
	/// <summary>
	/// Summarizes a certificate in ten columns, ending with its encryption type as keyword text.
	/// </summary>
	internal class SqlCertificateSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		/// <summary>
		/// The values are added in the same order as the columns in GetPropertySchema, so moving or
		/// adding a value requires the same change there.
		/// </summary>
		public override object[] GetDataRow(ISummaryObject obj)
		{
			SqlCertificate certificate = (SqlCertificate)obj;

			ArrayList row = new ArrayList();
			row.Add(certificate);
			row.Add(this.GetImage(certificate));
			row.Add(certificate.Name);
			row.Add(certificate.SchemaName);
			row.Add(certificate.PrincipalName);
			row.Add(certificate.Subject);
			row.Add(certificate.Issuer);
			row.Add(certificate.StartDate);
			row.Add(certificate.EndDate);

			// Only the four known encryption types map to keyword text. Any other enum value
			// produces the literal "Unknown" rather than an exception, so the row always has ten
			// values.
			switch (certificate.EncryptionType)
			{
				case SqlCertificate.CertificateEncryptionType.NoPrivateKey:
					row.Add("NO_PRIVATE_KEY");
					break;
				case SqlCertificate.CertificateEncryptionType.EncryptedByMasterKey:
					row.Add("ENCRYPTED_BY_MASTER_KEY");
					break;
				case SqlCertificate.CertificateEncryptionType.EncryptedByPassword:
					row.Add("ENCRYPTED_BY_PASSWORD");
					break;
				case SqlCertificate.CertificateEncryptionType.EncryptedByServiceMasterKey:
					row.Add("ENCRYPTED_BY_SERVICE_MASTER_KEY");
					break;
				default:
					row.Add("Unknown");
					break;
			}

			return row.ToArray();
		}

		/// <summary>
		/// Ten columns, matching the ten values from GetDataRow. The first column, named
		/// "SummaryObject", carries the object itself, and the untitled 16-wide column carries its
		/// image.
		/// </summary>
		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject obj)
		{
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(GlossaryRes.Schema, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.Subject, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.Issuer, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.StartDate, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.EndDate, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.EncryptionType, typeof(string), 200),
				};
		}
	}

	/// <summary>
	/// Summarizes a CLR type. Its class and assembly names fill the last two of seven columns.
	/// </summary>
	internal class SqlClrTypeSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		/// <summary>
		/// Seven values, in the same order as the seven schema columns below.
		/// </summary>
		public override object[] GetDataRow(ISummaryObject obj)
		{
			SqlClrType clrType = (SqlClrType)obj;
			return new ArrayList
				{
					clrType,
					this.GetImage(clrType),
					clrType.Name,
					clrType.SchemaName,
					clrType.PrincipalName,
					clrType.ClassName,
					clrType.AssemblyName
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject obj)
		{
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(GlossaryRes.Schema, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100),
					new SummaryPropertyColumn(GlossaryRes.Class, typeof(string), 200),
					new SummaryPropertyColumn(GlossaryRes.Assembly, typeof(string), 200)
				};
		}
	}

	/// <summary>
	/// Summarizes a table column. Its text comes from describing the owning object first, and
	/// OnGroupDescribing limits which groups that describe loads.
	/// </summary>
	internal class SqlColumnSummaryController : DbColumnSummaryController
	{			
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		/// <summary>
		/// Primary, unique and nullable are passed as raw values to match the bool columns in the
		/// schema. The type comes from DataType.GetTypeString, so DataType must not be null.
		/// </summary>
		public override object[] GetDataRow(ISummaryObject obj)
		{
			SqlColumn column = (SqlColumn)obj;
			return new ArrayList
				{
					column,
					this.GetImage(column),
					column.Name,
					column.IsPrimary,
					column.IsUnique,
					column.Nullable,
					column.DataType.GetTypeString()
				}.ToArray();
		}

		/// <summary>
		/// Builds the properties from this controller's own schema and row, so the result always
		/// holds exactly one value row for the given column. The cache, operation and callback
		/// arguments are not consulted.
		/// </summary>
		protected override ISummaryProperties GetProperties(ISummaryObject obj, bool useCache,
			IAsyncOperation operation, OnStartInternalOperationHandler startInternalOperation)
		{
			SummaryProperties properties = new SummaryProperties();
			foreach (SummaryPropertyColumn column in GetPropertySchema(obj))
				properties.Columns.Add(column);
			properties.Values.Add(GetDataRow(obj));
			return properties;
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject obj)
		{
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 100),
					new SummaryPropertyColumn(GlossaryRes.Primary, typeof(bool), 70),
					new SummaryPropertyColumn(GlossaryRes.Unique, typeof(bool), 70),
					new SummaryPropertyColumn(GlossaryRes.AllowNulls, typeof(bool), 70),
					new SummaryPropertyColumn(GlossaryRes.Type, typeof(string), 100)
				};
		}

		/// <summary>
		/// Describes the owning object before calling the base text generation, so the owner's
		/// metadata is loaded before the text is built. The object must implement IDbColumn.
		/// </summary>
		protected override string GetText(ISummaryObject obj, bool useCache, IAsyncOperation operation, OnStartInternalOperationHandler startInternalOperation)
		{
			IDbColumn dbColumn = (IDbColumn)obj;				
			DescribeDbObject(dbColumn.OwnerObject, useCache, operation, startInternalOperation);
			return base.GetText(obj, useCache, operation, startInternalOperation);
		}

		/// <summary>
		/// Runs during the owner's describe. The base handler may already have cancelled the group,
		/// in which case nothing more is decided. Column, index-constraint, extended-property and
		/// index-column groups are allowed. The Index group is allowed only when the describer's
		/// group name is "View". Every other group is cancelled to limit the describe to what
		/// column text needs.
		/// </summary>
		protected override void OnGroupDescribing(object operationTarget, GroupDescribingEventArgs e)
		{
			base.OnGroupDescribing(operationTarget, e);
			if (e.Cancel)
				return;

			switch (e.GroupName)
			{
				case "Column":
				case "IndexConstraint":
				case "ExtendedColumnProperty":
				case "IndexColumn":
					return;
				case "Index":
					if ((operationTarget as IDbObjectDescriber).GroupName != "View")
						e.Cancel = true;
					return;
				default:
					e.Cancel = true;
					return;
			}
		}
	}

	internal class SqlConstraintSummaryController : DbConstraintSummaryController
	{			
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		/// <summary>
		/// A constraint's text is the DDL of the index that has the same name in the owner's
		/// Indexes collection. The owner must therefore be an IDbTable, and such an index must
		/// exist. The index is described with the given cache flag before its DDL is generated.
		/// </summary>
		protected override string GetText(ISummaryObject obj, bool useCache, IAsyncOperation operation, OnStartInternalOperationHandler startInternalOperation)
		{
			IDbObject dbConstraint = (IDbObject)obj;
			DbIndex dbIndex = ((DbIndexCollection)((IDbTable)dbConstraint.OwnerObject).Indexes)[dbConstraint.Name];
			dbIndex.Describe(useCache, null);
			return dbIndex.GetDdlText(null);
		}
	}

	internal class SqlDatabaseSummaryController : DbDatabaseSummaryController
	{			
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		/// <summary>
		/// System databases and snapshots return their containing collection as parent. All others
		/// defer to the base controller. The cast with as assumes c is a SqlDatabase.
		/// </summary>
		public override ISummaryObject GetParent(ISummaryObject c)
		{
			SqlDatabase database = c as SqlDatabase;
			if (database.IsSystem || database.IsSnapshot)
				return database.Collection;

			return base.GetParent(c);
		}

		/// <summary>
		/// Maps each child type name to the matching database collection. For example,
		/// "PartitionScheme" returns PartitionSchemas. Names not listed fall through to the base
		/// controller.
		/// </summary>
		public override ISummaryObject GetChild(ISummaryObject c, string childTypeName)
		{
			SqlDatabase database = (SqlDatabase)c;
			switch (childTypeName)
			{
				case "Synonym":
					return database.Synonyms;
				case "Sequence":
					return database.Sequences;
				case "Assembly":
					return database.Assemblies;
				case "Rule":
					return database.Rules;
				case "Default":
					return database.Defaults;
				case "ClrType":
					return database.ClrTypes;
				case "UserDataType":
					return database.UserDataTypes;
				case "UserTableType":
					return database.UserTableTypes;
				case "XmlSchemaCollection":
					return database.XmlSchemaCollections;
				case "MessageType":
					return database.MessageTypes;
				case "Contract":
					return database.Contracts;
				case "Queue":
					return database.Queues;
				case "Route":
					return database.Routes;
				case "RemoteServiceBinding":
					return database.RemoteServiceBindings;
				case "Service":
					return database.Services;
				case "BrokerPriority":
					return database.BrokerPriorities;
				case "EventNotification":
					return database.EventNotifications;
				case "FullTextCatalog":
					return database.FullTextCatalogs;
				case "PartitionScheme":
					return database.PartitionSchemas;
				case "PartitionFunction":
					return database.PartitionFunctions;
				case "FullTextStoplist":
					return database.FullTextStoplists;
				case "SearchPropertyList":
					return database.SearchPropertyLists;
				case "User":
					return database.Users;
				case "DatabaseRole":
					return database.Roles;
				case "Schema":
					return database.Schemas;
				case "SymmetricKey":
					return database.SymmetricKeys;
				case "AsymmetricKey":
					return database.AsymmetricKeys;
				case "Certificate":
					return database.Certificates;
				case "Programmability":
					return database.Programmabilities;
				case "ServiceBroker":
					return database.ServiceBroker;
				case "Storage":
					return database.Storage;
				case "SecurityObject":
					return database.SecurityObjects;
				case "DdlTrigger":
					return database.DdlTriggers;
				default:
					return base.GetChild(c, childTypeName);
			}
		}

		/// <summary>
		/// Always adds 18 fixed values. The schema below also starts with 18 columns, so the two
		/// stay aligned before any version-dependent additions.
		/// </summary>
		public override object[] GetDataRow(ISummaryObject c)
		{
			SqlDatabase database = c as SqlDatabase;
			ArrayList row = new ArrayList();
			row.Add(database);
			row.Add(this.GetImage(database));
			row.Add(database.Name);
			row.Add(database.PrincipalName);
			row.Add(database.CollationName);
			row.Add(database.CompatibilityLevel);
			row.Add(database.CreateDate);
			row.Add(database.IsAutoClose);
			row.Add(database.IsQuotedIdentifier);
			row.Add(database.IsNumericRoundabort);
			row.Add(database.IsArithabort);
			row.Add(database.IsAutoShrink);
			row.Add(database.IsFulltextEnabled);
			row.Add(database.UserAccess);
			row.Add(database.IsAnsiWarnings);
			row.Add(database.IsAnsiPadding);
			row.Add(database.IsAnsiNulls);
			row.Add(database.IsAnsiNullDefault);
			// The thresholds here must match those in GetPropertySchema. For a ServerVersionNumber
			// of 9500000, the row adds one value for 19 in total. At 10000000 or above, both
			// checks pass and the row has 23 values. The second check is not nested, but that is
			// equivalent, since any number at least 10000000 also passes the first.
			if (database.ServerInformation.ServerVersionNumber >= 9000000)
				row.Add(database.IsBrokerEnabled);
			if (database.ServerInformation.ServerVersionNumber >= 10000000)
			{
				row.Add(database.IsEncrypted);
				row.Add(database.IsChangeTracking);
				row.Add(database.IsAutoCleanup);
				// The retention period becomes a single string: the number, a space, then the
				// keyword for its units, formatted with the current culture. This fills the one
				// string-typed retention column.
				row.Add(string.Format(CultureInfo.CurrentCulture, "{0} {1}", database.RetentionPeriod, SqlDatabase.GetRetentionPeriodUnitsKeyword(database.RetentionPeriodUnits)));
			}
			return row.ToArray();
		}

		/// <summary>
		/// Built as a list because the column count depends on the server version: 18, 19 or 23,
		/// mirroring GetDataRow.
		/// </summary>
		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
		{
			IList<SummaryPropertyColumn> schema = new List<SummaryPropertyColumn>();
			schema.Add(new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)));
			schema.Add(new SummaryPropertyColumn(null, typeof(Image), 16));
			schema.Add(new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200));
			schema.Add(new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100));
			schema.Add(new SummaryPropertyColumn(DbStringsRes.Collation, typeof(string), 200));
			schema.Add(new SummaryPropertyColumn(MsSqlSR.CompatibilityLevel, typeof(int), 100));
			schema.Add(new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof(DateTime), 70));
			schema.Add(new SummaryPropertyColumn("AUTO_CLOSE", typeof(bool), 100));
			schema.Add(new SummaryPropertyColumn("QUOTED_IDENTIFIER", typeof(bool), 100));
			schema.Add(new SummaryPropertyColumn("NUMERIC_ROUNDABORT", typeof(bool), 100));
			schema.Add(new SummaryPropertyColumn("ARITHABORT", typeof(bool), 100));
			schema.Add(new SummaryPropertyColumn("AUTO_SHRINK", typeof(bool), 100));
			schema.Add(new SummaryPropertyColumn(MsSqlSR.DatabaseFullText, typeof(bool), 100));
			schema.Add(new SummaryPropertyColumn(MsSqlSR.DatabaseUserAccess, typeof(string), 100));
			schema.Add(new SummaryPropertyColumn("ANSI_WARNINGS", typeof(bool), 100));
			schema.Add(new SummaryPropertyColumn("ANSI_PADDING", typeof(bool), 100));
			schema.Add(new SummaryPropertyColumn("ANSI_NULLS", typeof(bool), 100));
			schema.Add(new SummaryPropertyColumn("ANSI_NULL_DEFAULT", typeof(bool), 100));
			
			// Unlike GetDataRow, the schema can be requested for either a database or a database
			// collection. The server information is taken from whichever is passed. Anything that
			// is neither an IDbObject nor an IDbObjectCollection fails the cast.
			IServerInformation serverInformation = null;
			IDbObject dbObject = c as IDbObject;
			if (dbObject != null)
				serverInformation = dbObject.ServerInformation;
			else
				serverInformation = ((IDbObjectCollection)c).ServerInformation;
			if (serverInformation.ServerVersionNumber >= 9000000)
			{
				schema.Add(new SummaryPropertyColumn(MsSqlSR.DatabaseBrockerEnabled, typeof(bool), 100));
				if (serverInformation.ServerVersionNumber >= 10000000)
				{
					schema.Add(new SummaryPropertyColumn(MsSqlSR.DatabaseEncrypted, typeof(bool), 100));
					schema.Add(new SummaryPropertyColumn(MsSqlSR.ChangeTracking, typeof(bool), 100));
					schema.Add(new SummaryPropertyColumn(MsSqlSR.DatabaseIsAutoCleanup, typeof(bool), 100));
					schema.Add(new SummaryPropertyColumn(MsSqlSR.DatabaseRetentionPeriod, typeof(string), 100));
				}
			}
			return schema;

		}

		/// <summary>
		/// Produces one row per collection, each with its object count. The item types of all
		/// collections are gathered, then one query counts objects per type. The counts are read
		/// into a dictionary keyed by type name, and each collection's row is built from its count.
		/// </summary>
		protected override void FillProperties(ISummaryProperties properties, string collectionType, IList collections, DbCollectionSummaryController cController,
			IDataConnectionSupport connectionSupport, IAsyncOperation operation)
		{
			IDbCommandExtension command = null;
			try
			{
				// Gathers the item type of every collection so the count query covers them all in
				// one round trip.
				IList<string> types = new List<string>();
				foreach (DbObjectCollection col in collections)
					types.Add(col.ItemType);
				// Checked once before any database work. Cancelling later does not interrupt the
				// query loop.
				if (operation != null && operation.CancelRequested)
					throw new OperationCanceledException();

				IDictionary<string, int> countTable = new Dictionary<string, int>();
				string sql = SqlMetadataSql.GetCountObjectsByTypeQuery(connectionSupport.ServerInformation,
					collectionType, connectionSupport.SchemaType, types, false);
				// If no query is produced for this server, schema type and type list, nothing is
				// executed and every count below stays 0.
				if (!string.IsNullOrEmpty(sql))
				{
					// The command keeps the locked connection so the finally block can release it.
					// It remains null when no query runs, so there is nothing to unlock.
					command = connectionSupport.CreateCommand("");
					command.Connection = connectionSupport.LockIDbConnection(null);
					QueryHelper.ExecuteReader(connectionSupport, sql,
						delegate(IDataReader reader)
						{
							// Each result row is read as a type name (string) followed by a count
							// (int). Dictionary.Add throws if the result repeats a type name.
							while (reader.Read())
								countTable.Add(reader.GetString(0), reader.GetInt32(1));
						}
					);
				}

				foreach (DbObjectCollection col in collections)
				{
					int count = 0;
					// Types missing from the query result, or every type when no query ran, get a
					// count of 0, because TryGetValue sets the out value to its default.
					countTable.TryGetValue(col.ItemType, out count);
					properties.Values.Add(cController.GetDataRow(col, count));
				}
			}
			finally
			{
				// Releases the connection locked above, whether the counting succeeded, was
				// cancelled or threw.
				if (command != null)
					connectionSupport.UnlockIDbConnection(command.Connection, true, false);
			}
		}
	}

	/// <summary>
	/// Summarizes a default with only its name and schema, in four columns.
	/// </summary>
	internal class SqlDefaultSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		/// <summary>
		/// Four values, matching the four schema columns.
		/// </summary>
		public override object[] GetDataRow(ISummaryObject obj)
		{
			SqlDefault def = (SqlDefault)obj;
			return new ArrayList
				{
					def,
					this.GetImage(def),
					def.Name,
					def.SchemaName
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject obj)
		{
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(GlossaryRes.Schema, typeof(string), 200),
				};
		}
	}

	/// <summary>
	/// Summarizes a full-text catalog. Its path, filegroup, accent sensitivity and default flag
	/// fill the last four of eight columns.
	/// </summary>
	internal class SqlFullTextCatalogSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		/// <summary>
		/// Accent sensitivity and the default flag are passed as raw values to match the two bool
		/// columns at the end of the schema.
		/// </summary>
		public override object[] GetDataRow(ISummaryObject obj)
		{
			SqlFullTextCatalog fullTextCatalog = (SqlFullTextCatalog)obj;
			return new ArrayList
				{
					fullTextCatalog,
					this.GetImage(fullTextCatalog),
					fullTextCatalog.Name,
					fullTextCatalog.PrincipalName,
					fullTextCatalog.Path,
					fullTextCatalog.Filegroup,
					fullTextCatalog.AccentSensitivity,
					fullTextCatalog.IsDefault
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject obj)
		{
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.FullTextCatalogPath, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.FullTextCatalogFilegroup, typeof(string), 100),
					new SummaryPropertyColumn(MsSqlSR.FullTextCatalogAccentSensitivity, typeof(bool), 10),
					new SummaryPropertyColumn(SR.IsDefault, typeof(bool), 10)
				};
		}
	}

	/// <summary>
	/// Summarizes a full-text stoplist with only its name and principal, in four columns.
	/// </summary>
	internal class SqlFullTextStopListSummaryController : DbObjectSummaryController
	{
		protected override Guid Provider
		{
			get { return Constants.SqlProviderId; }
		}

		/// <summary>
		/// Four values, in the same order as the four schema columns below.
		/// </summary>
		public override object[] GetDataRow(ISummaryObject obj)
		{
			SqlFullTextStopList dbFullTextList = (SqlFullTextStopList)obj;
			return new ArrayList
				{
					dbFullTextList,
					this.GetImage(dbFullTextList),
					dbFullTextList.Name,
					dbFullTextList.PrincipalName
				}.ToArray();
		}

		public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject obj)
		{
			return new SummaryPropertyColumn[]
				{
					new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
					new SummaryPropertyColumn(null, typeof(Image), 16),
					new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
					new SummaryPropertyColumn(MsSqlSR.Principal, typeof(string), 200)
				};
		}
	}
}
