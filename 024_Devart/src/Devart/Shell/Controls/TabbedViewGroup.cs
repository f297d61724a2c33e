/*
 * Extends tabbed documents in two ways. Group info keeps custom tab paint style names that the
 * base would otherwise replace. The strategy skips Activate while its suppression counter is
 * non-zero.
 */
namespace Devart.Shell.Controls
{
  using System.Windows.Forms;
	using DevExpress.XtraBars.Docking2010;
  using DevExpress.XtraBars.Docking2010.Views.Tabbed;

  internal class CustomNativeDocumentGroupInfo : DocumentGroupInfo
  {
    public CustomNativeDocumentGroupInfo(TabbedView view, DocumentGroup group)
      : base(view, group)
    {
    }

    protected override string GetTabPaintStyleName(string paintStyleName)
    {
      if (CustomPaintStyles.IsCustomPaintStyle(paintStyleName))
        return paintStyleName;
      return base.GetTabPaintStyleName(paintStyleName);
    }
  }

  internal class CustomContainerControlManagementStrategy : ContainerControlManagementStrategy
  {
    /// <summary>
    /// A nesting counter, so each SuppressActivation call needs its own ResumeActivation call.
    /// </summary>
    private int suppressActivationCount = 0;

    public CustomContainerControlManagementStrategy(DocumentManager manager)
      : base(manager)
    {
    }

    public override void Activate(System.Windows.Forms.Control child)
    {
      // Activation happens only at exactly zero; a surplus ResumeActivation makes the counter
      // negative and also skips it.
      if (suppressActivationCount == 0)
        base.Activate(child);
    }

    public void SuppressActivation()
    {
      suppressActivationCount++;
    }

    public void ResumeActivation()
    {
      suppressActivationCount--;
    }
  }

}
