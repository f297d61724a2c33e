namespace Devart.SytaTor
{
  /// <summary>
  /// The provider's rules for object names (parts 003, 005, 006, 008-011, 014-016, 020, 021; resolved from the provider's
  /// container): validating and quoting a name, splitting a qualified name into its parts and building one, comparing
  /// two names as the server does, and quoting a string literal.
  /// </summary>
  public partial interface ISchemaObjectNameConverter
  {
    string Validate(string name, ValidateOptions options);

    string NormalizeObjectName(string name);

    string[] Split(string name);

    string Build(params string[] parts);

    string Build(SchemaObjectNameFormat format, string[] parts);

    int Compare(string x, string y);

    int Compare(string x, string y, ValidateOptions options);

    string DoubleStringQuote(string text);
  }
}
