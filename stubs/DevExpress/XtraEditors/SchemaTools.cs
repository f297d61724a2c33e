// Stand-in for DevExpress WinForms (not served): the members that the Generate Script wizard pages call beyond the rest
// of this stand-in (an editor's settings bracketed by BeginInit/EndInit, a label's line shadow, a button's image place,
// and the check editor's base settings class), written from those callers.
namespace DevExpress.XtraEditors.Repository
{
  public partial class RepositoryItem
  {
    public void BeginInit() => BeginUpdate();

    public void EndInit() => EndUpdate();
  }

  /// <summary>The settings of the check editors.</summary>
  public class BaseRepositoryItemCheckEdit : RepositoryItem
  {
    public string Caption { get; set; }

    public bool AutoWidth { get; set; }
  }
}

namespace DevExpress.XtraEditors
{
  public partial class LabelControl
  {
    public bool ShowLineShadow { get; set; }
  }

  public partial class SimpleButton
  {
    /// <summary>Where the button's image stands; MiddleCenter centres it.</summary>
    public ImageLocation ImageLocation
    {
      get => ImageAlign == System.Drawing.ContentAlignment.MiddleCenter ? ImageLocation.MiddleCenter : ImageLocation.Default;
      set { if (value == ImageLocation.MiddleCenter) ImageAlign = System.Drawing.ContentAlignment.MiddleCenter; }
    }
  }
}
