using System.Collections.Generic;
using Devart.Shell;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Repository.Obsolete;

namespace Devart.SytaTor.DbObjectControllers
{
  /// <summary>
  /// Puts objects in dependency order (DependencySorter and the SQL Server sorter of 007): objects grouped by sort group
  /// come back as one list, tables and views after the objects they reference.
  /// </summary>
  public interface IDependencySorter
  {
    IOptionGroup Options { get; set; }

    IDbDeclarationRepository Repository { get; set; }

    /// <summary>Scripts that must follow an object: the foreign keys of the tables of a cycle, after its last table.</summary>
    IDictionary<IDependencySortProvider, IList<IObjectInfo>> Appendices { get; }

    void Abort();

    List<IDependencySortProvider> SortByDependencies(IDictionary<string, IList<IDependencySortProvider>> objectsByTypes);
  }

  /// <summary>An object's DDL with the owner, type, schema and name it belongs to (ObjectInfo).</summary>
  public interface IObjectInfo
  {
    string Owner { get; }

    string ObjectType { get; }

    string Schema { get; }

    string Name { get; }

    string Ddl { get; }
  }

  /// <summary>The DDL of several objects in order, one script each (ObjectInfoCollection).</summary>
  public interface IDdlCollection
  {
    int Count { get; }

    string this[int index] { get; }

    string Script { get; }

    void GetObjectInfo(int index, out string owner, out string objectType, out string schema, out string name);

    string GetObjectDdl(string owner, string objectType, string schema, string name);

    void AddObject(string owner, string objectType, string schema, string name, string ddl);
  }
}
