// Stand-in for DevExpress WinForms (not served): the members that 020's Generate Script wizard pages call beyond the rest
// of this stand-in (a label's line shadow, a button's image place), written from those callers; an editor's settings
// bracketed by BeginInit/EndInit and the check editor's base settings class are in 005i/ImportWizard.cs.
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
