using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Repository;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer
{
  /// <summary>
  /// The SQL Server readers' base (SqlServer/SqlServerObjectReaders.cs) under the name they use: the reader base of
  /// ServerReaders/SqlServerReader.cs, with the helpers those readers call on it.
  /// </summary>
  internal abstract class SQLServerReader : ServerReaders.SqlServerReader
  {
    // The sys.objects type of each kind the readers ask for.
    private static readonly Dictionary<string, DbObjectType> objectTypes = new Dictionary<string, DbObjectType>
    {
      { "U", DbObjectType.Table },
      { "V", DbObjectType.View }
    };

    protected SQLServerReader(string name)
      : base(name)
    {
    }

    protected ServerReaderOptions Options => Context.Options;

    public void SetDependent(string readerName)
    {
      AddDependsOn(readerName);
    }

    protected DbObjectModelOptions CreateDefaultOptions()
    {
      return new DbObjectModelOptions(Location, Context.NameConverter);
    }

    protected void Finalize(IDbObjectModel model, DbObjectType extraType)
    {
      AddModel(model, extraType);
    }

    /// <summary>The sys.objects types of the given kinds as a list of SQL literals ('U','V').</summary>
    protected static string GetSqlTypeList(DbObjectType types)
    {
      return string.Join(",", objectTypes.Where(t => types.Contains(t.Value)).Select(t => "'" + t.Key + "'"));
    }

    protected static DbObjectType GetObject_DbObjectType(string sqlType, bool trimmed)
    {
      DbObjectType type;
      return objectTypes.TryGetValue(trimmed ? sqlType : sqlType.Trim(), out type) ? type : null;
    }

    /// <summary>A reference to an object of a schema of the database being read.</summary>
    protected IDbObjectReference CreateReference(string schemaName, string objectName, DbObjectType type, string description)
    {
      var reference = (DbObjectReference)CreateReference(objectName, type, description);
      reference.Parent = CreateReference(schemaName, DbObjectType.Schema);
      return reference;
    }
  }
}
