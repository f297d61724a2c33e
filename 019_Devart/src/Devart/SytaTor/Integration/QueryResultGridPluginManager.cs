/*
 * Holds registered plugin types in registration order and creates fresh instances of them on
 * request.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common;

namespace Devart.SytaTor.Integration
{
  internal class QueryResultGridPluginManager : IQueryResultGridPluginManager
  {
    private List<Type> plugins = new List<Type>();

    #region IQueryResultGridPluginManager members

    public IEnumerable<IQueryResultGridPlugin> GetPlugins()
    {
      List<IQueryResultGridPlugin> list = new List<IQueryResultGridPlugin>(plugins.Count);

      foreach (var type in plugins)
      {
        IQueryResultGridPlugin plugin = null;
        try
        {
          // Every call creates new instances through the parameterless constructor; a type whose
          // construction throws is traced and left out, so the result can hold fewer plugins than
          // were registered.
          plugin = Activator.CreateInstance(type) as IQueryResultGridPlugin;
        }
        catch (Exception ex)
        {
                    Tracer.WriteException(ex);
          continue;
        }

        list.Add(plugin);
      }

      return list;
    }

    public void RegisterPlugin<T>()
        where T : IQueryResultGridPlugin
    {
      Type type = typeof(T);
      
      // Registering the same type twice throws ArgumentException and leaves the list unchanged.
      if (plugins.Contains(type))
        throw new ArgumentException("Plugin " + type.FullName + " allready registered.");

      plugins.Add(type);
    }

    #endregion
  }
}
