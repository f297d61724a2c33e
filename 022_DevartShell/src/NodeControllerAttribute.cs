/*
 * Attribute that holds a single Type supplied at construction and returns it unchanged from its
 * Type property.
 */
using System;


namespace Devart.Shell
{
  /// <summary>
  /// Specifies ViewController for node's view
  /// </summary>  
  public class NodeControllerAttribute : Attribute
  {
    private readonly Type controller;

    
    public NodeControllerAttribute(Type type)
    {
      this.controller = type;
    }
    
    public Type Type
    {
      get { return this.controller; }
    }
  }
}
