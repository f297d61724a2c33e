namespace Devart.SytaTor
{
  /// <summary>
  /// The object a progress step carries (016's searchers report each invalid object found with it).
  /// </summary>
  public partial class ProgressEventArgs
  {
    public ProgressEventArgs(long progress, object data)
      : this(progress)
    {
      Data = data;
    }

    public object Data { get; }
  }
}
