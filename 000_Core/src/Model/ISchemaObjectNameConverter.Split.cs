namespace Devart.SytaTor
{
  /// <summary>
  /// The form of Split 016's searchers call: the parts of a multi-part name, unquoted when asked, empty parts left out
  /// when asked.
  /// </summary>
  public partial interface ISchemaObjectNameConverter
  {
    string[] Split(string name, bool unquote, bool removeEmpty);
  }
}
