using DevExpress.Utils;
using DevExpress.XtraBars.Navigation;

namespace SytaTor.FindInvalidObjects.UI.Controls
{
  partial class AccordionControlEx
  {
    /// <summary>A database element's tooltip is its whole name (the element's text may be cut).</summary>
    private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
    {
      if (e.SelectedObject is AccordionControlElement element && element.Style == ElementStyle.Item)
        e.Info = new ToolTipControlInfo(element, element.Text);
    }
  }
}
