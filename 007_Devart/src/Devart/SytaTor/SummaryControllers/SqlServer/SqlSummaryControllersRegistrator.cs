/*
 * Maps SQL Server object types to the summary controllers that show them in the summary window,
 * and defines several of those controllers. RegisterSummaryControllers first runs the generic
 * registration and then adds one type-to-controller pair per call for this provider. A registered
 * controller supplies two things: a column list from GetPropertySchema and, for each object, a row
 * from GetDataRow. The two must agree in count and order. Every controller here puts the object
 * itself first, then its image, then the display values, and reports the SQL provider id as its
 * Provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjectControllers.SqlServer;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer.SummaryControllers;
using Devart.SytaTor.SqlServer;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers.SqlServer
{
  /// <summary>
  /// Holds the single registration entry point for the SQL provider, and keeps no state of its own.
  /// </summary>
  public static class SqlSummaryControllersRegistrator
  {
    /// Регистрация контроллеров для объектов Summary
    public static void RegisterSummaryControllers(ISummaryWindowService summaryWindowService)
    {
      // Инициализируем контроллеры по умолчанию
      DbSummaryControllersRegistrator.RegisterSummaryControllers(summaryWindowService);

#region Регистрация контроллеров для Sql-провайдера

      //Server
      summaryWindowService.RegisterController(ServiceManager.GetContainer(Constants.SqlProviderId).Resolve<IDataConnectionSupport>(new object[0]).GetType(), typeof(DatabaseViews.DatabaseSummaryController));
      // Collections
      summaryWindowService.RegisterController(typeof(DbColumnCollection), typeof(DbCollectionSummaryController));
      // Database
      summaryWindowService.RegisterController(typeof(SqlDatabase), typeof(SqlDatabaseSummaryController));

      // Tables
      summaryWindowService.RegisterController(typeof(SqlTable), typeof(TableSummaryController));
      // The pairs below are added after the generic ones from DbSummaryControllersRegistrator.
      // Each call keys the controller type by the exact object type passed in the first argument.
      summaryWindowService.RegisterController(typeof(SqlColumn), typeof(SqlColumnSummaryController));
      summaryWindowService.RegisterController(typeof(SqlView), typeof(SqlViewSummaryController));
      summaryWindowService.RegisterController(typeof(SqlFunction), typeof(SqlFunctionSummaryController));
      summaryWindowService.RegisterController(typeof(SqlSynonym), typeof(SynonymSummaryController));
      summaryWindowService.RegisterController(typeof(SqlProcedure), typeof(SqlProcedureSummaryController));
      summaryWindowService.RegisterController(typeof(SqlParameter), typeof(DbParameterSummaryController));
      summaryWindowService.RegisterController(typeof(SqlTrigger), typeof(TriggerSummaryController));
      // The DDL and DML trigger types are registered separately but share
      // TriggerSummaryController. That controller tells the two apart at row-building time by the
      // ObjectType string.
      summaryWindowService.RegisterController(typeof(SqlDdlTrigger), typeof(TriggerSummaryController));
      summaryWindowService.RegisterController(typeof(SqlDmlTrigger), typeof(TriggerSummaryController));
      // All index kinds, whether relational, hash, columnstore, XML or spatial, go to the same
      // SqlIndexSummaryController. Statistics, registered between them, use their own controller.
      summaryWindowService.RegisterController(typeof(SqlRelationalIndex), typeof(SqlIndexSummaryController));
      summaryWindowService.RegisterController(typeof(SqlRelationalHashIndex), typeof(SqlIndexSummaryController));
      summaryWindowService.RegisterController(typeof(SqlColumnstoreIndex), typeof(SqlIndexSummaryController));
      summaryWindowService.RegisterController(typeof(SqlXmlIndex), typeof(SqlIndexSummaryController));
      summaryWindowService.RegisterController(typeof(SqlStatistics), typeof(StatisticsController));
      summaryWindowService.RegisterController(typeof(SqlSpatialIndex), typeof(SqlIndexSummaryController));
      // Foreign keys, check constraints and default constraints share ConstraintController. Unique
      // keys instead use the index-based constraint controller.
      summaryWindowService.RegisterController(typeof(SqlForeignKey), typeof(ConstraintController));
      summaryWindowService.RegisterController(typeof(SqlUniqueKey), typeof(IndexConstraintViews.ConstraintIndexSummaryController));
      summaryWindowService.RegisterController(typeof(SqlCheckConstraint), typeof(ConstraintController));
      summaryWindowService.RegisterController(typeof(SqlDefaultConstraint), typeof(ConstraintController));
      summaryWindowService.RegisterController(typeof(SqlSequence), typeof(SqlSequenceSummaryController));
      summaryWindowService.RegisterController(typeof(SqlAssembly), typeof(AssemblyController));
      summaryWindowService.RegisterController(typeof(SqlRule), typeof(SqlRuleSummaryController));
      summaryWindowService.RegisterController(typeof(SqlDefault), typeof(SqlDefaultSummaryController));
      summaryWindowService.RegisterController(typeof(SqlClrType), typeof(SqlClrTypeSummaryController));
      summaryWindowService.RegisterController(typeof(SqlUserDataType), typeof(UserDataTypeSummaryController));
      // SqlUserTableType maps to SqlUserTypeSummaryController, which is defined below with six
      // columns.
      summaryWindowService.RegisterController(typeof(SqlUserTableType), typeof(SqlUserTypeSummaryController));
      summaryWindowService.RegisterController(typeof(SqlXmlSchemaCollection), typeof(SqlXmlSchemaCollectionSummaryController));
      summaryWindowService.RegisterController(typeof(SqlFullTextCatalog), typeof(SqlFullTextCatalogSummaryController));
      summaryWindowService.RegisterController(typeof(SqlPartitionScheme), typeof(SqlPartitionSchemeSummaryController));
      summaryWindowService.RegisterController(typeof(SqlPartitionFunction), typeof(SqlPartitionFunctionSummaryController));
      summaryWindowService.RegisterController(typeof(SqlFullTextStopList), typeof(SqlFullTextStopListSummaryController));
      summaryWindowService.RegisterController(typeof(SqlSearchPropertyList), typeof(SqlSearchPropertyListSummaryController));
      summaryWindowService.RegisterController(typeof(SqlAsymmetricKey), typeof(AsymmetricKeyController));
      summaryWindowService.RegisterController(typeof(SqlSymmetricKey), typeof(SymmetricKeySummaryController));
      summaryWindowService.RegisterController(typeof(SqlCertificate), typeof(SqlCertificateSummaryController));
      summaryWindowService.RegisterController(typeof(SqlSchema), typeof(SqlSchemaSummaryController));
      // The role and user types come from the security namespace and are spelled out in full here.
      summaryWindowService.RegisterController(typeof(Devart.SytaTor.Security.Sql.SqlRole), typeof(SqlRoleSummaryController));
      summaryWindowService.RegisterController(typeof(Devart.SytaTor.Security.Sql.SqlUser), typeof(UserSummaryController));
      summaryWindowService.RegisterController(typeof(SqlSecurityPolicy), typeof(SecurityPolicyController));
      summaryWindowService.RegisterController(typeof(SqlColumnMasterKey), typeof(ColumnMasterKeyController));
      summaryWindowService.RegisterController(typeof(SqlColumnEncryptionKey), typeof(ColumnEncryptionKeyController));
      summaryWindowService.RegisterController(typeof(SqlMessageType), typeof(SqlMessageTypeController));
      summaryWindowService.RegisterController(typeof(SqlContract), typeof(AuthorizableObjectController));
      summaryWindowService.RegisterController(typeof(SqlQueue), typeof(SqlQueueController));
      summaryWindowService.RegisterController(typeof(SqlService), typeof(SqlServiceController));
      summaryWindowService.RegisterController(typeof(SqlRoute), typeof(SqlRouteController));
      summaryWindowService.RegisterController(typeof(SqlRemoteServiceBinding), typeof(SqlRemoteServiceBindingController));
      summaryWindowService.RegisterController(typeof(SqlBrokerPriority), typeof(SqlBrokerPriorityController));
      summaryWindowService.RegisterController(typeof(SqlEventNotification), typeof(EventNotificationController));
      // Objects whose type is UnknownDbObject still get a controller of their own, so they too can
      // be listed in the summary.
      summaryWindowService.RegisterController(typeof(UnknownDbObject), typeof(UnknownDbObjectSummaryController));
      // The two dependency types are registered only when the "Dependencies" feature is available.
      // Otherwise this method leaves them without a controller.
      if (ServiceManager.Features.IsAvailable("Dependencies"))
      {
        summaryWindowService.RegisterController(typeof(SqlDependency), typeof(DependencyController));
        summaryWindowService.RegisterController(typeof(SqlFunctionDependency), typeof(DependencyController));
      }
      // The plan guide registration sits outside the feature check and happens in every case.
      summaryWindowService.RegisterController(typeof(SqlPlanGuide), typeof(PlanGuideController));

      #endregion


    }

  }

  /// <summary>
  /// Shows triggers in an 11-column grid. It handles both kinds, so the Event column holds either
  /// the single event string or the joined event list of a DDL trigger.
  /// </summary>
  internal class TriggerSummaryController : DbObjectSummaryController
  {
    public TriggerSummaryController()
    {
    }

    /// <summary>
    /// Ties this controller to the SQL provider through its id constant.
    /// </summary>
    protected override Guid Provider => Constants.SqlProviderId;

    /// <summary>
    /// Builds the list with the virtual CreateDataRow and flattens it to an array. A derived class
    /// can therefore append values before the conversion.
    /// </summary>
    public override object[] GetDataRow(ISummaryObject c)
    {
      return this.CreateDataRow(c).ToArray();
    }

    /// <summary>
    /// Returns an ArrayList instead of an array so that values can be added in steps after the
    /// fixed first seven.
    /// </summary>
    protected virtual
    ArrayList CreateDataRow(ISummaryObject c)
    {
      // The cast throws InvalidCastException for any object that is not a SqlTrigger.
      SqlTrigger sqlTrigger = (SqlTrigger) c;
      // These seven values fill schema columns 0 to 6: object, image, name, schema, modify date,
      // encrypted and disabled.
      ArrayList row = 
      new ArrayList()
      {
         sqlTrigger,
         this.GetImage( sqlTrigger),
         sqlTrigger.Name,
         sqlTrigger.SchemaName,
         sqlTrigger.ModifyDate,
         sqlTrigger.IsEncrypted,
         sqlTrigger.IsDisabled
      };
      // Holds the text for the Event column, which is column 7.
      string str;
      // The branch rests on the ObjectType string and not on a type test. The cast to
      // SqlDdlTrigger below succeeds only when that string matches the runtime type.
      if (sqlTrigger.ObjectType == "DdlTrigger")
      {
        // For example, the events CREATE_TABLE and ALTER_TABLE become "CREATE_TABLE, ALTER_TABLE".
        // An empty event list gives an empty string.
        StringBuilder sb = new StringBuilder();
        ((SqlDdlTrigger) sqlTrigger).TriggerEventsList.ForEach(st =>
        {
            // Adds the separator only before the second and later events, so the text has no
            // leading comma.
            if (sb.Length > 0)
                sb.Append(", ");
            sb.Append(st);
        });
        str = sb.ToString();
      }
      else
        str = sqlTrigger.Event;
      // These four Add calls must stay in this order to match columns 7 to 10: Event, Type, Table
      // and Database.
      row.Add(str);
      row.Add(sqlTrigger.Type);
      row.Add(sqlTrigger.TableName);
      row.Add(sqlTrigger.Database);
      return row;
    }

    /// <summary>
    /// Declares the 11 columns that CreateDataRow fills, in the same order.
    /// </summary>
    public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
    {
      // Column 0 carries the ISummaryObject itself and column 1 an image with a null header and
      // width 16. The rest are named, typed display columns.
      return new List<SummaryPropertyColumn>(new SummaryPropertyColumn[11]
      {
        new SummaryPropertyColumn("SummaryObject", typeof (ISummaryObject)),
        new SummaryPropertyColumn( null, typeof (Image), 16 /*0x10*/),
        new SummaryPropertyColumn(GlossaryRes.Name, typeof (string), 200),
        new SummaryPropertyColumn(GlossaryRes.Schema, typeof (string), 200),
        new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof (DateTime), 70),
        new SummaryPropertyColumn(MsSqlSR.Encrypted, typeof (bool), 70),
        new SummaryPropertyColumn(MsSqlSR.Disabled, typeof (bool), 70),
        new SummaryPropertyColumn(GlossaryRes.Event, typeof (string), 200),
        new SummaryPropertyColumn(GlossaryRes.Type, typeof (string), 200),
        new SummaryPropertyColumn(GlossaryRes.Table, typeof (string), 200),
        new SummaryPropertyColumn(GlossaryRes.Database, typeof (string), 200)
      });
    }
  }

  /// <summary>
  /// Shows user-defined data types in seven columns: object, image, name, schema, principal,
  /// nullability and base type text.
  /// </summary>
  internal class UserDataTypeSummaryController : DbObjectSummaryController
  {
    public UserDataTypeSummaryController()
    {
    }

    protected override Guid Provider => Constants.SqlProviderId;

    /// <summary>
    /// Builds the row in one expression; there is no virtual step to extend, unlike the trigger
    /// controller.
    /// </summary>
    public override object[] GetDataRow(ISummaryObject c)
    {
      // The cast throws InvalidCastException for anything that is not a SqlUserDataType.
      SqlUserDataType sqlUserDataType = (SqlUserDataType) c;
      return new ArrayList()
      {
         sqlUserDataType,
         this.GetImage( sqlUserDataType),
         sqlUserDataType.Name,
         sqlUserDataType.SchemaName,
         sqlUserDataType.PrincipalName,
         sqlUserDataType.Nullable,
         sqlUserDataType.BaseType.GetTypeString( sqlUserDataType.ServerInformation)
      }.ToArray();
    }

    /// <summary>
    /// Columns 4 to 6 match PrincipalName, Nullable and the type string in GetDataRow.
    /// </summary>
    public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
    {
      // The array is returned directly, since a fixed-size array already implements IList.
      return new SummaryPropertyColumn[7]
      {
        new SummaryPropertyColumn("SummaryObject", typeof (ISummaryObject)),
        new SummaryPropertyColumn( null, typeof (Image), 16 /*0x10*/),
        new SummaryPropertyColumn(GlossaryRes.Name, typeof (string), 200),
        new SummaryPropertyColumn(GlossaryRes.Schema, typeof (string), 200),
        new SummaryPropertyColumn(MsSqlSR.Principal, typeof (string), 100),
        new SummaryPropertyColumn(GlossaryRes.AllowNulls, typeof (bool), 70),
        new SummaryPropertyColumn(GlossaryRes.Type, typeof (string), 100)
      };
    }
  }

  /// <summary>
  /// Shows user table types in six columns, ending with the modify date, and has no type or
  /// nullability columns.
  /// </summary>
  internal class SqlUserTypeSummaryController : DbObjectSummaryController
  {
    public SqlUserTypeSummaryController()
    {
    }

    protected override Guid Provider => Constants.SqlProviderId;

    public override object[] GetDataRow(ISummaryObject c)
    {
      // Reads only the name, schema, principal and modify date, and never reads any column
      // definitions of the table type.
      SqlUserTableType sqlUserTableType = (SqlUserTableType) c;
      return new ArrayList()
      {
         sqlUserTableType,
         this.GetImage( sqlUserTableType),
         sqlUserTableType.Name,
         sqlUserTableType.SchemaName,
         sqlUserTableType.PrincipalName,
         sqlUserTableType.ModifyDate
      }.ToArray();
    }

    public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
    {
      return new SummaryPropertyColumn[6]
      {
        new SummaryPropertyColumn("SummaryObject", typeof (ISummaryObject)),
        new SummaryPropertyColumn( null, typeof (Image), 16 /*0x10*/),
        new SummaryPropertyColumn(GlossaryRes.Name, typeof (string), 200),
        new SummaryPropertyColumn(GlossaryRes.Schema, typeof (string), 200),
        new SummaryPropertyColumn(MsSqlSR.Principal, typeof (string), 100),
        new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof (DateTime), 70)
      };
    }
  }

  /// <summary>
  /// Shows database users in five columns and also sets which summary object counts as a user's
  /// parent.
  /// </summary>
  internal class UserSummaryController : DbObjectSummaryController
  {
    public UserSummaryController()
    {
    }

    protected override Guid Provider => Constants.SqlProviderId;

    public override object[] GetDataRow(ISummaryObject c)
    {
      // The full type name is used here, the same one the registration refers to.
      Devart.SytaTor.Security.Sql.SqlUser sqlUser = (Devart.SytaTor.Security.Sql.SqlUser) c;
      return new ArrayList()
      {
         sqlUser,
         this.GetImage( sqlUser),
         sqlUser.Name,
         sqlUser.LoginName,
         sqlUser.DefaultSchema
      }.ToArray();
    }

    /// <summary>
    /// LoginName and DefaultSchema fill columns 3 and 4.
    /// </summary>
    public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
    {
      return new SummaryPropertyColumn[5]
      {
        new SummaryPropertyColumn("SummaryObject", typeof (ISummaryObject)),
        new SummaryPropertyColumn( null, typeof (Image), 16 /*0x10*/),
        new SummaryPropertyColumn(GlossaryRes.Name, typeof (string), 200),
        new SummaryPropertyColumn(MsSqlSR.LoginName, typeof (string), 100),
        new SummaryPropertyColumn(MsSqlSR.DefaultSchemaName, typeof (string), 100)
      };
    }

    /// <summary>
    /// Returns the Users collection of the user's database. If Database is not a SqlDatabase, the
    /// as cast yields null and reading Users throws NullReferenceException.
    /// </summary>
    public override ISummaryObject GetParent(ISummaryObject c)
    {
      return (((Security.Sql.SqlUser)c).Database as SqlDatabase).Users;
    }
  }

  /// <summary>
  /// Shows synonyms using the view controller as the base. It adds columns for the target object's
  /// type and name.
  /// </summary>
  internal class SynonymSummaryController : DbViewSummaryController
  {
    public SynonymSummaryController()
    {
    }

    protected override Guid Provider => Constants.SqlProviderId;

    public override object[] GetDataRow(ISummaryObject c)
    {
      // The cast throws InvalidCastException for anything that is not a SqlSynonym.
      SqlSynonym sqlSynonym = (SqlSynonym) c;
      // The base object type is shown as the string resource that GetStringResourceByType returns
      // for it, not as the raw value.
      return new ArrayList()
      {
         sqlSynonym,
         this.GetImage( sqlSynonym),
         sqlSynonym.Name,
         sqlSynonym.SchemaName,
         sqlSynonym.PrincipalName,
         SytaTorUtils.GetStringResourceByType(sqlSynonym.BaseObjectType, false),
         sqlSynonym.BaseObjectName,
         sqlSynonym.CreateDate
      }.ToArray();
    }

    /// <summary>
    /// Eight columns match the eight values in GetDataRow, ending with CreateDate and not a modify
    /// date.
    /// </summary>
    public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
    {
      return new SummaryPropertyColumn[8]
      {
        new SummaryPropertyColumn("SummaryObject", typeof (ISummaryObject)),
        new SummaryPropertyColumn( null, typeof (Image), 16 /*0x10*/),
        new SummaryPropertyColumn(GlossaryRes.Name, typeof (string), 200),
        new SummaryPropertyColumn(GlossaryRes.Schema, typeof (string), 200),
        new SummaryPropertyColumn(MsSqlSR.Principal, typeof (string), 100),
        new SummaryPropertyColumn(MsSqlSR.BaseObjectType, typeof (string), 100),
        new SummaryPropertyColumn(MsSqlSR.BaseObjectName, typeof (string), 100),
        new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof (DateTime), 70)
      };
    }

    /// <summary>
    /// The name handed over as the table for a select is the synonym's full base object name, not
    /// the synonym's own name.
    /// </summary>
    protected override string GetTableNameForSelect(IDbObject c) => ((IDbSynonym) c).FullBaseObjectName;
  }

  /// <summary>
  /// Shows symmetric keys in eight columns. The base class is written with its full namespace.
  /// </summary>
  internal class SymmetricKeySummaryController : Devart.SytaTor.SummaryControllers.DbObjectSummaryController
  {
    public SymmetricKeySummaryController()
    {
    }

    protected override Guid Provider => Constants.SqlProviderId;

    public override object[] GetDataRow(ISummaryObject c)
    {
      // There is no schema column here. Rows go from name straight to principal, then two dates
      // and two master-key values.
      SqlSymmetricKey sqlSymmetricKey = (SqlSymmetricKey) c;
      return new ArrayList()
      {
         sqlSymmetricKey,
         this.GetImage( sqlSymmetricKey),
         sqlSymmetricKey.Name,
         sqlSymmetricKey.PrincipalName,
         sqlSymmetricKey.CreateDate,
         sqlSymmetricKey.ModifyDate,
         sqlSymmetricKey.IsMasterKey,
         sqlSymmetricKey.EncryptedByMasterKey
      }.ToArray();
    }

    public override IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject c)
    {
      // Keep this order in step with GetDataRow: principal, create date, modify date, IsMasterKey
      // and EncryptedByMasterKey.
      return new SummaryPropertyColumn[8]
      {
        new SummaryPropertyColumn("SummaryObject", typeof (ISummaryObject)),
        new SummaryPropertyColumn( null, typeof (Image), 16 /*0x10*/),
        new SummaryPropertyColumn(GlossaryRes.Name, typeof (string), 200),
        new SummaryPropertyColumn(MsSqlSR.Principal, typeof (string), 100),
        new SummaryPropertyColumn(MsSqlSR.CreateDate, typeof (DateTime), 70),
        new SummaryPropertyColumn(MsSqlSR.ModifyDate, typeof (DateTime), 70),
        new SummaryPropertyColumn(MsSqlSR.IsMasterkey, typeof (string), 100),
        new SummaryPropertyColumn(MsSqlSR.EncryptedByMasterKey, typeof (string), 100)
      };
    }
  }
}
