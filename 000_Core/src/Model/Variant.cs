namespace Devart.SytaTor
{
  /// <summary>A value of a sql_variant column; parts 003 and 007 read its value (partial: a part adds what else it reads).</summary>
  public partial class Variant
  {
    public Variant(object value)
    {
      Value = value;
    }

    public object Value { get; }
  }
}
