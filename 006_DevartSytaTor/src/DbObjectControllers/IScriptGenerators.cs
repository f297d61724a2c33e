using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.DbObjectControllers
{
  /// <summary>What script SqlScriptGenerator writes for objects (Generate Script As: create, alter, drop, DML templates ...).</summary>
  public enum GenerateContentType
  {
    Create,
    CreatableObjects,
    Alter,
    DbAlter,
    Drop,
    DropObjects,
    DropAndCreate,
    Select,
    Insert,
    Update,
    Delete,
    InsertUpdateStoredProcedure,
    CrudStoredProcedures,
    GenerateExecute,
    ForModification,
    GeneratePreviewScript
  }

  /// <summary>Writes the script of a kind for objects (SqlScriptGenerator; the SQL Server one of 007 is registered for it).</summary>
  public interface ISqlScriptGenerator
  {
    IDmlGenerator DmlGenerator { get; set; }

    string Generate(ICollection<IDbObject> dbObjects, GenerateContentType contentType);
  }

  /// <summary>The comparison options a script generator uses for one object's script (DbObjectScriptGenerationHelper).</summary>
  public interface IDbObjectScriptGenerationHelper
  {
    ISchemaComparisonOptions CreateMinimalSynchronizationOptions();

    void TuneSynchronizationOptions(IOptionGroup options);
  }

  /// <summary>
  /// Writes the CREATE scripts of the objects added by owner and type, described from the connection and, when asked,
  /// in dependency order (DdlGenerator; the SQL Server one of 007 is registered for it).
  /// </summary>
  public interface IDdlGenerator
  {
    event EventHandler<DescribeProgressEventArgs> Progress;

    event EventHandler<ObjectDdlGeneratedEventArgs> ObjectDdlGenerated;

    event EventHandler<DbObjectErrorEventArgs> Error;

    bool NoDdlGenerate { get; set; }

    bool CancelRequested { get; }

    IDataConnectionSupport ConnectionSupport { get; set; }

    IDbCommandExtension Command { get; set; }

    bool AnalyseDependencies { get; set; }

    bool UseDefaultErrorHandler { get; set; }

    IOptionGroup Options { get; set; }

    bool ForceRefresh { get; set; }

    IDependencySorter DependencySorter { get; }

    void AddObjectInfo(string owner, string objectType, ICollection<IDbObject> dbObjects);

    void AddObjectInfo(string owner, string objectType, ICollection<string> names);

    void AddObjectInfo(string owner, string objectType, string name);

    void AddObjectInfo(string owner, string objectType, IDbObject dbObject);

    void ClearObjectInfo();

    void Abort();

    void EnumerateDdl();

    void GenerateDdl();

    IDdlCollection GetDdlCollection();
  }

  /// <summary>An object's DDL as the DDL generator wrote it (or the error that stopped it), with the object's identity.</summary>
  public class ObjectDdlGeneratedEventArgs : EventArgs
  {
    public ObjectDdlGeneratedEventArgs(IDbObject dbObject, string owner, string objectType, string schema, string name, string ddl, Exception exception)
    {
      DbObject = dbObject;
      Owner = owner;
      ObjectType = objectType;
      Schema = schema;
      Name = name;
      Ddl = ddl;
      Exception = exception;
    }

    public IDbObject DbObject { get; }

    public string Owner { get; }

    public string ObjectType { get; }

    public string Schema { get; }

    public string Name { get; }

    public string Ddl { get; }

    public Exception Exception { get; }
  }

  /// <summary>
  /// Orders the DDL generator's owners and groups by name without regard to case, remembering the upper-case form of
  /// each name it has seen, since the same names are compared again and again.
  /// </summary>
  public class CachingStringComparer : IComparer<string>
  {
    public static readonly CachingStringComparer Instance = new CachingStringComparer();

    private readonly Dictionary<string, string> upperCase = new Dictionary<string, string>();

    public int Compare(string x, string y)
    {
      return string.CompareOrdinal(ToUpper(x), ToUpper(y));
    }

    private string ToUpper(string text)
    {
      if (text == null)
        return null;
      lock (upperCase)
      {
        string upper;
        if (!upperCase.TryGetValue(text, out upper))
          upperCase[text] = upper = text.ToUpperInvariant();
        return upper;
      }
    }
  }
}
