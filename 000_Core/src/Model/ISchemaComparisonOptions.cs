namespace Devart.SytaTor
{
  /// <summary>The comparison options are an option group (the script generators read and set them by name).</summary>
  public partial interface ISchemaComparisonOptions : Devart.Shell.IOptionGroup
  {
  }
}
