namespace Devart.SytaTor.DbObjects
{
  /// <summary>A trigger of a kind of its own (SQL Server's DDL and DML triggers, 007).</summary>
  public abstract partial class DbTrigger
  {
    protected DbTrigger(string objectType, string name, string owner, string schemaName) : base(objectType, name, owner, schemaName)
    {
    }
  }

  /// <summary>An index of a kind of its own (SQL Server's hash, XML, spatial and columnstore indexes, 007).</summary>
  public abstract partial class DbIndex
  {
    protected DbIndex(string objectType, string name, string owner, string schemaName) : base(objectType, name, owner, schemaName)
    {
    }
  }
}
