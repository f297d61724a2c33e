namespace Devart.SytaTor
{
  /// <summary>The summary shows an object with the image its connection's explorer gives its type.</summary>
  public partial interface IDataConnectionSupport
  {
    Devart.Shell.INodeFactory DbObjectNodeFactory { get; }
  }

  /// <summary>What the summary window shows: every database object is a summary object.</summary>
  public partial interface IDbObject : ISummaryObject
  {
  }
}
