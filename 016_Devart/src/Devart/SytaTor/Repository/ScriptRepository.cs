using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Shell;
using Devart.SytaTor.DbObjectModels;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Devart.SytaTor.Repository
{
  /// <summary>
  /// A script as an object source (016's SqlStatementBlockHelper resolves it as "ScriptSource"): its text, where it
  /// stands, and the database and schema its unqualified names fall back to.
  /// </summary>
  public class ScriptSourceConnection : IDbObjectSourceConnection
  {
    public ScriptSourceConnection(string text, ScriptLocation location)
    {
      Text = text;
      Location = location;
    }

    public string Text { get; private set; }

    public ScriptLocation Location { get; private set; }

    public IDbObjectModel InitialServer { get; set; }

    public IDictionary<DbObjectType, string> DefaultOwners { get; } = new Dictionary<DbObjectType, string>();
  }

  /// <summary>
  /// Reads a T-SQL script (parsed with ScriptDom): the module it creates or alters, in its schema, with a reference for
  /// each object its body names (tables and views, executed procedures, called functions, hinted indexes), each at its
  /// place in the script. Registered as "ScriptMapper".
  /// </summary>
  public class ScriptObjectMapper : IObjectMapper, IRootObjectMapper
  {
    private readonly ScriptSourceConnection source;

    public ScriptObjectMapper(IDbObjectSourceConnection source)
    {
      this.source = (ScriptSourceConnection)source;
    }

    /// <summary>The schema of the script's module, holding the module; a script that parses with errors gives none.</summary>
    public IList<IDbObjectModel> ReadRoots(IDictionary<DbObjectType, IDbObjectModel> roots)
    {
      IList<ParseError> errors;
      TSqlFragment script = new TSql160Parser(true).Parse(new StringReader(source.Text), out errors);
      if (errors.Count > 0)
        return new List<IDbObjectModel>();
      var walker = new ReferenceWalker(this);
      script.Accept(walker);

      SchemaObjectName name = walker.ModuleName;
      var module = new DbObjectModel(new ObjectModelName(null) { Name = name?.BaseIdentifier.Value ?? source.Location.Id },
        walker.ModuleType ?? DbObjectType.Procedure, source.Location);
      foreach (IDbObjectReference reference in walker.References)
        module.AddReference(reference);
      var schema = new DbObjectModel(new ObjectModelName(null) { Name = name?.SchemaIdentifier?.Value ?? Owner(DbObjectType.Schema) },
        DbObjectType.Schema, source.Location);
      schema.Members[module.Type] = new List<IDbObjectModel> { module };
      return new List<IDbObjectModel> { schema };
    }

    // A script is read whole at Fill; nothing is loaded later or written back.
    public void Load(IList<IDbObjectModel> objects, params string[] properties)
    {
    }

    public void Save(IList<IDbObjectModel> originalObjects, IList<IDbObjectModel> modifiedObjects)
    {
      throw new NotSupportedException();
    }

    private string Owner(DbObjectType type)
    {
      string owner;
      return source.DefaultOwners.TryGetValue(type, out owner) ? owner : null;
    }

    /// <summary>A reference of the given kind to a name, in its schema and database (the script's defaults where unnamed).</summary>
    private DbObjectReference Reference(DbObjectType type, string name, Identifier schemaName, Identifier databaseName, TSqlFragment place)
    {
      var database = new DbObjectReference { Type = DbObjectType.Database, Name = databaseName?.Value ?? Owner(DbObjectType.Database) };
      var schema = new DbObjectReference { Type = DbObjectType.Schema, Name = schemaName?.Value ?? Owner(DbObjectType.Schema), Parent = database };
      return new DbObjectReference { Type = type, Name = name, Parent = schema, Description = "BodyReference", Location = Place(place) };
    }

    /// <summary>The place of a fragment in the script: lines and columns from 0.</summary>
    private ScriptLocation Place(TSqlFragment fragment)
    {
      TSqlParserToken last = fragment.ScriptTokenStream[fragment.LastTokenIndex];
      var span = new TextSpan(fragment.StartColumn - 1, fragment.StartLine - 1, last.Column - 1 + last.Text.Length, last.Line - 1);
      return new ScriptLocation(source.Location.Id, span, source.Location.Provider);
    }

    private class ReferenceWalker : TSqlFragmentVisitor
    {
      private readonly ScriptObjectMapper mapper;

      public ReferenceWalker(ScriptObjectMapper mapper)
      {
        this.mapper = mapper;
      }

      public List<IDbObjectReference> References { get; } = new List<IDbObjectReference>();

      public SchemaObjectName ModuleName { get; private set; }

      public DbObjectType ModuleType { get; private set; }

      public override void Visit(ProcedureStatementBody node) => Module(node.ProcedureReference?.Name, DbObjectType.Procedure);

      public override void Visit(FunctionStatementBody node) => Module(node.Name, DbObjectType.Function);

      public override void Visit(ViewStatementBody node) => Module(node.SchemaObjectName, DbObjectType.View);

      public override void Visit(TriggerStatementBody node) => Module(node.Name, DbObjectType.Trigger);

      public override void Visit(NamedTableReference node)
      {
        Add(DbObjectType.Table, node.SchemaObject);
        foreach (IndexTableHint hint in node.TableHints.OfType<IndexTableHint>())
        {
          foreach (IdentifierOrValueExpression index in hint.IndexValues.Where(i => i.Identifier != null))
            References.Add(mapper.Reference(DbObjectType.Index, index.Identifier.Value, node.SchemaObject.SchemaIdentifier,
              node.SchemaObject.DatabaseIdentifier, index));
        }
      }

      public override void Visit(ExecutableProcedureReference node) => Add(DbObjectType.Procedure, node.ProcedureReference?.ProcedureReference?.Name);

      public override void Visit(SchemaObjectFunctionTableReference node) => Add(DbObjectType.Function, node.SchemaObject);

      // Only a schema names a user function among the built-in ones.
      public override void Visit(FunctionCall node)
      {
        var target = node.CallTarget as MultiPartIdentifierCallTarget;
        if (target == null)
          return;
        IList<Identifier> owners = target.MultiPartIdentifier.Identifiers;
        References.Add(mapper.Reference(DbObjectType.Function, node.FunctionName.Value, owners[owners.Count - 1],
          owners.Count > 1 ? owners[owners.Count - 2] : null, (TSqlFragment)target.MultiPartIdentifier ?? node));
      }

      private void Module(SchemaObjectName name, DbObjectType type)
      {
        if (ModuleName != null || name == null)
          return;
        ModuleName = name;
        ModuleType = type;
      }

      private void Add(DbObjectType type, SchemaObjectName name)
      {
        if (name == null || name == ModuleName)
          return;
        References.Add(mapper.Reference(type, name.BaseIdentifier.Value, name.SchemaIdentifier, name.DatabaseIdentifier, name));
      }
    }
  }

  /// <summary>A mapper that reads the root objects of its source at the repository's Fill (the server's, the script's).</summary>
  public interface IRootObjectMapper
  {
    IList<IDbObjectModel> ReadRoots(IDictionary<DbObjectType, IDbObjectModel> roots);
  }

  /// <summary>Registers the script source and mapper, which 016's SqlStatementBlockHelper resolves.</summary>
  [IocRegistration(Feature = "FindInvalidObjects")]
  internal class ScriptRepositoryRegistration : IIocModuleRegistration
  {
    public void Register(IIocContainerBuilder builder)
    {
      builder.Register<ScriptSourceConnection, IDbObjectSourceConnection>("ScriptSource");
      builder.Register<ScriptObjectMapper, IObjectMapper>("ScriptMapper");
    }
  }
}
