using System;

namespace Devart.Shell
{
  /// <summary>
  /// Full description attribute.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
  public sealed class FullDescriptionAttribute : StringResourceAttribute
  {
    /// <summary>
    /// Create new instance of full description attribute.
    /// </summary>
    /// <param name="classType">The type of the class name.</param>
    /// <param name="resourceName">Resource name.</param>
    public FullDescriptionAttribute(Type classType, string resourceName) : base(classType, resourceName)
    {
    }
  }

  /// <summary>
  /// Short description attribute.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
  public sealed class ShortDescriptionAttribute : StringResourceAttribute
  {
    /// <summary>
    /// Create new instance of short description attribute.
    /// </summary>
    /// <param name="classType">The type of the class name.</param>
    /// <param name="resourceName">Resource name.</param>
    public ShortDescriptionAttribute(Type classType, string resourceName) : base(classType, resourceName)
    {
    }
  }

  /// <summary>
  /// Name attribute.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
  public sealed class NameAttribute : StringResourceAttribute
  {
    /// <summary>
    /// Create new instance of name attribute.
    /// </summary>
    /// <param name="classType">The type of the class name.</param>
    /// <param name="resourceName">Resource name.</param>
    public NameAttribute(Type classType, string resourceName) : base(classType, resourceName)
    {
    }
  }
}
