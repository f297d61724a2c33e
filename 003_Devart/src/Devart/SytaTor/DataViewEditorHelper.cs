/*
 * Builds grid column captions that put a column's provider-specific type name on a second line,
 * and computes a minimum header height for such two-line headers. AddTypeStringToColumnHeader
 * trims the caption and hands it, with an HTML-style pattern, to AddTypeStringToFieldName, which
 * gets the provider's type map from the service container.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

using DevExpress.Utils;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors;

using Devart.Shell;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.SytaTor
{
	internal static class DataViewEditorHelper
	{
		public static string AddTypeStringToFieldName(string pattern, DataRow row, Guid provider, string columnName)
		{
			// With no caption given, the column name is read from the schema-table row, so that
			// row must hold a ColumnName value.
			if (string.IsNullOrEmpty(columnName))
				columnName = (string)row[System.Data.Common.SchemaTableColumn.ColumnName];

			IProviderTypesMap typesMap = ServiceManager.GetContainer(provider).Resolve<IProviderTypesMap>();

			IDbColumnType columnType = typesMap.TypeToColumnType(row);
			return string.Format(pattern, columnName, columnType.GetDisplayString());
		}

		public static string AddTypeStringToColumnHeader(DataRow row, Guid provider, string columnCaption)
		{
			// Placeholder 0 takes the caption and 1 takes the type string, which is shown on a
			// second line in grey and one size smaller.
			string pattern = "{0}\n<color=#999999><size=-1>{1}</size></color>";

			// Only the first line is kept, so a caption already built with this pattern, such as
			// "Id" plus a type line, becomes "Id" and gains no second type line.
			if (!string.IsNullOrEmpty(columnCaption))
				columnCaption = columnCaption.Split('\n')[0];

			return AddTypeStringToFieldName(pattern, row, provider, columnCaption);
		}

		public static int CalcMinColumnRowHeight(GridView view, int minHeaderHeight, int lineCount)
		{
			int res = 0;
			// The floor is 12, so a request of 5 yields 12; with no view or one line the method
			// returns just this floor.
			minHeaderHeight = Math.Max(minHeaderHeight, 12);

			if (view != null && lineCount > 1)
			{
				GridViewInfo viewInfo = view.GetViewInfo();
				Graphics graphics = viewInfo.GInfo.AddGraphics(null);
				try
				{
					GridColumnInfoArgs rec = new GridColumnInfoArgs(viewInfo.GInfo.Cache, null);
					rec.InnerElements.Add(new DrawElementInfo(new GlyphElementPainter(), new GlyphElementInfoArgs(view.Images, 0, null), StringAlignment.Near));
					if (view.CanShowFilterButton(null))
						rec.InnerElements.Add(viewInfo.Painter.ElementsPainter.FilterButton, new GridFilterButtonInfoArgs());

					rec.SetAppearance(viewInfo.PaintAppearance.HeaderPanel);
					res = viewInfo.Painter.ElementsPainter.Column.CalcObjectMinBounds(rec).Height;

					if (view.OptionsView.AllowHtmlDrawHeaders)
					{
						rec.UseHtmlTextDraw = true;
						// When HTML headers are drawn, a two-line sample caption is measured and
						// the larger height is kept.
						rec.Caption = "Ûj\nÛj";
						res = Math.Max(res, viewInfo.Painter.ElementsPainter.Column.CalcObjectMinBounds(rec).Height);
					}
				}
				finally
				{
					// The graphics taken by AddGraphics are released even if measuring throws.
					viewInfo.GInfo.ReleaseGraphics();
				}
			}
			return Math.Max(res, minHeaderHeight);
		}
	}
}
