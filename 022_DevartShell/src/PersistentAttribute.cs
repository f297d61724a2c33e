/*
 * Marker attribute with no data that can be applied to classes, properties and fields and is
 * inherited by subclasses.
 */
using System;


namespace Devart.Shell
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
  public sealed class PersistentAttribute : Attribute
  {
    public PersistentAttribute()
    {
    }                
  }
}
