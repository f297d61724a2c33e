using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Devart.Shell;
using Devart.SytaTor.DbObjectControllers;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.Compare
{
  /// <summary>
  /// The pairs of a comparison, source and target at the same position: a source alone is created, a target alone is
  /// dropped, both are compared. An EmptyDbObject stands for an object that isn't there.
  /// </summary>
  public class SchemaComparison : ISchemaComparison
  {
    public SchemaComparison(IList<IDbObject> sources, IList<IDbObject> targets, ISchemaComparisonOptions options, bool includeComments)
    {
      Options = options;
      IncludeComments = includeComments;
      int count = Math.Max(sources == null ? 0 : sources.Count, targets == null ? 0 : targets.Count);
      for (int i = 0; i < count; i++)
      {
        IDbObject source = Present(sources, i);
        IDbObject target = Present(targets, i);
        if (source != null || target != null)
          Pairs.Add(new KeyValuePair<IDbObject, IDbObject>(source, target));
      }
    }

    public List<KeyValuePair<IDbObject, IDbObject>> Pairs { get; } = new List<KeyValuePair<IDbObject, IDbObject>>();

    public ISchemaComparisonOptions Options { get; }

    public bool IncludeComments { get; }

    /// <summary>The first object's connection (the script's header names its server and database).</summary>
    public IDataConnectionSupport ConnectionSupport => Pairs.Select(pair => (pair.Key ?? pair.Value).ConnectionSupport).FirstOrDefault(c => c != null);

    /// <summary>What parts the statements: the server's ScriptSeparator (SQL Server's "\r\nGO"), else nothing.</summary>
    public string Separator
    {
      get
      {
        IServerInformation server = Pairs.Select(pair => (pair.Key ?? pair.Value).ServerInformation).FirstOrDefault(s => s != null);
        return server != null && server.IsPropertySupported("ScriptSeparator") ? (string)server.GetProperty("ScriptSeparator") : string.Empty;
      }
    }

    /// <summary>The database of the first object that stands in one (a child's is its table's); null for server objects.</summary>
    public string Database => Pairs.Select(pair => pair.Key ?? pair.Value).Where(o => o.ObjectType != "Database")
      .Select(o => o.OwnerObject == null ? o.Owner : o.OwnerObject.Owner).FirstOrDefault(name => !string.IsNullOrEmpty(name));

    private static IDbObject Present(IList<IDbObject> objects, int index)
    {
      IDbObject dbObject = objects != null && index < objects.Count ? objects[index] : null;
      return dbObject is EmptyDbObject ? null : dbObject;
    }
  }

  /// <summary>
  /// The synchronization script of a comparison: the drops (in the reverse of the order of creation), the changes of the
  /// objects on both sides, and the creations, tables after the tables they reference (the provider's dependency
  /// sorter, IDependencySorter; a table of a cycle is created without its foreign keys, which follow the cycle).
  /// A table's changes are its columns, keys and other constraints, indexes and triggers that differ; another object
  /// that differs is dropped and created again; the database stays as it is. Children that an Ignore* option leaves out
  /// (IgnoreIndexes, IgnoreForeignKeys ...) are not compared. With UseCreateOrAlter a procedure, function, view or
  /// trigger is created with CREATE OR ALTER. An object with no script throws NotSupportedException.
  /// </summary>
  public class SchemaSynchronization : ISchemaSynchronization
  {
    private readonly IIocContainer container;
    private SchemaComparison comparison;

    public SchemaSynchronization(IIocContainer container)
    {
      this.container = container;
    }

    public void Initialize(ISchemaComparison comparison)
    {
      this.comparison = (SchemaComparison)comparison;
    }

    /// <summary>The objects the script creates, in the order it creates them.</summary>
    public IEnumerable<IDbObject> GetSourceObjects()
    {
      return InCreationOrder(comparison.Pairs.Where(pair => pair.Value == null).Select(pair => pair.Key).ToList(), out _);
    }

    public IEnumerable<string> GetStatements()
    {
      var options = comparison.Options;
      var drops = InCreationOrder(comparison.Pairs.Where(pair => pair.Key == null).Select(pair => pair.Value).ToList(), out _);
      foreach (IDbObject target in drops.Reverse())
        yield return Statement("Drop", target, target.GetDropText(options));
      foreach (var pair in comparison.Pairs.Where(pair => pair.Key != null && pair.Value != null && pair.Key.ObjectType != "Database"))
      {
        var changes = pair.Key is IDbTable && pair.Value is IDbTable
          ? TableChanges((IDbTable)pair.Key, (IDbTable)pair.Value)
          : Same(pair.Key, pair.Value) ? new string[0] : new[] { Statement("Drop", pair.Value, pair.Value.GetDropText(options)), Statement("Create", pair.Key, pair.Key.GetDdlText(options)) };
        foreach (string statement in changes)
          yield return statement;
      }
      var creations = InCreationOrder(comparison.Pairs.Where(pair => pair.Value == null).Select(pair => pair.Key).ToList(), out var appendices);
      foreach (IDbObject source in creations)
      {
        yield return Statement("Create", source, source.GetDdlText(options));
        if (source is IDbTable table)
          foreach (IDbObject index in Children(table.Indexes))
            yield return Statement("Create", index, index.GetDdlText(options));
        if (appendices != null && appendices.TryGetValue(source, out IList<IObjectInfo> keys))
          foreach (IObjectInfo key in keys)
            yield return key.Ddl;
      }
    }

    /// <summary>Drops of what the target has and the source hasn't (triggers first, columns last), then additions.</summary>
    private IEnumerable<string> TableChanges(IDbTable source, IDbTable target)
    {
      var options = comparison.Options;
      IEnumerable[] sources = { source.Columns, source.Constraints, source.Indexes, source.Triggers };
      IEnumerable[] targets = { target.Columns, target.Constraints, target.Indexes, target.Triggers };
      for (int group = sources.Length - 1; group >= 0; group--)
        foreach (IDbObject old in Children(targets[group]))
        {
          IDbObject now = Find(sources[group], old.Name);
          if (now == null || (group > 0 && !Same(now, old)))
            yield return Statement("Drop", old, old.GetDropText(options));
        }
      for (int group = 0; group < sources.Length; group++)
        foreach (IDbObject now in Children(sources[group]))
        {
          IDbObject old = Find(targets[group], now.Name);
          if (old != null && Same(now, old))
            continue;
          // A child that differs was dropped above and is created again; a column is altered in place.
          if (old == null || group > 0)
            yield return Statement("Create", now, now.GetDdlText(options));
          else
            yield return Statement("Alter", now, now.GetAlterText(old, options));
        }
    }

    /// <summary>The objects in the order of creation: the tables among them sorted by their foreign keys, in their places.</summary>
    private IList<IDbObject> InCreationOrder(IList<IDbObject> objects, out IDictionary<IDependencySortProvider, IList<IObjectInfo>> appendices)
    {
      appendices = null;
      var tables = objects.Where(o => o.ObjectType == "Table").Cast<IDependencySortProvider>().ToList();
      if (tables.Count < 2 || !container.IsRegistered<IDependencySorter>())
        return objects;
      var sorter = container.Resolve<IDependencySorter>();
      sorter.Options = comparison.Options;
      var sorted = sorter.SortByDependencies(new Dictionary<string, IList<IDependencySortProvider>> { { "Table", tables } });
      appendices = sorter.Appendices;
      int next = 0;
      return objects.Select(o => o.ObjectType == "Table" ? (IDbObject)sorted[next++] : o).ToList();
    }

    private IEnumerable<IDbObject> Children(IEnumerable children)
    {
      return children.OfType<IDbObject>().Where(child => !SytaTorUtils.GetOptionValue(comparison.Options, IgnoreOption(child), false));
    }

    private static string IgnoreOption(IDbObject child)
    {
      switch (child.ObjectType)
      {
        case "PrimaryKey": return "IgnorePrimaryKeys";
        case "UniqueKey": return "IgnoreUniqueKeys";
        case "ForeignKey": return "IgnoreForeignKeys";
        case "CheckConstraint": return "IgnoreCheckConstraints";
        case "DefaultConstraint": return "IgnoreDefaultConstraints";
        case "Trigger": return "IgnoreTableDMLTriggers";
      }
      return child is IDbIndex ? "IgnoreIndexes" : string.Empty;
    }

    private static IDbObject Find(IEnumerable children, string name)
    {
      return children.OfType<IDbObject>().FirstOrDefault(child => string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    private bool Same(IDbObject source, IDbObject target)
    {
      return source.GetDdlText(comparison.Options) == target.GetDdlText(comparison.Options);
    }

    /// <summary>The CREATE of a procedure, function, view or trigger, after the comments before it.</summary>
    private static readonly Regex CreateModule = new Regex(@"^(\s*(?:--[^\n]*\n\s*|/\*.*?\*/\s*)*)CREATE(?=\s+(?:PROC|PROCEDURE|FUNCTION|VIEW|TRIGGER)\b)",
      RegexOptions.IgnoreCase | RegexOptions.Singleline);

    private string Statement(string action, IDbObject dbObject, string text)
    {
      if (string.IsNullOrEmpty(text))
        throw new NotSupportedException(action + " " + dbObject.ObjectType + " " + dbObject.FullName);
      if (action == "Create" && SytaTorUtils.GetOptionValue(comparison.Options, "UseCreateOrAlter", false))
        text = CreateModule.Replace(text, "$1CREATE OR ALTER", 1);
      if (comparison.IncludeComments && !SytaTorUtils.GetOptionValue(comparison.Options, "ExcludeComments", false))
        return "-- " + action + " " + dbObject.ObjectType + " " + dbObject.FullName + Environment.NewLine + text;
      return text;
    }
  }
}
