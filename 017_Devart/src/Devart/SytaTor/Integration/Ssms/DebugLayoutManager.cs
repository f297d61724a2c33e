/*
 * A window layout manager that drives the DebugContext UI context: switching to Debug activates it
 * and switching to Edit deactivates it. Setting the current layout again does nothing, and other
 * layout values are only stored.
 */
using static Devart.SytaTor.Integration.SSMS2018.UIContexts;
using Devart.Shell;

namespace Devart.SytaTor.Integration.Ssms
{
	internal class DebugLayoutManager : WindowLayoutManager
	{
		private WindowsLayout layout;

		public override WindowsLayout Layout
		{
			get
			{
				return layout;
			}
			set
			{
				if (layout != value)
				{
					switch (value)
					{
						case WindowsLayout.Edit:
							DebugContext.IsActive = false;
							break;
						case WindowsLayout.Debug:
							DebugContext.IsActive = true;
							break;
					}
					layout = value;
				}
			}
		}
	}
}
