/*
 * Builds the docked preview control for a preview kind. A text kind gets a read-only monospaced
 * text view, while the workbook and worksheet kinds get a grid control that differs only in its
 * main view type.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Controls;

namespace DataImportWizards
{
	internal static class PreviewControlFactory
	{
		/// <summary>
		/// Any kind other than the three handled here throws ArgumentOutOfRangeException.
		/// </summary>
		public static Control CreatePreviewControl(PreviewControlKind viewType)
		{
			if (viewType == PreviewControlKind.Text)
			{
				return PreviewControlFactory.CreateTextPreview();
			}
			if (viewType == PreviewControlKind.Workbook)
			{
				return PreviewControlFactory.CreateWorkbookPreview();
			}
			if (viewType == PreviewControlKind.Worksheet)
			{
				return PreviewControlFactory.CreateWorksheetPreview();
			}
			throw new ArgumentOutOfRangeException("viewType");
		}
		private static TextPreviewControl CreateTextPreview()
		{
			return new TextPreviewControl
			{
				Font = VisualStyleConstants.FontMonotype,
				Dock = DockStyle.Fill,
				Location = new global::System.Drawing.Point(16, 236),
				Size = new global::System.Drawing.Size(500, 200),
				Name = "textPreview",
				ReadOnly = true,
				RulerVisible = false,
				ColumnHeaderVisible = false,
				RangeSelectionColor = global::System.Drawing.Color.Transparent,
				MarkerColor = global::System.Drawing.Color.Transparent,
				TabStop = false
			};
		}
		/// <summary>
		/// Workbook and worksheet grids share the name "gridPreview" and tab index 100. Only
		/// MainView sets them apart.
		/// </summary>
		private static CustomGridControl CreateWorkbookPreview()
		{
			return new CustomGridControl
			{
				Location = new global::System.Drawing.Point(0, 0),
				Dock = DockStyle.Fill,
				Name = "gridPreview",
				TabIndex = 100,
				MainView = new BinaryGridView()
			};
		}
		private static CustomGridControl CreateWorksheetPreview()
		{
			return new CustomGridControl
			{
				Location = new global::System.Drawing.Point(0, 0),
				Dock = DockStyle.Fill,
				Name = "gridPreview",
				TabIndex = 100,
				MainView = new PreviewGridView()
			};
		}
	}
}
