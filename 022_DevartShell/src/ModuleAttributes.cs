/*
 * ModuleAttribute exports a class to MEF under the IModule contract, publishing its id,
 * load-on-start flag and optional feature as metadata. ModuleDependencyAttribute names another
 * module as metadata.
 */
using System;
using System.ComponentModel.Composition;


namespace Devart.Shell
{
  [AttributeUsage(AttributeTargets.Class)]
  [MetadataAttribute]
  public class ModuleAttribute : ExportAttribute
  {
    /// <summary>
    /// When loadOnStart is omitted, it is false.
    /// </summary>
    public ModuleAttribute(string id, bool loadOnStart = false)
      : base(typeof(IModule))
    {
      Id = id;
      LoadOnStart = loadOnStart;
    }

    public string Id { get; private set; }

    public string Feature { get; set; }
    
    public bool LoadOnStart { get; private set; }
  }

  [MetadataAttribute]
  [AttributeUsage(AttributeTargets.Class)]
  public class ModuleDependencyAttribute : Attribute
  {
    public ModuleDependencyAttribute(string name)
    {
      Name = name;
    }
    
    public string Name { get; private set; }
  }
}
