/*
 * Writes one run of RTF text whose alignment, font, size, colour and styles come from the fields.
 * The font's table index also decides the paragraph framing. Indexes 1 and 2 first open a fresh
 * paragraph with spacing before and after. Index 1 then ends with \par and index 2 with a closing
 * brace. Other indexes add no ending, which leaves the end to a subclass such as a table cell.
 */
#nullable disable
using System;
using System.Drawing;
using System.IO;
using Devart.SytaTor.DataExport;

namespace DataImportWizards
{
  internal class RtfParagraph
  {
    private string strValue = string.Empty;
    private RtfColor rtfColor;
    private HorizontalAlignment alignmentValue;
    /// <summary>
    /// Starts with the font table's default font, so WriteContent can read it without a prior
    /// SetFormat.
    /// </summary>
    private RtfFont rtfFont = RtfFontTable.GetDefaultFont();

    public HorizontalAlignment GetAlignment()
    {
      return this.alignmentValue;
    }

    public void SetAlignment(HorizontalAlignment value)
    {
      this.alignmentValue = value;
    }

    public string Text
    {
      get
      {
        return this.strValue;
      }
      set
      {
        this.strValue = value;
      }
    }

    public RtfFont GetFormat()
    {
      return this.rtfFont;
    }

    public void SetFormat(RtfFont value)
    {
      this.rtfFont = value;
    }

    public RtfColor GetFontColor()
    {
      return this.rtfColor;
    }

    public void SetFontColor(RtfColor value)
    {
      this.rtfColor = value;
    }

    public virtual void WriteContent(StreamWriter wt)
    {
      if (this.rtfFont.GetIndex() == 1 || this.rtfFont.GetIndex() == 2)
        wt.Write("\\pard\\sb120\\sa120");
      // \q plus one letter forms \qc, \ql or \qr. An alignment outside those three cases leaves a
      // bare \q.
      wt.Write("\\q");
      switch (this.GetAlignment())
      {
        case HorizontalAlignment.Center:
          wt.Write('c');
          break;
        case HorizontalAlignment.Left:
          wt.Write('l');
          break;
        case HorizontalAlignment.Right:
          wt.Write('r');
          break;
      }
      wt.Write("\\f");
      wt.Write(this.rtfFont.GetIndex());
      wt.Write("\\fs");
      // RTF \fs counts half-points, so the size is rounded to a whole number and then doubled. For
      // example, 10.6 becomes 11 and is written as \fs22, while 8.5 rounds to even as 8 and gives
      // \fs16.
      int num = (int) Math.Round((double) this.rtfFont.GetFont().Size) * 2;
      wt.Write(num);
      wt.Write("\\cf");
      // With no colour set, \cf0 is written, which in RTF selects the automatic colour.
      if (this.rtfColor != null)
        wt.Write(this.rtfColor.GetIndex());
      else
        wt.Write("0");
      if (this.rtfFont.GetFont().Italic)
        wt.Write("\\i");
      if (this.rtfFont.GetFont().Bold)
        wt.Write("\\b");
      if (this.rtfFont.GetFont().Underline)
        wt.Write("\\ul");
      // The leading space ends the last control word, so text starting with a letter or digit is
      // not read as part of it.
      wt.Write(" " + this.Text);
      // Each style switched on above is switched off again so it does not carry into the next run
      // in the same group.
      if (this.rtfFont.GetFont().Italic)
        wt.Write("\\i0");
      if (this.rtfFont.GetFont().Bold)
        wt.Write("\\b0");
      if (this.rtfFont.GetFont().Underline)
        wt.Write("\\ul0");
      if (this.rtfFont.GetIndex() == 1)
      {
        wt.Write("\\par");
      }
      else
      {
        // For any index other than 1 or 2, the method returns here without a paragraph ending.
        if (this.rtfFont.GetIndex() != 2)
          return;
        wt.Write('}');
      }
    }
  }
}
