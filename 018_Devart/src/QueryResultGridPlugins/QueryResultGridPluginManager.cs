/*
 * Keeps a list of registered plugin types and, on each GetPlugins call, creates a new instance of
 * every type in registration order. A type whose construction throws is traced and skipped, so the
 * result can hold fewer plugins than were registered.
 */
using System.Collections.Generic;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common;
using System;

namespace QueryResultGridPlugins
{
    class QueryResultGridPluginManager : IQueryResultGridPluginManager
    {
        private List<Type> types = new List<Type>();

        public IEnumerable<IQueryResultGridPlugin> GetPlugins()
        {
            List<IQueryResultGridPlugin> plugins = new List<IQueryResultGridPlugin>(types.Count);
            foreach (var type in types)
            {
                IQueryResultGridPlugin plugin = null;

                try
                {
                    plugin = Activator.CreateInstance(type) as IQueryResultGridPlugin;
                }
                catch(Exception ex)
                {
                    Tracer.WriteException(ex);
                    continue;
                }

                plugins.Add(plugin);
            }
            return plugins;
        }

        public void RegisterPlugin<T>() where T : IQueryResultGridPlugin
        {
            Type type = typeof(T);

            // Registering the same type twice is rejected, so each type yields at most one
            // instance per GetPlugins call.
            if (types.Contains(type))
                throw new ArgumentException("Plugin " + type.FullName + " allready registered.");

            types.Add(type);
        }
    }
}
