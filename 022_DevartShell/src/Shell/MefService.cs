using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Devart.Shell
{
  /// <summary>
  /// Finds the exports of the program's assemblies with MEF: the assemblies given to it and every
  /// .dll and .exe in the application folder. An assembly that can't be loaded or scanned is skipped.
  /// </summary>
  internal sealed class MefService : IMefService
  {
    private readonly List<Assembly> assemblies;
    private List<ExportDefinitionInfo> exports;

    public MefService(params Assembly[] programAssemblies)
    {
      assemblies = programAssemblies.Where(a => a != null).Distinct().ToList();
    }

    public void Load()
    {
    }

    public void Unload()
    {
      exports = null;
    }

    public IEnumerable<IExportDefinition> GetExports<T>()
    {
      string contract = AttributedModelServices.GetContractName(typeof(T));
      return GetAllExports().Where(e => e.Contract == contract).Cast<IExportDefinition>().ToList();
    }

    private List<ExportDefinitionInfo> GetAllExports()
    {
      if (exports != null)
        return exports;

      List<ExportDefinitionInfo> result = new List<ExportDefinitionInfo>();
      HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (Assembly assembly in GetProgramAssemblies())
      {
        if (!seen.Add(assembly.FullName))
          continue;
        try
        {
          ComposablePartCatalog catalog;
          try
          {
            catalog = new AssemblyCatalog(assembly);
            catalog.Parts.ToList();
          }
          catch (ReflectionTypeLoadException ex)
          {
            // Some types of the assembly can't be loaded here (e.g. WPF interop under Mono): the
            // exports of the types that load (and whose fields load) are still found.
            catalog = new TypeCatalog(ex.Types.Where(t => t != null && IsCatalogable(t)));
          }
          foreach (ComposablePartDefinition part in catalog.Parts.ToList())
          {
            Type partType = ReflectionModelServices.GetPartType(part).Value;
            foreach (ExportDefinition export in part.ExportDefinitions)
              result.Add(new ExportDefinitionInfo(export, partType));
          }
        }
        catch (Exception ex)
        {
          Common.Tracer.WriteException(ex);
        }
      }
      exports = result;
      return exports;
    }

    private static bool IsCatalogable(Type type)
    {
      try
      {
        new TypeCatalog(type).Parts.ToList();
        return true;
      }
      catch (TypeLoadException)
      {
        return false;
      }
      catch (System.IO.FileNotFoundException)
      {
        return false;
      }
    }

    private IEnumerable<Assembly> GetProgramAssemblies()
    {
      foreach (Assembly assembly in assemblies)
        yield return assembly;

      string folder = AppDomain.CurrentDomain.BaseDirectory;
      // In name order, the same on every file system, so modules load in the same order: one whose assembly extends
      // another's name (the SQL Server debugger on the debugger) comes after it.
      IEnumerable<string> files = Directory.GetFiles(folder, "*.dll").OrderBy(f => f, StringComparer.OrdinalIgnoreCase).Concat(Directory.GetFiles(folder, "*.exe"));
      foreach (string file in files)
      {
        Assembly assembly = null;
        try
        {
          assembly = Assembly.LoadFrom(file);
        }
        catch (Exception ex)
        {
          Common.Tracer.WriteException(ex);
        }
        if (assembly != null)
          yield return assembly;
      }
    }

    /// <summary>
    /// One export with its part type and the metadata its attributes carry (for example Name and
    /// Feature of [CommandLineProvider], Id, Feature and LoadOnStart of [Module]).
    /// </summary>
    internal sealed class ExportDefinitionInfo : IExportDefinition
    {
      public ExportDefinitionInfo(ExportDefinition export, Type partType)
      {
        Contract = export.ContractName;
        PartType = partType;
        Properties = new Dictionary<string, object>(export.Metadata);
      }

      public Type PartType { get; }

      public string Contract { get; }

      public string Type => PartType.FullName;

      public string Assembly => PartType.Assembly.FullName;

      public Guid ContainerId => Guid.Empty;

      public string CodeBase => PartType.Assembly.CodeBase;

      public IDictionary<string, object> Properties { get; }

      public TValue GetProperty<TValue>(string name)
      {
        return Properties.TryGetValue(name, out object value) && value is TValue typed ? typed : default(TValue);
      }
    }
  }
}
