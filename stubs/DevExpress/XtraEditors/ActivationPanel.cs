// Stand-in for DevExpress WinForms (not served): members the program's own windows call that the rest of
// this stand-in lacks, written from those callers: the licence image drawing fills a RectangleF, and the
// activation panel's designer code brackets an editor's settings with ISupportInitialize.
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
  public partial class GraphicsCache
  {
    public void FillRectangle(Brush brush, RectangleF rect) => Graphics.FillRectangle(brush, rect);
  }
}

namespace DevExpress.XtraEditors.Repository
{
  /// <summary>Settings set between BeginInit and EndInit raise one PropertiesChanged at the end.</summary>
  public partial class RepositoryItem : ISupportInitialize
  {
    void ISupportInitialize.BeginInit() => BeginUpdate();
    void ISupportInitialize.EndInit() => EndUpdate();
  }
}
