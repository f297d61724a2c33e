/*
 * Customises the record navigator of a DataGridControl. DataNavigatorButtons creates
 * DataButtonsViewInfo and stores it on the owning DataGridNavigator. That view info creates
 * DataNavigatorTextViewInfo and hands it the navigator's WarningImage. The text view info ignores
 * the numbers it is given and reads the record count and focused record from the grid's data
 * source and CurrentPageOffset. When a warning image is set, the text is widened and shifted to
 * make room for the image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils.Validation;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors.Drawing;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Data;
using System.Windows.Forms;
using System.Data.Common;
using System.Globalization;
using Devart.SytaTor.Data;
using Devart.SytaTor.Utils;
using DevExpress.XtraGrid;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Data;
using DevExpress.Data.Helpers;
using DevExpress.XtraGrid.Registrator;
using Devart.Shell;
using Devart.SytaTor;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.Interfaces.Enums;
using Devart.Shell.UI.Interfaces;
using Devart.Shell.UI.Meta;
using Devart.Shell.UI.Providers.DevExpress;
using Devart.Shell.Common.Providers;
using Devart.Shell.Interfaces;
using Devart.Shell.Interfaces.Enums;
using DevExpress.Data.Extensions;

namespace Devart.SytaTor {
	internal class DataNavigatorTextViewInfo : NavigatorTextViewInfo {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataNavigatorTextViewInfo(NavigatorButtonsViewInfo viewInfo)
			: base(viewInfo) {
		}
		private Image image;
		public Image Image { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return image;
		} [MethodImpl(MethodImplOptions.NoInlining)] set {
			image = value;
		} }
		/// <summary>
		/// A warning image adds 18 pixels of width, and the height is kept.
		/// </summary>
		public override Size MinSize { [MethodImpl(MethodImplOptions.NoInlining)] get {
			Size minSize = base.MinSize;
			if(Image == null) {
				return minSize;
			}
			return new Size(minSize.Width + 18, minSize.Height);
		} }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int EvaluateRecordCount() {
			// Both casts throw if the owner is not a GridControlNavigator or the control is not a
			// DataGridControl.
			var control = (DataGridControl)((GridControlNavigator)Buttons.Owner).NavigatableControl;
			IDbDataTable table = control.DataSource as IDbDataTable;
			if(table != null) {
				if(table.QueryRecordCount) {
					return table.RecordCount;
				}
			}
			IListSource list = control.DataSource as IListSource;
			if (list != null) {
				return list.GetList().Count + control.CurrentPageOffset;
			}
			IList ilist = control.DataSource as IList;
			if (ilist != null) {
				return ilist.Count + control.CurrentPageOffset;
			}
			return 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int EvaluateCurrentRecord() {
			var control = (DataGridControl)((GridControlNavigator)Buttons.Owner).NavigatableControl;
			ColumnView focusedView = control.FocusedView as ColumnView;
			if(focusedView != null) {
				if(focusedView.FocusedRowHandle >= 0)
					return focusedView.FocusedRowHandle + control.CurrentPageOffset;
			}
			return -1;
		}
		protected override Size TextSize { [MethodImpl(MethodImplOptions.NoInlining)] get {
			Size res = Size.Empty;
			// A graphics object is borrowed only to measure text, and finally releases it even if
			// measuring throws.
			ViewInfo.GInfo.AddGraphics(null);
			try {
				// This is the digit count of the record count plus one spare digit. For 250
				// records, log10(251) is 2.4, which rounds up to 3 and then becomes 4. For 0
				// records, log10(2) rounds up to 1, giving 2. A string of that many zeros stands
				// in for the current record, so the measured width fits any current record number.
				int shiftWidth = (int)Math.Ceiling(Math.Log10(EvaluateRecordCount() > 0 ? EvaluateRecordCount() + 1 : 2));
				shiftWidth++;
				SizeF recordCountSize = Buttons.Appearance.CalcTextSize(ViewInfo.GInfo.Graphics, string.Format(TextStringFormat, new string('0', shiftWidth), EvaluateRecordCount()), 0);
				res.Width = (int)recordCountSize.Width;
				res.Height = (int)recordCountSize.Height;
			}
			finally {
				ViewInfo.GInfo.ReleaseGraphics();
			}
			return res;
		} }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override string GetText(int currentRecord, int count) {
			// The text is one-based, with 0 shown when nothing is focused. Focused handle 4 at
			// offset 200 is shown as 205.
			return string.Format(TextStringFormat, EvaluateCurrentRecord() < 0 ? 0 : (EvaluateCurrentRecord() + 1), EvaluateRecordCount());
		}
	}
	internal class DataButtonsViewInfo : NavigatorButtonsViewInfo {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataButtonsViewInfo(NavigatorButtonsBase buttons)
			: base(buttons) {
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override NavigatorTextViewInfo CreateTextViewInfo() {
			var res = new DataNavigatorTextViewInfo(this);
			// The cast requires a DataGridNavigator owner, and a null WarningImage means the text
			// is drawn plainly.
			var navigator = (DataGridNavigator)base.OwnerControl;
			res.Image = navigator.WarningImage;
			return res;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawText(DevExpress.Utils.Drawing.GraphicsInfoArgs e) {
			var warningImage = ((DataNavigatorTextViewInfo)TextViewInfo).Image;
			if(warningImage == null) {
				base.DrawText(e);
				return;
			}
			// The text is drawn shifted right by half the image width, for example 8 pixels for a
			// 16-pixel image. The bounds are then restored so that layout and ImageLocation use
			// the unshifted rectangle.
			var newBounds = TextViewInfo.Bounds;
			newBounds.Offset(warningImage.Width / 2, 0);
			TextViewInfo.Bounds = newBounds;
			base.DrawText(e);
			newBounds.Offset(-warningImage.Width / 2, 0);
			TextViewInfo.Bounds = newBounds;
			if(e.Graphics != null) {
				e.Graphics.DrawImage(warningImage, ImageLocation);
			}
		}
		internal Point ImageLocation { [MethodImpl(MethodImplOptions.NoInlining)] get {
			// The image sits 1 pixel right of and 3 pixels below the top-left corner of the
			// unshifted text bounds.
			return new Point(TextViewInfo.Bounds.Location.X + 1, TextViewInfo.Bounds.Location.Y + 3);
		} }
	}
	internal class DataNavigatorButtons : ControlNavigatorButtons {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataNavigatorButtons(INavigatorOwner owner)
			: base(owner) {
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override NavigatorButtonsViewInfo CreateViewInfo() {
			var res = new DataButtonsViewInfo(this);
			((DataGridNavigator)OwnerControl).ButtonsInfo = res;
			return res;
		}
	}
}
