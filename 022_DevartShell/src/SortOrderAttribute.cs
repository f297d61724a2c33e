/*
 * Attaches one integer sort order to a property or field, at most once per member, fixed at
 * construction.
 */
using System;


namespace Devart.Shell
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
  public class SortOrderAttribute : Attribute
  {
    private int order;
    
    public SortOrderAttribute(int order)
    {
      this.order = order;
    }
    
    public int Order 
    {
      get { return order; }
    }
  }
}
