using System;

namespace Devart.SytaTor
{
  /// <summary>A saved connection string can't be read (the export and import wizards catch it when they open a template).</summary>
  [Serializable]
  public class InvalidConnectionStringException : Exception
  {
    public InvalidConnectionStringException(string message) : base(message) { }

    public InvalidConnectionStringException(string message, Exception innerException) : base(message, innerException) { }

    protected InvalidConnectionStringException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : base(info, context) { }
  }
}
