namespace Devart.SytaTor
{
  /// <summary>A sql_variant value (parts 003, 007): the value with the server's number of its base type.</summary>
  public class Variant
  {
    public Variant(object value, int baseType)
    {
      Value = value;
      BaseType = baseType;
    }

    public object Value { get; }

    public int BaseType { get; }

    public int Precision { get; set; }

    public int Scale { get; set; }

    public int MaxLength { get; set; }

    public string Collation { get; set; }

    public override string ToString()
    {
      return System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
    }
  }
}
