using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// A database object (table, view, routine, column ...) as the program's parts read it: its type
  /// name ("Table", "View" ...), name, owner (schema) and owning object, its connection and server, and its DDL.
  /// </summary>
  public partial interface IDbObject : Devart.SytaTor.DbObjects.IDependencySortProvider
  {
    string ObjectType { get; }

    string Name { get; }

    string Owner { get; }

    string SchemaName { get; }

    string FullName { get; }

    string NameWithSchema { get; }

    bool IsSystem { get; }

    IDbObject OwnerObject { get; }

    IDataConnectionSupport ConnectionSupport { get; }

    IServerInformation ServerInformation { get; }

    string GetDdlText();

    string GetAlterText();

    string GetDropText();

    DbObjectState ObjectState { get; set; }

    /// <summary>Reads the object's definition from the server; <paramref name="full"/> reads every group.</summary>
    void Describe(bool full, Devart.Shell.IAsyncOperation operation = null);

    /// <summary>Reads the named groups of the definition ("General", "Columns", "Constraints", "Indexes" ...).</summary>
    void PartialDescribe(bool full, params string[] groups);

    /// <summary>A copy of the object, owned by <paramref name="owner"/> (null: the same owner).</summary>
    IDbObject CloneTo(IDbObject owner);

    /// <summary>The server's id of the object (the SQL Server dependency sorter orders by it).</summary>
    long ObjectId { get; }

    /// <summary>The CREATE script of the object under the script options (null: the defaults).</summary>
    string GetDdlText(IOptionGroup options);

    /// <summary>The DROP script of the object under the script options (null: the defaults).</summary>
    string GetDropText(IOptionGroup options);

    /// <summary>The script that turns <paramref name="existing"/> into this object (null: the object as it stands).</summary>
    string GetAlterText(IDbObject existing, IOptionGroup options);

    /// <summary>The object's place in a connection's object tree (its nodes' texts, parted by '\u0001').</summary>
    string GetPath();
  }
}
