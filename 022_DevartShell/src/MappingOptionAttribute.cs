using System;

namespace Devart.Shell
{
  /// <summary>
  /// Names under which an option was stored before; an option group that finds no value under the
  /// option's own name reads the first value stored under one of these, in the order given.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
  public sealed class MappingOptionAttribute : Attribute
  {
    private readonly string[] options;

    public MappingOptionAttribute(params string[] options)
    {
      this.options = options ?? new string[0];
    }

    public string[] Options
    {
      get { return this.options; }
    }
  }
}
