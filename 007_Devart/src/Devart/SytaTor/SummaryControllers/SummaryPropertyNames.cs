namespace Devart.SytaTor.SummaryControllers
{
  /// <summary>The names of the summary's property columns that the window reads by name.</summary>
  public static class SummaryPropertyNames
  {
    /// <summary>The column that holds the row's object itself.</summary>
    public const string SummaryObject = "SummaryObject";
  }
}
