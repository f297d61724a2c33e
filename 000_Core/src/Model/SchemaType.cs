namespace Devart.SytaTor
{
  /// <summary>How a connection presents its objects (parts 005-007, 017, 020): the members their callers name.</summary>
  public enum SchemaType
  {
    Default,
    None,
    Simplified,
    Advanced,
    Mixed,
    OwnerSchema,
    ServerSchema,
    Data
  }
}
