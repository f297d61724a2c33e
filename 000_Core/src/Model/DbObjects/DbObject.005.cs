using Devart.Shell;

namespace Devart.SytaTor.DbObjects
{
  public abstract partial class DbObject
  {
    /// <summary>The object is not on the server yet (a table the data import creates, 005, until its DDL has run).</summary>
    public bool IsNotCreated { get; set; }

    /// <summary>The name with its schema, as the export's options (the target table's) write it.</summary>
    public string GetNameWithSchema(IOptionGroup options)
    {
      return NameWithSchema;
    }
  }
}
