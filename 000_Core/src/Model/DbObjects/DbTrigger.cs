using Devart.Shell;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>A trigger of the model (for the rename refactoring, the script generator and the schema export): its table and body.</summary>
  public abstract class DbTrigger : DbObject
  {
    protected DbTrigger(string name, string owner, string schemaName) : base("Trigger", name, owner, schemaName)
    {
    }

    public string TableName { get; set; }

    public string TableOwner { get; set; }

    /// <summary>The type of the object the trigger is on ("Table", "View"); null when unknown.</summary>
    public string TableObjectType { get; set; }

    public string Body { get; set; }

    // A trigger of a kind of its own (SQL Server's DDL and DML triggers).
    protected DbTrigger(string objectType, string name, string owner, string schemaName) : base(objectType, name, owner, schemaName)
    {
    }

    /// <summary>The trigger's place among its database's objects, rather than under its table.</summary>
    public string GetAlternativePath(SchemaType schemaType)
    {
      return Owner + '\u0001' + Name;
    }
  }

  /// <summary>
  /// A placeholder for an object that doesn't exist (for the script generator and the schema export): its name, type, owner and schema
  /// only, and no script.
  /// </summary>
  public class EmptyDbObject : DbObject
  {
    public EmptyDbObject(IIocContainer container, string name, string owner, string schemaName, string objectType,
      IDataConnectionSupport connectionSupport, IServerInformation serverInformation)
      : base(objectType, name, owner, schemaName)
    {
      ConnectionSupport = connectionSupport;
      ServerInformation = serverInformation;
    }

    public override string NameWithSchema => string.IsNullOrEmpty(SchemaName) ? Name : SchemaName + "." + Name;

    public override string FullName => string.IsNullOrEmpty(Owner) ? NameWithSchema : Owner + "." + NameWithSchema;

    public override string GetDdlText(IOptionGroup options) => string.Empty;

    public override string GetDropText(IOptionGroup options) => string.Empty;

    public override string GetAlterText(IDbObject existing, IOptionGroup options) => string.Empty;
  }
}
