namespace Devart.SytaTor
{
  /// <summary>
  /// A value of a sql_variant column (parts 003, 007): the value with the server's number of its base type, and the
  /// precision, scale, length in bytes and collation that type has. A struct, as 007 fills one from default(Variant).
  /// Partial: a part adds what else it reads.
  /// </summary>
  public partial struct Variant
  {
    public object Value { get; set; }

    public byte BaseType { get; set; }

    public byte Precision { get; set; }

    public byte Scale { get; set; }

    public short MaxLength { get; set; }

    public string Collation { get; set; }

    public override string ToString()
    {
      return System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
    }
  }
}
