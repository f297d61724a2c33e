namespace Devart.SytaTor
{
  public partial interface ISchemaComparisonOptions : Devart.Shell.IOptionGroup
  {
    // The comparison options are an option group (the script generators of 006 and 007 read and set them by name).
  }
}
