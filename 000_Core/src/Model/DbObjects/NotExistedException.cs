using System;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>An object looked up by name that is not there (parts 005, 006, 020).</summary>
  [Serializable]
  public class NotExistedException : Exception
  {
    public NotExistedException(string name)
      : base(string.Format("Object '{0}' does not exist.", name))
    {
      Name = name;
    }

    public string Name { get; }
  }
}
