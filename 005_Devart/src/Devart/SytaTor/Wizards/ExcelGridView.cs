using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using Devart.Shell.Common.Utils;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Defines the range of colored grid.
	/// </summary>
	internal struct GridRange
	{
		/// <summary>
		/// Rectangle range.
		/// </summary>
		public Rectangle Rect;

		/// <summary>
		/// Background color of the rectangle.
		/// </summary>
		public Color Background;

		/// <summary>
		/// Range name.
		/// </summary>
		public string Name;

		/// <summary>
		/// Initializes a new instance of the <see cref="GridRange"/> class.
		/// </summary>
		/// <param name="rect">Rectangle range.</param>
		/// <param name="background">Background color of the rectangle.</param>
		/// <param name="name">Range name.</param>
		public GridRange(Rectangle rect, Color background, string name)
		{
			Rect = rect;
			Background = background;
			Name = name;
		}
	}

	/// <summary>
	/// Provides Excel worksheet preview.
	/// </summary>
	internal class ExcelGridPreviewView : CustomGridView
	{
		/// <summary>
		/// Later entries win: every range that contains a cell sets its background in list order,
		/// so the last match decides the color.
		/// </summary>
		private List<GridRange> ranges = new List<GridRange>();
		private Font emptyDataFont;
		private Color foreColor = Color.Black;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExcelGridPreviewView"/> class.
		/// </summary>
		public ExcelGridPreviewView()
		{

			// Called before any fonts or drawing objects are created in this view.
			WinUtils.FixFPU();
			emptyDataFont = new Font(VisualStyleConstants.FontUI, FontStyle.Italic);

			// Leaves room in the row indicator for the one-based row numbers drawn in
			// CustomDrawRowIndicator.
			IndicatorWidth = 50;
			OptionsView.ShowGroupPanel = false;
			OptionsSelection.EnableAppearanceFocusedCell = true;
			OptionsSelection.EnableAppearanceFocusedRow = false;
			OptionsSelection.EnableAppearanceHideSelection = false;
			OptionsSelection.MultiSelect = false;
			FocusRectStyle = DrawFocusRectStyle.RowFocus;
			OptionsView.ColumnAutoWidth = false;
			OptionsCustomization.AllowColumnMoving = false;
			OptionsCustomization.AllowColumnResizing = true;
			OptionsCustomization.AllowSort = false;
			OptionsCustomization.AllowFilter = false;
			OptionsView.RowAutoHeight = false;
			OptionsBehavior.Editable = false;
			BorderStyle = BorderStyles.Default;
			CustomDrawRowIndicator += new RowIndicatorCustomDrawEventHandler(ExcelGridPreviewView_CustomDrawRowIndicator);
			CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(ExcelGridPreviewView_CustomDrawColumnHeader);
			CustomDrawCell += new RowCellCustomDrawEventHandler(ExcelGridPreviewView_CustomDrawCell);
			CustomColumnDisplayText += new CustomColumnDisplayTextEventHandler(ExcelGridPreviewView_CustomColumnDisplayText);
			OptionsNavigation.UseTabKey = false;

			// The service may be absent; the row numbers then keep the default black foreground.
			IVisualStyleService styleService = ServiceManager.TryGetService<IVisualStyleService>();
			if (styleService != null)
			{
				this.foreColor = styleService.GetColor(SkinColors.LinkForeColor);
				styleService.StyleChanged += new EventHandler(ExcelGridPreviewView_StyleChanged);
			}
		}

		/// <summary>
		/// Releases all resources used by the <see cref="Control" />.
		/// </summary>
		/// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The style service is looked up again instead of being stored; unsubscribing works
			// because delegates to the same method on the same instance compare equal.
			base.Dispose(disposing);
			if (disposing)
			{
				IVisualStyleService styleService = ServiceManager.TryGetService<IVisualStyleService>();
				if (styleService != null)
				{
					styleService.StyleChanged -= new EventHandler(ExcelGridPreviewView_StyleChanged);
				}
			}
		}

		/// <summary>
		/// Adds new range to the grid.
		/// </summary>
		/// <param name="range">Range to add.</param>
		public void AddRange(GridRange range)
		{
			ranges.Add(range);
			LayoutChanged();
		}

		/// <summary>
		/// Assigns range in the grid.
		/// </summary>
		/// <param name="name">Name of the assignable range.</param>
		/// <param name="range">New range parameters.</param>
		/// <returns></returns>
		public bool AssignRange(string name, GridRange range)
		{
			for (int i = 0; i < ranges.Count; i++)
			{
				if (ranges[i].Name == name)
				{
					// Only the first range with this name is replaced; a duplicate name added
					// through AddRange stays as it is.
					ranges[i] = range;
					LayoutChanged();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes range from the grid.
		/// </summary>
		/// <param name="name">Range name.</param>
		/// <returns></returns>
		public bool DeleteRange(string name)
		{
			for (int i = 0; i < ranges.Count; i++)
			{
				if (ranges[i].Name == name)
				{
					// Removes only the first range with this name.
					ranges.RemoveAt(i);
					LayoutChanged();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets all ranges in the grid.
		/// </summary>
		/// <returns>Array of grid ranges.</returns>
		public GridRange[] GetRanges()
		{
			return ranges.ToArray();
		}

		/// <summary>
		/// Clears all ranges in the grid.
		/// </summary>
		public void ClearRanges()
		{
			ranges.Clear();
			LayoutChanged();
		}

		private void ExcelGridPreviewView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
		{
			// Keeps headers in their normal state so hover and press effects are not drawn.
			e.Info.State = ObjectState.Normal;
		}

		private void ExcelGridPreviewView_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
		{
			// Negative handles belong to non-data rows; only data rows get a number, shown
			// one-based, so handle 0 displays as 1.
			if (e.RowHandle >= 0)
				e.Info.DisplayText = (e.RowHandle + 1).ToString();
			// Clears the focus-arrow image so it does not cover the row number.
			e.Info.ImageIndex = -1;
			e.Appearance.ForeColor = foreColor;
		}

		private void ExcelGridPreviewView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			if (e.Column == null || e.RowHandle < 0)
				return;

			if (e.CellValue == DBNull.Value)
				e.Appearance.Font = emptyDataFont;

			// X is the column index and Y is the row handle, so a range's Rect is given in cell
			// coordinates. For example, Rect (1, 2, 3, 1) covers columns 1 to 3 of row 2.
			Point pt = new Point(Columns.IndexOf(e.Column), e.RowHandle);
			ranges.ForEach(delegate(GridRange range)
			{
				if (range.Rect.Contains(pt))
				{
					e.Appearance.BackColor = range.Background;
					e.Appearance.Options.UseBackColor = true;
				}
			});
		}

		private void ExcelGridPreviewView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
		{
			if (e.Value == DBNull.Value)
				e.DisplayText = DataImportGridMappingControl.NullString;
		}

		private void ExcelGridPreviewView_StyleChanged(object sender, EventArgs e)
		{
			// The sender is assumed to be the visual style service that raised the event; the new
			// color shows the next time the indicator is drawn.
			foreColor = ((IVisualStyleService)sender).GetColor(SkinColors.LinkForeColor);
		}
	}
}
