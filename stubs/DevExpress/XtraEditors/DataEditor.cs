// Stand-in for DevExpress WinForms (not served): members the data editor and its SQL Server table adapter call that
// the rest of this stand-in lacks, written from those callers.
using System.Drawing;
using System;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  public enum BarStaticItemSize { None, Content, Spring }

  /// <summary>A caption on a bar (a status text); its properties can be bound like a control's.</summary>
  public class BarStaticItem : BarItem, IBindableComponent
  {
    private ControlBindingsCollection dataBindings;
    private BindingContext bindingContext;

    public BarStaticItemSize AutoSize { get; set; }
    public XtraEditors.Controls.BorderStyles Border { get; set; }
    public StringAlignment TextAlignment { get; set; }
    public ControlBindingsCollection DataBindings => dataBindings ?? (dataBindings = new ControlBindingsCollection(this));
    public BindingContext BindingContext { get => bindingContext ?? (bindingContext = new BindingContext()); set => bindingContext = value; }
  }
}

namespace DevExpress.XtraEditors.Controls
{
  public class PopupAllowClickEventArgs : EventArgs
  {
    public bool Allow { get; set; }
  }
}

namespace DevExpress.XtraEditors
{
  /// <summary>A panel of the suite (a WinForms Panel here).</summary>
  public class XtraPanel : Panel
  {
  }

  public delegate void SplitMovingEventHandler(object sender, SplitMovingEventArgs e);

  public class SplitMovingEventArgs : System.ComponentModel.CancelEventArgs
  {
  }
}

namespace DevExpress.XtraPrinting
{
  /// <summary>The drawing back-end of printing; it draws in document units.</summary>
  public class XPrintPaint : Utils.Paint.XPaint
  {
  }

  public static class GraphicsUnitConverter
  {
    /// <summary>Converts screen pixels (96 per inch) to document units (300 per inch).</summary>
    public static RectangleF PixelToDoc(RectangleF rect)
    {
      const float scale = 300f / 96f;
      return new RectangleF(rect.X * scale, rect.Y * scale, rect.Width * scale, rect.Height * scale);
    }
  }
}

namespace DevExpress.XtraGrid.Columns
{
  public partial class GridColumn
  {
    /// <summary>Whether the column's cells can't be edited.</summary>
    public bool ReadOnly => OptionsColumn.ReadOnly || !OptionsColumn.AllowEdit;
  }
}

namespace DevExpress.Utils
{
  public enum ToolTipType { Default, Standard, SuperTip, Flyout }

  public delegate void ToolTipControllerBeforeShowEventHandler(object sender, ToolTipControllerShowEventArgs e);

  public partial class ToolTipControllerShowEventArgs : EventArgs
  {
    public string ToolTip { get; set; }
  }
}

namespace DevExpress.Data.Helpers
{
  /// <summary>Filter helpers of the grid; CustomConverter converts typed filter values to a column's type.</summary>
  public class FilterHelperBase
  {
    public interface ICustomConverter
    {
      bool CanConvertTo(Type type, object value);
      object ConvertTo(Type type, object value);
    }

    public static ICustomConverter CustomConverter { get; set; }
  }
}

namespace DevExpress.XtraEditors.Repository
{
  /// <summary>Settings of a colour editor: which colour lists its popup offers.</summary>
  public partial class RepositoryItemColorEdit : RepositoryItemPopupBase
  {
    public bool ShowSystemColors { get; set; } = true;
    public bool ShowWebColors { get; set; } = true;
  }
}

// Marker namespace: the data editor's colour page imports it but names nothing in it.
namespace DevExpress.Skins.Info
{
  internal static class SkinInfoNamespace { }
}

// Marker namespace: the data editor's views import it but name nothing in it.
namespace DevExpress.XtraPdfViewer
{
  internal static class PdfViewerNamespace { }
}
