namespace Devart.SytaTor
{
  /// <summary>How ISchemaObjectNameConverter.Build joins the parts of a name (parts 006, 009, 021).</summary>
  public enum SchemaObjectNameFormat
  {
    None,
    Detailed,
    TypeNameDatabaseQualified
  }
}
