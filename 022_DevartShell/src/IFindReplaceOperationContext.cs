namespace Devart.Shell
{
  /// <summary>
  /// Context of a find operation handed to an <see cref="ISearchResultHandler"/>; no caller reads members of it yet.
  /// </summary>
  public interface IFindReplaceOperationContext
  {
  }
}
