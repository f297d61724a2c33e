/*
 * Builds HTML-tagged grid column header captions and measures the header height they need.
 * FormatColumnCaption joins a column name with the display string of its database type. That type
 * comes from the IProviderTypesMap registered in the editor's service container.
 * GetColumnHeaderCaption supplies a two-line format: the name on the first line and the type on a
 * smaller grey second line. CalcColumnHeaderHeight measures a header with the view's own painter
 * so that such two-line captions fit.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor
{
	internal static class ColumnHeaderHelper
	{
		/// <summary>
		/// {0} gets the column name and {1} gets the type's display string. For example, with
		/// format "{0}: {1}", a null columnName and a schema ColumnName of "Id", the result is "Id:
		/// " followed by that display string.
		/// </summary>
		public static string FormatColumnCaption(string format, DataRow schemaRow, Guid editorId, string columnName)
		{
			if (string.IsNullOrEmpty(columnName))
			{
				// An empty or null name falls back to the schema row's ColumnName; if that cell
				// holds DBNull, the string cast throws.
				columnName = (string)schemaRow[SchemaTableColumn.ColumnName];
			}
			// Each call resolves the types map again from the container keyed by editorId.
			IProviderTypesMap providerTypesMap = ServiceManager.GetContainer(editorId).Resolve<IProviderTypesMap>();
			IDbColumnType dbColumnType = providerTypesMap.TypeToColumnType(schemaRow);
			return string.Format(format, columnName, dbColumnType.GetDisplayString());
		}

		public static string GetColumnHeaderCaption(DataRow schemaRow, Guid editorId, string columnName)
		{
			// The colour and size tags show as markup only when the view draws headers as HTML.
			string format = "{0}\n<color=#999999><size=-1>{1}</size></color>";
			if (!string.IsNullOrEmpty(columnName))
			{
				// Only the text before the first newline is kept. For example, "Name\nint" becomes
				// "Name" before the type line is added.
				columnName = columnName.Split(new char[1] { '\n' })[0];
			}
			return FormatColumnCaption(format, schemaRow, editorId, columnName);
		}

		/// <summary>
		/// Returns at least max(minHeight, 12). For example, minHeight 5 with lineCount 1 returns
		/// 12 without measuring anything.
		/// </summary>
		public static int CalcColumnHeaderHeight(GridView view, int minHeight, int lineCount)
		{
			int height = 0;
			minHeight = Math.Max(minHeight, 12);
			// Measurement happens only for a non-null view and more than one line. It always uses
			// the fixed two-line sample below, whatever the exact lineCount.
			if (view != null && lineCount > 1)
			{
				GridViewInfo gridViewInfo = view.GetViewInfo() as GridViewInfo;
				// The graphics object is borrowed from the view info and is given back in the
				// finally block, even if measurement throws.
				Graphics graphics = gridViewInfo.GInfo.AddGraphics(null);
				try
				{
					GridColumnInfoArgs gridColumnInfoArgs = new GridColumnInfoArgs(gridViewInfo.GInfo.Cache, null);
					// A glyph element, plus a filter button when the view can show one, is added
					// so that the measured bounds include their space.
					gridColumnInfoArgs.InnerElements.Add(new DevExpress.Utils.Drawing.DrawElementInfo(new GlyphElementPainter(), new GlyphElementInfoArgs(view.Images, 0, null), StringAlignment.Near));
					if (view.CanShowFilterButton(null))
					{
						gridColumnInfoArgs.InnerElements.Add(gridViewInfo.Painter.ElementsPainter.FilterButton, new DevExpress.XtraEditors.Drawing.GridFilterButtonInfoArgs());
					}
					gridColumnInfoArgs.SetAppearance(gridViewInfo.PaintAppearance.HeaderPanel);
					// First measurement: the minimum bounds of a header with no caption.
					height = gridViewInfo.Painter.ElementsPainter.Column.CalcObjectMinBounds(gridColumnInfoArgs).Height;
					if (view.OptionsView.AllowHtmlDrawHeaders)
					{
						gridColumnInfoArgs.UseHtmlTextDraw = true;
						gridColumnInfoArgs.Caption = "Ûj\nÛj";
						// With HTML headers on, a fixed two-line sample caption is measured as
						// HTML, and the larger of the two heights is kept.
						height = Math.Max(height, gridViewInfo.Painter.ElementsPainter.Column.CalcObjectMinBounds(gridColumnInfoArgs).Height);
					}
				}
				finally
				{
					gridViewInfo.GInfo.ReleaseGraphics();
				}
			}
			return Math.Max(height, minHeight);
		}
	}
}
