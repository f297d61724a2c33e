/*
 * Three attributes for option pages. OptionPageCategoryAttribute declares a category with an id, a
 * parent and an order, and inherits a resource type and name for looking up its display string.
 * OptionPageAttribute exports a page to MEF under IOptionPage, and OptionGroupAttribute exports a
 * group under IOptionGroup with a name and feature.
 */
using System;
using System.ComponentModel.Composition;


namespace Devart.Shell
{
  /// <summary>
  /// AllowMultiple lets one class declare several categories.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class OptionPageCategoryAttribute : StringResourceAttribute
  {
    private string id;
    private string parent;
    private int order;
        
    /// <summary>
    /// Parent stays null and Order stays 0 unless they are set in the attribute usage.
    /// </summary>
    public OptionPageCategoryAttribute(string id)
    {
      Id = id;
    }

    public string Id
    {
      get { return this.id; }
      private set { this.id = value; }
    }
    
    public string Parent
    {
      get { return this.parent; }
      set { this.parent = value; }
    }
    
    public int Order
    {
      get { return this.order; }
      set { this.order = value; }
    }
  }

  [AttributeUsage(AttributeTargets.Class)]
  [MetadataAttribute]
  public class OptionPageAttribute : ExportAttribute
  {
    private string id;
    private int order;
    private string feature;
    private string category;
    private Type resource;
    private string name;
    private string description;
    
    /// <summary>
    /// MetadataAttribute makes every public property export metadata; any property left unset keeps
    /// its default of null or 0.
    /// </summary>
    public OptionPageAttribute() : base(typeof(IOptionPage))
    {
    }

    public string Id
    {
      get { return this.id; }
      set { this.id = value; }
    }
    
    public int Order
    {
      get { return this.order; }
      set { this.order = value; }
    }

    public string Feature
    {
      get { return this.feature; }
      set { this.feature = value; }
    }
    
    public string Category
    {
      get { return this.category; }
      set { this.category = value; }
    }
    
    public Type Resource
    {
      get { return this.resource; }
      set { this.resource = value; }
    }
    
    public string Name
    {
      get { return this.name; }
      set { this.name = value; }
    }

    public string Description
    {
      get { return this.description; }
      set { this.description = value; }
    }    
  }
  
  [AttributeUsage(AttributeTargets.Class)]
  [MetadataAttribute]
  public class OptionGroupAttribute : ExportAttribute
  {
    /// <summary>
    /// Name and Feature are published as metadata for the group export and stay null when not set.
    /// </summary>
    public OptionGroupAttribute() : base(typeof(IOptionGroup))
    {
    }
    
    public string Name { get; set; }

    public string Feature { get; set; }
    
  }
}
