/*
 * Writes RTF tables one row at a time, and converts sizes to and from twips. A row is written by
 * calling WriteRowStart on an RtfRowDefinition and then WriteRows on an RtfTable. RTF pairs each
 * \cellx in the row header with one \cell, in order, so the width array and the table's column
 * count line up one to one. RtfTable pushes its colours and font into every cell before writing
 * it. RtfTableCell adds the in-table paragraph setup and reuses RtfParagraph for the styled text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using Devart.SytaTor.DataExport;

namespace DataImportWizards
{
  internal class RtfUnits
  {
    /// <summary>
    /// Uses 1440 twips per inch. Inches are truncated, while millimetres and centimetres are
    /// rounded: 10 mm gives 566.93, which rounds to 567, and 0.5 in gives 720. An unlisted unit
    /// returns 0.
    /// </summary>
    public static int ToTwips(Devart.SytaTor.DataExport.Rtf.RtfSizeUnit sizeUnit, float value)
    {
      int val1 = 0;
      switch (sizeUnit)
      {
        case Devart.SytaTor.DataExport.Rtf.RtfSizeUnit.Inch:
          val1 = (int) (value * 1440f);
          break;
        case Devart.SytaTor.DataExport.Rtf.RtfSizeUnit.Millimeter:
          val1 = (int) Math.Round(value * 1440f / 25.4);
          break;
        case Devart.SytaTor.DataExport.Rtf.RtfSizeUnit.Twip:
          val1 = (int) value;
          break;
        case Devart.SytaTor.DataExport.Rtf.RtfSizeUnit.Centimeter:
          val1 = (int) Math.Round(value * 1440f / 2.54);
          break;
      }
      return val1;
    }

    /// <summary>
    /// The inverse conversion, which does no rounding. 567 twips in millimetres is 567 × 25.4 /
    /// 1440 = 10.00125, so a round trip is not exact. An unlisted unit returns 0.
    /// </summary>
    public static float FromTwips(Devart.SytaTor.DataExport.Rtf.RtfSizeUnit sizeUnit, int value)
    {
      float num = 0.0f;
      switch (sizeUnit)
      {
        case Devart.SytaTor.DataExport.Rtf.RtfSizeUnit.Inch:
          num = value / 1440f;
          break;
        case Devart.SytaTor.DataExport.Rtf.RtfSizeUnit.Millimeter:
          num = value * 25.4f / 1440f;
          break;
        case Devart.SytaTor.DataExport.Rtf.RtfSizeUnit.Centimeter:
          num = value * 2.54f / 1440f;
          break;
        case Devart.SytaTor.DataExport.Rtf.RtfSizeUnit.Twip:
          num = value;
          break;
      }
      return num;
    }
  }

  internal class RtfRowDefinition
  {
    /// <summary>
    /// Written as \cellx values, which RTF reads as each cell's right edge measured from the row's
    /// left. Entries are therefore cumulative positions: two 1000-twip columns are 1000 and 2000.
    /// </summary>
    private int[] rtfCellWidthCollection;
    private RtfColor rtfBorder;
    private RtfColor rtfCellColor;
    private bool rtfHeaderRow;
    private VerticalAlignment rtfVerticalAlignment = VerticalAlignment.Top;
    private int rtfBorderSize = 1;
    private bool rtfAllowBgColor = true;

    public RtfRowDefinition()
    {
      this.rtfBorder = new RtfColor(6, Color.Black);
      this.rtfCellColor = new RtfColor(8, Color.White);
    }

    public void SetUseCellShading(bool value)
    {
      this.rtfAllowBgColor = value;
    }

    public void SetHeaderRow(bool value)
    {
      this.rtfHeaderRow = value;
    }

    public void SetCellWidths(int[] values)
    {
      this.rtfCellWidthCollection = values;
    }

    public void SetVerticalAlignment(VerticalAlignment value)
    {
      this.rtfVerticalAlignment = value;
    }

    public void SetBorderWidth(int value)
    {
      this.rtfBorderSize = value;
    }

    public void SetBorderColor(RtfColor value)
    {
      this.rtfBorder = value;
    }

    public void SetBackgroundColor(RtfColor value)
    {
      this.rtfCellColor = value;
    }

    /// <summary>
    /// The loop reads the width array, so SetCellWidths must have been called before this. \trhdr
    /// marks the row as a header row that RTF repeats at the top of each page.
    /// </summary>
    public void WriteRowStart(StreamWriter wt)
    {
      wt.Write("\\trowd");
      if (this.rtfHeaderRow)
        wt.Write("\\irow1 \\irowband1 \\trhdr ");
      for (int index = 0; index < this.rtfCellWidthCollection.GetLength(0); ++index)
        this.WriteCellDefinition(index, wt);
      wt.WriteLine();
    }

    private void WriteCellDefinition(int columnIndex, StreamWriter wt)
    {
      // RTF's default vertical alignment is top, so nothing is written for Top. Bottom and Center
      // append b or c to \clvertal.
      if (this.rtfVerticalAlignment != VerticalAlignment.Top)
      {
        wt.Write("\\clvertal");
        switch (this.rtfVerticalAlignment)
        {
          case VerticalAlignment.Bottom:
            wt.Write("b");
            break;
          case VerticalAlignment.Center:
            wt.Write("c");
            break;
        }
      }
      if (this.rtfAllowBgColor)
      {
        wt.Write("\\clcbpat");
        wt.Write(this.rtfCellColor.GetIndex());
      }
      // The same border specification is repeated for the top, left, bottom and right sides of
      // every cell.
      wt.Write("\\clbrdrt");
      this.WriteBorder(wt);
      wt.Write("\\clbrdrl");
      this.WriteBorder(wt);
      wt.Write("\\clbrdrb");
      this.WriteBorder(wt);
      wt.Write("\\clbrdrr");
      this.WriteBorder(wt);
      wt.Write("\\cellx");
      wt.Write(this.rtfCellWidthCollection[columnIndex]);
    }

    private void WriteBorder(StreamWriter wt)
    {
      wt.Write("\\brdrs");
      // A width of zero or less writes no \brdrw, so the reader's default border width applies.
      if (this.rtfBorderSize > 0)
      {
        wt.Write("\\brdrw");
        wt.Write(this.rtfBorderSize);
      }
      // Color equality also compares the known-colour name. Black exactly as Color.Black writes no
      // \brdrcf, but a black built from ARGB values still writes its colour index.
      if (!(this.rtfBorder.GetColor() != Color.Black))
        return;
      wt.Write("\\brdrcf");
      wt.Write(this.rtfBorder.GetIndex());
    }
  }

  /// <summary>
  /// One instance stands for one row of cells, one per column. The count is fixed at construction
  /// because the read-only wrapper offers no Add, and the constructor fills the wrapped Items list
  /// directly.
  /// </summary>
  internal class RtfTable : ReadOnlyCollection<RtfTableCell>
  {
    private RtfColor rowColor;
    private RtfColor rtfCellColor;
    private RtfFont rtfFont;
    private bool allowRowColor;

    public RtfTable(int columnCount)
      : base(new List<RtfTableCell>())
    {
      for (int index = 0; index < columnCount; ++index)
        this.Items.Add(new RtfTableCell());
    }

    public RtfColor GetHeaderRowColor()
    {
      return this.rowColor;
    }

    public void SetHeaderRowColor(RtfColor value)
    {
      this.rowColor = value;
    }

    public bool IsHeaderRow()
    {
      return this.allowRowColor;
    }

    public void SetHeaderRow(bool value)
    {
      this.allowRowColor = value;
    }

    public RtfColor GetTextColor()
    {
      return this.rtfCellColor;
    }

    public void SetTextColor(RtfColor value)
    {
      this.rtfCellColor = value;
    }

    public RtfFont GetFormat()
    {
      return this.rtfFont;
    }

    public void SetFormat(RtfFont value)
    {
      this.rtfFont = value;
    }

    /// <summary>
    /// Table-level settings overwrite each cell's background flag, colour and font just before the
    /// cell is written, so per-cell values set earlier are lost. Header rows turn on shading with
    /// the header colour, and other rows turn shading off.
    /// </summary>
    public void WriteRows(StreamWriter wt)
    {
      foreach (RtfTableCell rtfTableCell in this)
      {
        if (this.IsHeaderRow())
        {
          rtfTableCell.SetUseCellBackground(true);
          rtfTableCell.SetCellBackground(this.GetHeaderRowColor());
        }
        else
          rtfTableCell.SetUseCellBackground(false);
        rtfTableCell.SetFontColor(this.GetTextColor());
        // A font must have been set with SetFormat first. A null format reaches
        // RtfParagraph.WriteContent, which calls GetIndex on it.
        rtfTableCell.SetFormat(this.GetFormat());
        rtfTableCell.WriteContent(wt);
      }
      wt.Write("\\row");
      wt.WriteLine();
    }
  }

  /// <summary>
  /// A paragraph written inside a table cell, with optional shading, ended by \cell.
  /// </summary>
  internal class RtfTableCell : RtfParagraph
  {
    private RtfColor bgColor;
    private bool cellBgColor;

    public void SetCellBackground(RtfColor value)
    {
      this.bgColor = value;
    }

    public void SetUseCellBackground(bool value)
    {
      this.cellBgColor = value;
    }

    public override void WriteContent(StreamWriter wt)
    {
      // \pard resets the paragraph formatting, and \intbl places the paragraph in the current row.
      // \li30 and \ri30 indent the text 30 twips from each side of the cell.
      wt.Write("\\pard\\intbl");
      wt.Write("\\li");
      wt.Write(30);
      wt.Write("\\ri");
      wt.Write(30);
      // Compares ARGB values, so any opaque white is left unshaded. When shading is on, bgColor
      // has to be non-null.
      if (this.cellBgColor && this.bgColor.GetColor().ToArgb() != Color.White.ToArgb())
      {
        wt.Write("\\cbpat");
        wt.Write(this.bgColor.GetIndex());
      }
      // For font index 1 or 2, the base output also starts with \pard\sb120\sa120 and ends with
      // \par or a closing brace, all before \cell.
      base.WriteContent(wt);
      wt.Write("\\cell");
    }
  }
}
