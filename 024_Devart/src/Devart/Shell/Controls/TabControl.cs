/*
 * Tab control that switches to a borderless paint style whenever tab headers are hidden, and
 * raises ShowTabHeaderChanged after each real change. GetTabHeadersWidth adds up the header width
 * of every page.
 */
namespace Devart.Shell.Controls
{
  using System;
  using System.ComponentModel;
  using DevExpress.XtraTab;
  using DevExpress.XtraBars.Docking2010.Views.Tabbed;
  using DevExpress.XtraTab.Registrator;
  using DevExpress.XtraTab.Localization;
  using DevExpress.Utils.Serializing;
  using DevExpress.Utils.Serializing.Helpers;
  using Devart.Shell;
  using DevExpress.Utils;

  [Designer("System.Windows.Forms.Design.ControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
  public class TabControl : XtraTabControl {
    private EventHandler fShowTabHeaderChanged;

    public TabControl() {
    }

    public override DefaultBoolean ShowTabHeader {
      get {
        return base.ShowTabHeader;
      }
      set {
        // Setting the current value returns early, so the paint style is not reassigned and no
        // event is raised.
        if (this.ShowTabHeader == value)
          return;
        base.ShowTabHeader = value;
        // Only an explicit False selects the borderless style; both True and Default fall back to
        // "Default".
        this.PaintStyleName = ShowTabHeader == DefaultBoolean.False ? CustomPaintStyles.NoBordersTabPaintStyle : "Default";
        if (fShowTabHeaderChanged != null)
          fShowTabHeaderChanged(this, EventArgs.Empty);
      }
    }
    public event EventHandler ShowTabHeaderChanged {
      add {
        fShowTabHeaderChanged = (EventHandler) Delegate.Combine(fShowTabHeaderChanged, value);
      }
      remove {
        fShowTabHeaderChanged = (EventHandler) Delegate.Remove(fShowTabHeaderChanged, value);
      }
    }
    public int GetTabHeadersWidth() {
      int w = 0;
      foreach (XtraTabPage page in this.TabPages) {
        w += page.TabPageWidth;
      }
      return w;
    }
  }
}
