namespace Devart.SytaTor
{
  /// <summary>A column editor that can show a value it may not edit (DataGridView opens it read-only where editing is refused).</summary>
  public interface IValueViewer
  {
    bool IsViewer { get; set; }
  }
}
