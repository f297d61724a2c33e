/*
 * Builds a tree of schema components and writes it out recursively. Each node writes its
 * component's opening output, then its children in list order, then the component's
 * WriteAttributes output, and finally closes every element left open below the depth it started
 * at. RequiresWrapper is worked out on first call and cached.
 */
using System;
using System.Collections.Generic;

namespace SchemaTree {
  using SchemaComponent = SchemaCore.SchemaComponent;
  using DepthTracking;
  using SchemaSymbolOrdering;
  using XmlSchemaModel;

  internal sealed class SchemaNode:
    ICloneable
  {
    private readonly SchemaNode parent;
    private readonly SchemaComponent component;
    private readonly List<SchemaNode> children;
    private bool? requiresWrapper;


    /// <summary>
    /// The component is cloned, but the children list is shared with the source node, so a child
    /// added through either node appears in both.
    /// </summary>
    private SchemaNode(
      SchemaNode c)
    {
      parent = c.parent;
      component = c.component == null ?
        null :
        (SchemaComponent)c.component.Clone();
      children = c.children;
      }


    public SchemaNode(
      SchemaNode c,
      SchemaComponent s)
    {
      parent = c;
      component = s;
      children = new List<SchemaNode>();
    }


    public SchemaComponent GetComponent()
    {
      return component;
    }


    public List<SchemaNode> GetChildren()
    {
      return children;
    }


    /// <summary>
    /// The result is cached on first call, so children added or changed afterwards do not update
    /// it; a wrapper is needed when any child has an extended id or is a reference to anything
    /// other than a type.
    /// </summary>
    public bool RequiresWrapper()
    {
      if (requiresWrapper == null) {
        requiresWrapper = false;
        foreach (SchemaNode x in children) {
          var g = x.GetComponent();
          if (g.IsExtendedId() || (g.IsReference() &&
            g.GetType() != typeof(SchemaTypeComponent))) {
            requiresWrapper = true;
            break;
          }
        }
      }
      return requiresWrapper.Value;
    }


    public void InsertChild(SchemaNode c)
    {
      children.Insert(0, c);
    }


    public void AddChild(SchemaNode c)
    {
      children.Add(c);
    }


    public SchemaNode GetParent()
    {
      return parent;
    }


    /// <summary>
    /// Throws when there are no children; an id of 0 still counts as having an id.
    /// </summary>
    public bool FirstChildHasId()
    {
      return children[0].GetComponent().GetComponentId() >= 0;
    }


    public void WriteTo(DepthTrackingXmlWriter c)
    {
      var i = c.Depth;
      if (component != null) {
        component.Write(c);
      }
      foreach (SchemaNode x in children) {
        x.WriteTo(c);
      }
      if (component != null) {
        component.WriteAttributes(c);
      }
      // Component Write methods may leave several elements open, and this loop closes them all to
      // restore the entry depth.
      while (c.Depth > i) {
        c.WriteEndElement();
      }
    }


    public void SortChildren()
    {
      children.Sort(new SchemaSymbolComparer());
    }


    public object Clone()
    {
      return new SchemaNode(this);
    }
  }
}
