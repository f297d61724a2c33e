/*
 * Table style for PDF export, with an integer line width, grid line widths and a grid line colour.
 * The constructor sets a line width of 1 and a black grid. Horizontal and vertical alignment are
 * fixed at Left and Bottom, and their setters discard what is assigned. The grid properties are
 * marked persistent but hidden from property grids and IntelliSense.
 */
using Devart.SytaTor.DataExport;
using Devart.Shell;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

#nullable enable
namespace Devart.SytaTor.DataExport.Pdf
{
  public class PdfTableStyle : TableStyle<int>
  {
    /// <summary>
    /// Neither grid width is set in the constructor, so both start at 0.
    /// </summary>
    private int gridLineVerWidthDots;
    private int gridLineHorWidthDots;
    private Color gridLineColor;

    public PdfTableStyle()
    {
      this.LineWidth = 1;
      this.gridLineColor = Color.Black;
    }

    [Persistent]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public int GridLineVerWidthDots
    {
      get
      {
        return this.gridLineVerWidthDots;
      }
      set
      {
        this.gridLineVerWidthDots = value;
      }
    }

    [Persistent]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public int GridLineHorWidthDots
    {
      get
      {
        return this.gridLineHorWidthDots;
      }
      set
      {
        this.gridLineHorWidthDots = value;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Persistent]
    [Browsable(false)]
    public Color GridLineColor
    {
      get
      {
        return this.gridLineColor;
      }
      set
      {
        this.gridLineColor = value;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override HorizontalAlignment HorizontalAlignment
    {
      get
      {
        return HorizontalAlignment.Left;
      }
      // The setter body is empty, so an assigned alignment is dropped and the getter keeps
      // returning Left.
      set
      {
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override VerticalAlignment VerticalAlignment
    {
      get
      {
        return VerticalAlignment.Bottom;
      }
      // As with horizontal alignment, assignments are dropped and Bottom is always returned.
      set
      {
      }
    }
  }
}
