/*
 * Keeps a list of registered plugin types and builds a fresh instance of each on every GetPlugins
 * call. A type whose construction throws is traced and skipped, and registering the same type
 * twice throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common;
namespace Devart.SytaTor.Integration.Ssms {
class QueryResultGridPluginManager:IQueryResultGridPluginManager{
private readonly List<Type> pluginTypes = new List<Type>(); 
public IEnumerable<IQueryResultGridPlugin> GetPlugins(){
var plugins = new List<IQueryResultGridPlugin>(this.pluginTypes.Count);
foreach (var pluginType in this.pluginTypes){
IQueryResultGridPlugin plugin = null;
try{
// The type needs a public parameterless constructor; when creation throws, the catch below traces
// the error and moves on to the next type.
plugin = Activator.CreateInstance(pluginType) as IQueryResultGridPlugin;
}
catch (System.Exception e){
Tracer.WriteException(e);
continue;
}
plugins.Add(plugin);
}
return plugins;
}
public void RegisterPlugin<T>() where T : IQueryResultGridPlugin{
var pluginType = typeof(T);
if (this.pluginTypes.Contains(pluginType)){
throw new ArgumentException("Plugin " + pluginType.FullName + " allready registered.");
}
this.pluginTypes.Add(pluginType);
}
}
}
