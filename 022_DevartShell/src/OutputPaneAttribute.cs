/*
 * Exports a class to MEF under the IOutputPane contract. MetadataAttribute turns every public
 * property into export metadata: id, error flag, image, order, resource type, name and time flag.
 * A property not set in the attribute usage keeps its default of null, false or 0.
 */
using System;
using System.ComponentModel.Composition;


namespace Devart.Shell
{
  [MetadataAttribute]
  [AttributeUsage(AttributeTargets.Class)]
  public class OutputPaneAttribute : ExportAttribute
  {
    private string id;
    private bool canContainErrors;
    private int image;
    private int order;
    private Type resource;
    private string name;
    private bool showTime;

    public OutputPaneAttribute() : base(typeof(IOutputPane))
    {
    }
    
    public string Id
    {
      get { return this.id; }
      set { this.id = value; }
    }

    public bool CanContainErrors
    {
      get { return this.canContainErrors; }
      set { this.canContainErrors = value; }
    }

    public int Image
    {
      get { return this.image; }
      set { this.image = value; }
    }

    public int Order
    {
      get { return this.order; }
      set { this.order = value; }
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

    public bool ShowTime
    {
      get { return this.showTime; }
      set { this.showTime = value; }
    }    
  }
}
