/*
 * Holds the immutable offset and length of a piece of row data, plus whether it is inline;
 * RowReader sets IsInline when bit 0x8000 of the stored end offset is clear.
 */
namespace ColumnSpans
{
  internal class PageSpan
  {
    readonly int offset;
    readonly int length;
    readonly bool isInline;

    public PageSpan(int offset, int length, bool isInline)
    {
      this.offset = offset;
      this.length = length;
      this.isInline = isInline;
    }

    public int Offset
    {
      get { return offset; }
    }

    public int Length
    {
      get { return length; }
    }

    public bool IsInline
    {
      get { return isInline; }
    }
  }
}
