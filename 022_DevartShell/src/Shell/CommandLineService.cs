using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell
{
  /// <summary>
  /// The command-line providers ([CommandLineProvider(name, Feature = ...)]) whose feature is empty
  /// or registered, by argument name.
  /// </summary>
  internal sealed class CommandLineService : ICommandLineService
  {
    private readonly Dictionary<string, Type> providers = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

    public CommandLineService(IMefService mef, IFeaturesService features)
    {
      foreach (MefService.ExportDefinitionInfo export in mef.GetExports<ICommandLineProvider>().OfType<MefService.ExportDefinitionInfo>())
      {
        string name = export.GetProperty<string>("Name");
        if (!string.IsNullOrEmpty(name) && features.IsAvailable(export.GetProperty<string>("Feature")) && !providers.ContainsKey(name))
          providers.Add(name, export.PartType);
      }
    }

    public IEnumerable<string> Arguments => providers.Keys;

    /// <summary>
    /// Returns a new provider for the argument, or null when no available provider has that name.
    /// </summary>
    public ICommandLineProvider GetCommandLineProvider(string argument)
    {
      if (string.IsNullOrEmpty(argument) || !providers.TryGetValue(argument, out Type type))
        return null;
      return (ICommandLineProvider)Activator.CreateInstance(type);
    }
  }
}
