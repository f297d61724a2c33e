namespace Devart.Shell.Common.Text
{
  /// <summary>
  /// Represents the range of text.
  /// </summary>
  public class TextRange
  {
    /// <summary>
    /// Start and Length are fixed at construction by private setters. Neither is validated, so a
    /// negative length is stored as given.
    /// </summary>
    private int start;
    private int length;
  
    /// <summary>
    /// Initializes a new instance of the <see cref="TextRange"/> class.
    /// </summary>
    /// <param name="start">The start.</param>
    /// <param name="length">The length.</param>
    public TextRange(int start, int length)
    {
      this.Start = start;
      this.Length = length;
    }
    
    /// <summary>
    /// Gets the start of text.
    /// </summary>
    public int Start
    {
      get { return start; }
      private set { start = value; }
    }

    /// <summary>
    /// Gets the length of text.
    /// </summary>
    public int Length
    {
      get { return length; }
      private set { length = value; }
    }
  }
}
