namespace Devart.SytaTor
{
  /// <summary>The comparison options are an option group (the script generators of 006 and 007 read and set them by name).</summary>
  public partial interface ISchemaComparisonOptions : Devart.Shell.IOptionGroup
  {
  }
}
