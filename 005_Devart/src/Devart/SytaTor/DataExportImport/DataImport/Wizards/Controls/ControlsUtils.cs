/*
 * Builds the preview control for a given preview kind. Text gets a read-only monospaced text
 * control; Grid and ExcelGrid get a grid control that fills its parent, and the two grid kinds
 * differ only in the main view attached to it. Each call returns a newly created control that is
 * not yet placed in any container.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;

namespace Devart.SytaTor.DataExportImport.DataImport.Wizards.Controls
{
	internal static class ControlsUtils
	{
		/// <summary>
		/// Any value other than the three handled kinds throws ArgumentOutOfRangeException naming
		/// the parameter, so a new PreviewType member needs its own branch here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Control CreatePreview(PreviewType previewType)
		{
			if (previewType != PreviewType.Text)
			{
				if (previewType != PreviewType.Grid)
				{
					if (previewType != PreviewType.ExcelGrid)
					{
						throw new ArgumentOutOfRangeException("previewType");
					}
					return ControlsUtils.CreateExcelGridPreview();
				}
				else
				{
					return ControlsUtils.CreateGridPreview();
				}
			}
			else
			{
				return ControlsUtils.CreateTextPreview();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static TextPreviewControl CreateTextPreview()
		{
			TextPreviewControl textPreviewControl = new TextPreviewControl();
			// A monospaced font keeps fixed-width text columns lined up in the preview.
			textPreviewControl.Font = VisualStyleConstants.FontMonotype;
			textPreviewControl.Dock = DockStyle.Fill;
			// Location and Size only hold until layout applies DockStyle.Fill, which then
			// stretches the control over its parent.
			textPreviewControl.Location = new Point(16, 236);
			textPreviewControl.Size = new Size(500, 200);
			textPreviewControl.Name = "textPreview";
			textPreviewControl.ReadOnly = true;
			// Ruler, column header, selection and marker colouring and tab focus are all switched
			// off, so the control serves as a passive display.
			textPreviewControl.RulerVisible = false;
			textPreviewControl.ColumnHeaderVisible = false;
			textPreviewControl.RangeSelectionColor = Color.Transparent;
			textPreviewControl.MarkerColor = Color.Transparent;
			textPreviewControl.TabStop = false;
			return textPreviewControl;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static CustomGridControl CreateGridPreview()
		{
			// Same setup as the Excel variant below, including Name and TabIndex; only the
			// MainView assigned afterwards differs.
			CustomGridControl customGridControl = new CustomGridControl
			{
				Location = new Point(0, 0),
				Dock = DockStyle.Fill,
				Name = "gridPreview",
				TabIndex = 100
			};
			GridPreviewView gridPreviewView = new GridPreviewView();
			// Assigning MainView decides how the grid displays its rows; ExcelGridPreviewView
			// takes this role in the Excel variant.
			customGridControl.MainView = gridPreviewView;
			return customGridControl;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static CustomGridControl CreateExcelGridPreview()
		{
			CustomGridControl customGridControl = new CustomGridControl
			{
				Location = new Point(0, 0),
				Dock = DockStyle.Fill,
				Name = "gridPreview",
				TabIndex = 100
			};
			ExcelGridPreviewView excelGridPreviewView = new ExcelGridPreviewView();
			customGridControl.MainView = excelGridPreviewView;
			return customGridControl;
		}
	}
}
