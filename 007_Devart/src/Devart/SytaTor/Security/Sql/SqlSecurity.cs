using System;
using Devart.Shell;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;

namespace Devart.SytaTor.Security.Sql
{
  /// <summary>The security of a SQL Server database: its users (DbSecurity) and its roles.</summary>
  public class SqlSecurity : DbSecurity
  {
    public SqlSecurity(IIocContainer container, IDataConnectionSupport connectionSupport, IServerInformation serverInformation)
    {
      Container = container;
      ConnectionSupport = connectionSupport;
      ServerInformation = serverInformation;
    }

    public IIocContainer Container { get; }

    public IDataConnectionSupport ConnectionSupport { get; }

    public IServerInformation ServerInformation { get; }

    public DbPrincipalCollection Roles { get; } = new DbPrincipalCollection();

    /// <summary>Whether the objects' privileges are read once for the whole database rather than per object.</summary>
    public bool FastObjectPrivilegesAccess { get; private set; }

    public void EnableFastObjectPrivilegesAccess()
    {
      FastObjectPrivilegesAccess = true;
    }
  }

  /// <summary>A user of a SQL Server database.</summary>
  public partial class SqlUser : DbObject
  {
    public SqlUser(string name, string database)
      : base("User", name, database, null)
    {
    }

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => SqlTable.Quote(Name);

    public override string GetDdlText(IOptionGroup options) => "CREATE USER " + FullName +
      (string.IsNullOrEmpty(LoginName) ? string.Empty : " FOR LOGIN " + SqlTable.Quote(LoginName)) +
      (string.IsNullOrEmpty(DefaultSchema) ? string.Empty : " WITH DEFAULT_SCHEMA = " + SqlTable.Quote(DefaultSchema));

    public override string GetDropText(IOptionGroup options) => "DROP USER " + FullName;

    public override string GetAlterText(IDbObject existing, IOptionGroup options)
    {
      throw new NotSupportedException();
    }
  }

  /// <summary>A role of a SQL Server database.</summary>
  public partial class SqlRole : DbObject
  {
    public SqlRole(string name, string database)
      : base("DatabaseRole", name, database, null)
    {
    }

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => SqlTable.Quote(Name);

    /// <summary>An application role is made with a password, which the server doesn't give back: the script sets an empty one.</summary>
    public override string GetDdlText(IOptionGroup options) => IsApplicationRole
      ? "CREATE APPLICATION ROLE " + FullName + " WITH PASSWORD = N''" + (string.IsNullOrEmpty(DefaultSchema) ? string.Empty : ", DEFAULT_SCHEMA = " + SqlTable.Quote(DefaultSchema))
      : "CREATE ROLE " + FullName + (string.IsNullOrEmpty(PrincipalName) ? string.Empty : " AUTHORIZATION " + SqlTable.Quote(PrincipalName));

    public override string GetDropText(IOptionGroup options) => (IsApplicationRole ? "DROP APPLICATION ROLE " : "DROP ROLE ") + FullName;

    public override string GetAlterText(IDbObject existing, IOptionGroup options)
    {
      throw new NotSupportedException();
    }
  }
}
