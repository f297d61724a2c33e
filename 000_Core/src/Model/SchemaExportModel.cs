using System.Collections.Generic;
using System.IO;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>Members of the model that the Generate Script export (SchemaExport) reads.</summary>
  public partial interface IDbObjectCollection
  {
    /// <summary>Whether the collection holds the server's own (system) objects.</summary>
    bool IsSystem { get; }
  }

  public partial interface IDbObjectDescriber
  {
    /// <summary>Whether the last Invoke has ended (done, failed or cancelled).</summary>
    bool IsDone { get; }

    /// <summary>Whether Cancel was asked while describing.</summary>
    bool CancelRequested { get; }

    /// <summary>The schema the criteria's names are in; null for names of every schema.</summary>
    string SchemaCriteria { get; set; }
  }
}

namespace Devart.SytaTor.Compare
{
  public partial interface IComparisonService
  {
    /// <summary>
    /// Writes the script that turns <paramref name="targets"/> into <paramref name="sources"/> (pairs at the same
    /// position): a null target list gives the sources' creation, a null source list the targets' drop.
    /// </summary>
    void WriteAlterScript(TextWriter writer, IList<IDbObject> sources, IList<IDbObject> targets, ISchemaComparisonOptions options, bool includeHeader, bool includeComments, bool includeDependencies);

    /// <summary>Compares the source objects with the target objects.</summary>
    ISchemaComparison Compare(IList<IDbObject> sources, IList<IDbObject> targets, ISchemaComparisonOptions options, bool includeHeader, bool includeComments, bool includeDependencies);
  }

  /// <summary>The result of a schema comparison: the pairs of objects and how they differ.</summary>
  public interface ISchemaComparison
  {
  }

  /// <summary>Orders the objects of a comparison as its synchronization script creates them.</summary>
  public interface ISchemaSynchronization
  {
    void Initialize(ISchemaComparison comparison);

    IEnumerable<IDbObject> GetSourceObjects();
  }
}

namespace Devart.SytaTor
{
  /// <summary>Reads the definitions of encrypted objects (procedures, views …) from the server (the schema export; its SQL Server side in the provider).</summary>
  public interface ISourceObjectDecryptor
  {
    void DecryptObjects(string database, IList<IDbObject> objects, IDataConnectionSupport connectionSupport);
  }
}

namespace Devart.SytaTor
{
  /// <summary>The comparison options hold further option groups (the Generate Script options register theirs).</summary>
  public partial interface ISchemaComparisonOptions : Devart.Shell.IOptionGroupsContainer
  {
  }
}

namespace Devart.SytaTor
{
  /// <summary>The kept connections can be walked (the schema tools' wizards find a connection by its name).</summary>
  public partial interface IDataConnectionService : System.Collections.Generic.IEnumerable<IDataConnection>
  {
  }
}
