/*
 * Editor container for a GridControl. It takes its menu manager from the main window's bar manager
 * and adjusts the menu images of every editor it hands out.
 */
using DevExpress.XtraGrid;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using Devart.Shell.Controls;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Drawing;
using Devart.Shell.Common;

namespace Devart.Shell.Controls
{
	public class CustomGridEditorContainerHelper : GridEditorContainerHelper
	{
		public CustomGridEditorContainerHelper(GridControl owner)
			: base(owner)
		{ }

		protected override IDXMenuManager MenuManager
		{
			get
			{
        // Returns null when there is no main window or when it does not implement
        // IBarManagerProvider, so editors get no menu manager from here.
        if (ServiceManager.MainWindow != null)
        {
          IBarManagerProvider provider = ServiceManager.MainWindow as IBarManagerProvider;
          if (provider != null)
          {
            return (BarManager)provider.BarManager;
          }
        }
        return null;
      }
    }
    
    public override BaseEdit GetEditor(RepositoryItem item)
    {
      BaseEdit be = base.GetEditor(item);

      IDXMenuSupport irms = be;
      if (irms != null)
      {
        EditorsUtils.FixMenuImages(irms);
      }

      return be;
    }
  }
}
