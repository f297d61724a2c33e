/*
 * Sets up a read-only preview grid view. The constructor turns off focus highlighting, the group
 * panel, the row indicator, multi-selection, column moving, sorting, filtering and editing, and
 * leaves column resizing on. It also attaches a display-text handler that changes only byte-array
 * cells: short arrays are shown as hex, and long ones are shown as a bracketed placeholder.
 */
using System.Globalization;

using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Devart.Shell.UI;

namespace Devart.SytaTor.Wizards
{
	internal class GridPreviewView : CustomGridView
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GridPreviewView() : base()
		{
			UseGdiPlusPainter = true;
			OptionsSelection.EnableAppearanceFocusedCell = false;
			OptionsSelection.EnableAppearanceFocusedRow = false;
			FocusRectStyle = DrawFocusRectStyle.None;
			OptionsView.ShowGroupPanel = false;
			OptionsView.ShowIndicator = false;
			OptionsSelection.MultiSelect = false;
			OptionsView.ColumnAutoWidth = false;
			OptionsCustomization.AllowColumnMoving = false;
			OptionsCustomization.AllowColumnResizing = true;
			OptionsCustomization.AllowSort = false;
			OptionsCustomization.AllowFilter = false;
			OptionsView.RowAutoHeight = false;
			OptionsBehavior.Editable = false;
			BorderStyle = BorderStyles.HotFlat;
			OptionsNavigation.UseTabKey = false;
            // Because the handler is attached here, every instance formats binary cells without
            // any setup by the caller.
            this.CustomColumnDisplayText += new CustomColumnDisplayTextEventHandler(GridPreviewView_CustomColumnDisplayText);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GridPreviewView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Values that are not byte arrays keep the grid's default display text, because
            // DisplayText is never assigned for them.
            byte[] bs = e.Value as byte[];
            if (bs != null)
            {
                // A 201-byte value is shown as "(" + GlossaryRes.Data + ")". A value of 200 bytes
                // or fewer is converted to hex.
                if (bs.Length > 200)
                {
                    e.DisplayText = string.Format(CultureInfo.CurrentCulture, "({0})", GlossaryRes.Data);
                    return;
                }
                e.DisplayText = MiscUtils.ToHex(bs, true);
            }
        }
    }
}
