// Stand-in for DevExpress WinForms (not served): members the data editor (003, 004) calls that the rest of
// this stand-in lacks, written from those callers.
using System.Drawing;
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
