using System;
using System.Collections.Generic;
using System.IO;
using Devart.Shell;

namespace Devart.SytaTor.Compare
{
  /// <summary>
  /// The schema comparison engine: the script that turns target objects into source objects, pairs at the same position
  /// (a missing or EmptyDbObject side is an object that isn't there). Its container (a child of the shell's) holds the
  /// options and the synchronization that orders the script. Statements are parted by the server's script separator
  /// (SQL Server: GO). With IncludeUseDatabase the script starts with the USE of the objects' database; a header comes
  /// first when the caller asks for it, GenerateScriptHeader is on and the script is not part of a larger one
  /// (IsPartOfScript).
  /// </summary>
  public class ComparisonService : IComparisonService
  {
    internal static readonly Guid ContainerId = new Guid("ac17754e-1818-4e90-b595-4fbd8e5c98e2");

    public IIocContainer Container => ServiceManager.Container[ContainerId];

    public ISchemaComparison Compare(IList<IDbObject> sources, IList<IDbObject> targets, ISchemaComparisonOptions options, bool includeHeader, bool includeComments, bool includeDependencies)
    {
      return new SchemaComparison(sources, targets, options, includeComments);
    }

    public string GetAlterScript(IDbObject source, IDbObject target, ISchemaComparisonOptions options, bool includeHeader, bool includeComments, bool includeDependencies)
    {
      return GetAlterScript(new[] { source }, new[] { target }, options, includeHeader, includeComments, includeDependencies);
    }

    /// <summary>The statements parted by the separator, without one after the last.</summary>
    public string GetAlterScript(IList<IDbObject> sources, IList<IDbObject> targets, ISchemaComparisonOptions options, bool includeHeader, bool includeComments, bool includeDependencies)
    {
      IList<string> script = Script(sources, targets, options, includeHeader, includeComments, out string separator);
      return string.Join(separator + Environment.NewLine + Environment.NewLine, script);
    }

    /// <summary>Each statement with the separator after it, so that scripts written one after another stay apart.</summary>
    public void WriteAlterScript(TextWriter writer, IList<IDbObject> sources, IList<IDbObject> targets, ISchemaComparisonOptions options, bool includeHeader, bool includeComments, bool includeDependencies)
    {
      foreach (string statement in Script(sources, targets, options, includeHeader, includeComments, out string separator))
      {
        writer.Write(statement);
        writer.WriteLine(separator);
        writer.WriteLine();
      }
    }

    private List<string> Script(IList<IDbObject> sources, IList<IDbObject> targets, ISchemaComparisonOptions options, bool includeHeader, bool includeComments, out string separator)
    {
      var comparison = new SchemaComparison(sources, targets, options, includeComments);
      var synchronization = (SchemaSynchronization)Container.Resolve<ISchemaSynchronization>();
      synchronization.Initialize(comparison);
      var script = new List<string>(synchronization.GetStatements());
      // The objects' database is used first where the caller asks for it (the export turns it off around CREATE DATABASE).
      if (script.Count > 0 && comparison.Database != null && comparison.ConnectionSupport != null && SytaTorUtils.GetOptionValue(options, "IncludeUseDatabase", false))
        script.Insert(0, "USE " + ServiceManager.GetContainer(comparison.ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>()
          .Validate(comparison.Database, ValidateOptions.RemoveDelimiters | ValidateOptions.CorrectReservedWord));
      // A script that is part of a larger one (the Generate Script export's, which writes its own header) gets none.
      string header = includeHeader && SytaTorUtils.GetOptionValue(options, "GenerateScriptHeader", true) && !SytaTorUtils.GetOptionValue(options, "IsPartOfScript", false)
        ? SytaTorUtils.GenerateScriptHeader(comparison.ConnectionSupport, true) : string.Empty;
      if (script.Count > 0 && header.Length > 0)
        script[0] = header + Environment.NewLine + script[0];
      separator = comparison.Separator;
      return script;
    }
  }

  /// <summary>
  /// The engine comes with the "SchemaComparer" feature, as its script helper (007's IocModuleRegistration) does, with its
  /// options and synchronization in its own container; without it the script generator writes the objects' own DDL.
  /// </summary>
  [IocRegistration]
  internal class ComparisonServiceRegistration : IIocModuleRegistration
  {
    public void Register(IIocContainerBuilder builder)
    {
      if (!ServiceManager.Features.IsAvailable("SchemaComparer"))
        return;
      builder.RegisterSingletone<ComparisonService, IComparisonService>();
      IIocContainerBuilder engine = builder.CreateContainer(ComparisonService.ContainerId);
      engine.Register<SchemaComparisonOptions, ISchemaComparisonOptions>();
      engine.Register<SchemaSynchronization, ISchemaSynchronization>();
    }
  }
}
