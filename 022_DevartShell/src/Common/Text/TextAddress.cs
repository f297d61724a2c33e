namespace Devart.Shell.Common.Text
{
  /// <summary>
  /// Represents a position in a text within the text document.
  /// </summary>
  public class TextAddress : ITextAddress, System.ICloneable
  {
    private string moniker;
    private TextSpan textSpan;
    private int startOffset;
    private int endOffset;
    /// <summary>
    /// OwnStartOffset is not a constructor argument. Move and Clone copy it explicitly and never
    /// shift it.
    /// </summary>
    private int ownStartOffset;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextAddress"/> class.
    /// </summary>
    /// <param name="moniker">The document which stores the text.</param>
    /// <param name="textSpan">The text span.</param>
    /// <param name="startOffset">The start offset.</param>
    /// <param name="endOffset">The end offset.</param>
    public TextAddress(string moniker, TextSpan textSpan, int startOffset, int endOffset)
    {
      // Offsets are stored as given and are neither ordered nor range-checked.
      this.Moniker = moniker;
      this.TextSpan = textSpan;
      this.StartOffset = startOffset;
      this.EndOffset = endOffset;
    }

    /// <summary>
    /// Gets or sets the document containing the text.
    /// </summary>
    public string Moniker
    {
      get { return this.moniker; }
      set { this.moniker = value; }
    }

    /// <summary>
    /// Gets or sets the text span.
    /// </summary>
    public TextSpan TextSpan
    {
      get { return this.textSpan; }
      set { this.textSpan = value; }
    }

    /// <summary>
    /// Gets or sets the start of text.
    /// </summary>
    public int StartOffset
    {
      get { return this.startOffset; }
      set { this.startOffset = value; }
    }

    /// <summary>
    /// Gets or sets the end of text.
    /// </summary>
    public int EndOffset
    {
      get { return this.endOffset; }
      set { this.endOffset = value; }
    }

    public int OwnStartOffset
    {
      get { return ownStartOffset; }
      set { ownStartOffset = value; }
    }

    /// <summary>
    /// Moves this text address.
    /// </summary>
    /// <param name="dx">The Horizontal move distance.</param>
    /// <param name="dy">The Vertical move distance.</param>
    /// <param name="doffset">The Text offset.</param>
    /// <returns>New moved text address</returns>
    public TextAddress Move(int dx, int dy, int doffset)
    {
      // Returns a new address whose span is shifted by dx and dy and whose offsets are both
      // shifted by doffset. For example, offsets 10..15 with doffset 3 become 13..18.
      return new TextAddress(this.Moniker, this.TextSpan.Shift(dx, dy),
        this.StartOffset + doffset, this.EndOffset + doffset)
        {
          OwnStartOffset = this.OwnStartOffset
        };
    }

    #region ICloneable Members

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public object Clone()
    {
      // The span is rebuilt from its Start and End rather than reusing this address's TextSpan.
      return new TextAddress(this.Moniker, new TextSpan(this.TextSpan.Start, this.TextSpan.End),
        this.StartOffset, this.EndOffset)
        {
          OwnStartOffset = this.OwnStartOffset
        };
    }

    #endregion
  }
}
