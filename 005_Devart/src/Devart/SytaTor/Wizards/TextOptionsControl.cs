/*
 * Provides the text-file import options page, which builds on the CSV options page by adding a
 * choice of how each line is split into columns: manual markers, a fixed width, or a delimiter.
 * The radio buttons, the width spinner and delimiter changes all lead into PlaceMarkers, which
 * rebuilds the preview's column markers and writes them back into the import options. LoadState
 * raises loadingState around the base load so those handlers do not rebuild markers in the middle
 * of it. SaveState writes the controls back and clears the column map when the splitting mode
 * moves into or out of delimiter mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.SytaTor.DataImport;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using Devart.Shell;

namespace Devart.SytaTor.Wizards
{
	internal class TextOptionsControl : CsvOptionsControl
	{
		public TextOptionsControl(IDataImport dataImport)
			: base(dataImport)
		{
			this.InitializeComponent();
			this.LocalizeComponent();
			this.gbSplitting.Text = DataExportImportSR.Splitting;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The three radio buttons share RadioGroupIndex 0. The getter falls back to FixedWidth
		/// when neither manual nor delimiter is checked, and the setter ignores any other enum
		/// value.
		/// </summary>
		public override TextImportColumnSplitting ColumnSplittingType
		{
			get
			{
				if (this.rbManual.Checked)
				{
					return TextImportColumnSplitting.Custom;
				}
				if (this.rbDelimiter.Checked)
				{
					return TextImportColumnSplitting.Delimiter;
				}
				return TextImportColumnSplitting.FixedWidth;
			}
			set
			{
				if (value == TextImportColumnSplitting.Custom)
				{
					this.rbManual.Checked = true;
					return;
				}
				if (value == TextImportColumnSplitting.Delimiter)
				{
					this.rbDelimiter.Checked = true;
					return;
				}
				if (value == TextImportColumnSplitting.FixedWidth)
				{
					this.rbFixedWidth.Checked = true;
				}
			}
		}

		public override bool Modified
		{
			get
			{
				if (base.Modified)
				{
					return true;
				}
				TextImportOptions textImportOptions = (TextImportOptions)this.DataImport.Options;
				if (this.ColumnSplittingType != textImportOptions.ColumnSplittingType || this.FixedWidth != textImportOptions.ColumnWidth || textImportOptions.ImportEvenLinesOnly != this.chkImportEvenLinesOnly.Checked)
				{
					return true;
				}
				// Markers are compared only outside delimiter mode. For example, stored [0,10,20]
				// against preview markers at 0,10,25 reports a change at the third marker.
				if (textImportOptions.Markers != null && this.ColumnSplittingType != TextImportColumnSplitting.Delimiter)
				{
					int[] array = textImportOptions.Markers;
					if (this.TextPreview.Markers.Count != array.Length)
					{
						return true;
					}
					for (int i = 0; i < this.TextPreview.Markers.Count; i++)
					{
						if (array[i] != this.TextPreview.Markers[i].Position)
						{
							return true;
						}
					}
				}
				return textImportOptions.Delimiter != this.Delimiter || textImportOptions.HeaderPosition != this.HeaderPosition || textImportOptions.SkipLinesCount != this.SkipLines;
			}
		}

		public int FixedWidth
		{
			get
			{
				return (int)this.edFixedWidth.Value;
			}
		}

		public override string HelpKeyword
		{
			get
			{
				return DbHelpKeywords.DataImportTextOptions;
			}
		}

		public override void LoadState(bool reload, IOptionGroup options)
		{
			// The flag stops UpdateSplittingControls from rebuilding markers while the base load
			// may raise change handlers.
			this.loadingState = true;
			base.LoadState(reload, options);
			this.loadingState = false;
			TextImportOptions textImportOptions = (TextImportOptions)options;
			// Setting the mode checks a radio button, which raises its handler after the flag is
			// cleared. Only custom mode copies the saved markers into the preview, because the
			// other modes regenerate theirs.
			if (reload)
			{
				this.ColumnSplittingType = textImportOptions.ColumnSplittingType;
				this.edFixedWidth.Value = textImportOptions.ColumnWidth;
				this.chkImportEvenLinesOnly.Checked = textImportOptions.ImportEvenLinesOnly;
				if (this.ColumnSplittingType == TextImportColumnSplitting.Custom)
				{
					this.TextPreview.CopyMarkers(textImportOptions.Markers);
					return;
				}
			}
			else if (textImportOptions.ColumnSplittingType == TextImportColumnSplitting.Custom)
			{
				// Without a reload, custom mode is forced. PlaceMarkers keeps the stored markers
				// when there are at least two of them.
				this.ColumnSplittingType = TextImportColumnSplitting.Custom;
				textImportOptions.Markers = this.PlaceMarkers(this.ColumnSplittingType, textImportOptions.Markers);
			}
		}

		public override void SaveState(IOptionGroup options)
		{
			TextImportOptions textImportOptions = (TextImportOptions)options;
			// Moving between delimiter and any other mode changes how columns are produced, so the
			// existing column mapping is cleared.
			if ((textImportOptions.ColumnSplittingType == TextImportColumnSplitting.Delimiter && this.ColumnSplittingType != TextImportColumnSplitting.Delimiter) || (textImportOptions.ColumnSplittingType != TextImportColumnSplitting.Delimiter && this.ColumnSplittingType == TextImportColumnSplitting.Delimiter))
			{
				((Import)this.DataImport).ColumnMap.Clear();
			}
			textImportOptions.Delimiter = this.Delimiter;
			textImportOptions.ColumnWidth = (int)this.edFixedWidth.Value;
			textImportOptions.ImportEvenLinesOnly = this.chkImportEvenLinesOnly.Checked;
			this.SaveMarkers(options);
			base.SaveState(options);
		}

		public override void LoadPreview(object data)
		{
			base.LoadPreview(data);
			// Caps the spinner at the longest preview line, so a width cannot exceed the text.
			this.edFixedWidth.Properties.MaxValue = (decimal)this.TextPreview.MaxLineLength;
		}

		/// <summary>
		/// Delimiter mode uses the base behaviour, and fixed width regenerates markers from the
		/// spinner. Custom mode first resets the preview, then either copies the given markers or
		/// returns the positions that the reset left. Any other mode throws.
		/// </summary>
		protected override int[] PlaceMarkers(TextImportColumnSplitting mode, int[] markers)
		{
			if (mode == TextImportColumnSplitting.Delimiter)
			{
				return base.PlaceMarkers(mode, markers);
			}
			if (mode == TextImportColumnSplitting.FixedWidth)
			{
				return this.PlaceFixedWidthMarkers(this.FixedWidth);
			}
			if (mode == TextImportColumnSplitting.Custom)
			{
				this.TextPreview.ResetMarkers(this.TextPreview.MaxLineLength);
				if (markers != null && markers.Length >= 2)
				{
					this.TextPreview.CopyMarkers(markers);
					return markers;
				}
				return (from m in this.TextPreview.Markers
					select m.Position).ToArray<int>();
			}
			throw new ArgumentOutOfRangeException("mode");
		}

		private void SaveMarkers(IOptionGroup options)
		{
			int[] array = new int[this.TextPreview.Markers.Count];
			for (int i = 0; i < this.TextPreview.Markers.Count; i++)
			{
				array[i] = this.TextPreview.Markers[i].Position;
			}
			// Marker positions are stored through SetValue under the "Markers" key, in preview
			// order.
			options.SetValue("Markers", array);
		}

		/// <summary>
		/// A delimiter change only refreshes the splitting controls, which also re-places markers
		/// when no load is in progress.
		/// </summary>
		protected override void OnDelimiterChanged(object sender, EventArgs e)
		{
			this.UpdateSplittingControls();
		}

		private void UpdateSplittingControls()
		{
			CheckEdit checkEdit = this.rbTab;
			// Tab, space and custom-delimiter choices are enabled only in delimiter mode without
			// auto-detection. The text box is enabled only when custom delimiter is checked and
			// enabled.
			bool flag = (this.rbSpace.Enabled = (this.rbCustomDelimiter.Enabled = this.ColumnSplittingType == TextImportColumnSplitting.Delimiter && !this.rbAutoDetection.Checked));
			checkEdit.Enabled = flag;
			this.edDelimiter.Enabled = this.rbCustomDelimiter.Checked && this.rbCustomDelimiter.Enabled;
			if (this.ColumnSplittingType == TextImportColumnSplitting.Delimiter)
			{
				// Delimiter characters are highlighted, and markers are hidden by making them
				// transparent.
				this.TextPreview.AddCharInfo(this.DelimiterId, this.Delimiter.ToCharArray(), this.delimiterColor);
				this.TextPreview.MarkerColor = Color.Transparent;
			}
			else
			{
				this.TextPreview.RemoveCharInfo(this.DelimiterId);
				this.TextPreview.MarkerColor = SystemColors.ControlDarkDark;
			}
			// Only custom mode lets the user edit markers; the ruler is shown for custom and
			// fixed-width modes.
			this.TextPreview.ReadOnly = this.ColumnSplittingType != TextImportColumnSplitting.Custom;
			this.TextPreview.RulerVisible = this.ColumnSplittingType == TextImportColumnSplitting.Custom || this.ColumnSplittingType == TextImportColumnSplitting.FixedWidth;
			if (!this.loadingState)
			{
				TextImportOptions textImportOptions = (TextImportOptions)this.DataImport.Options;
				textImportOptions.Markers = this.PlaceMarkers(this.ColumnSplittingType, textImportOptions.Markers);
			}
		}

		/// <summary>
		/// Builds markers every lineWidth characters plus one at the longest line's end. For a
		/// maximum of 25 and a width of 10, it adds 0, 10 and 20, then 25, giving [0,10,20,25]. For
		/// a maximum of 20 it stops at 20 without a duplicate. It returns null when there are no
		/// lines or the width is 0.
		/// </summary>
		private int[] PlaceFixedWidthMarkers(int lineWidth)
		{
			int num = this.TextPreview.MaxLineLength;
			this.TextPreview.ResetMarkers(num);
			if (this.TextPreview.Lines.Count == 0 || lineWidth == 0)
			{
				return null;
			}
			List<int> list = new List<int>();
			int num2 = 0;
			do
			{
				list.Add(num2);
				num2 += lineWidth;
			}
			while (num2 <= num);
			if (list[list.Count - 1] != num)
			{
				list.Add(num);
			}
			this.TextPreview.CopyMarkers(list);
			return list.ToArray();
		}

		/// <summary>
		/// Places the splitting radios, the width spinner and the even-lines box into layout panels
		/// created by the base, reuses the base delimiter controls and hides the comma option. The
		/// spinner accepts 1 to 99999 with a mask of one to five digits, and starts disabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbManual = new CheckEdit();
			this.rbFixedWidth = new CheckEdit();
			this.rbDelimiter = new CheckEdit();
			this.edFixedWidth = new SpinEdit();
			this.chkImportEvenLinesOnly = new CheckEdit();
			this.tlpOptions.SuspendLayout();
			this.panelDelimiter.SuspendLayout();
			((ISupportInitialize)this.rbManual).BeginInit();
			((ISupportInitialize)this.rbManual.Properties).BeginInit();
			((ISupportInitialize)this.rbFixedWidth).BeginInit();
			((ISupportInitialize)this.rbFixedWidth.Properties).BeginInit();
			((ISupportInitialize)this.rbDelimiter).BeginInit();
			((ISupportInitialize)this.rbDelimiter.Properties).BeginInit();
			((ISupportInitialize)this.edFixedWidth).BeginInit();
			((ISupportInitialize)this.edFixedWidth.Properties).BeginInit();
			((ISupportInitialize)this.chkImportEvenLinesOnly).BeginInit();
			((ISupportInitialize)this.chkImportEvenLinesOnly.Properties).BeginInit();
			base.SuspendLayout();
			this.chkImportEvenLinesOnly.Margin = new Padding(0, 4, 0, 0);
			this.chkImportEvenLinesOnly.Name = "chkImportEvenLinesOnly";
			this.chkImportEvenLinesOnly.Properties.AutoWidth = true;
			this.chkImportEvenLinesOnly.Properties.Caption = "&Import even lines only";
			this.chkImportEvenLinesOnly.Size = new Size(128, 19);
			this.chkImportEvenLinesOnly.TabIndex = 9;
			this.rbManual.Margin = new Padding(0, 0, 0, 4);
			this.rbManual.Name = "rbManual";
			this.rbManual.Properties.AutoWidth = true;
			this.rbManual.Properties.Caption = "&Manual";
			this.rbManual.Properties.CheckStyle = (CheckStyles.Standard | CheckStyles.Radio);
			this.rbManual.Properties.RadioGroupIndex = 0;
			this.rbManual.TabIndex = 1;
			this.rbManual.CheckedChanged += new EventHandler(this.rbManual_CheckedChanged);
			this.rbFixedWidth.Margin = new Padding(0, 0, 0, 0);
			this.rbFixedWidth.Anchor = AnchorStyles.Left;
			this.rbFixedWidth.Name = "rbFixedWidth";
			this.rbFixedWidth.Properties.AutoWidth = true;
			this.rbFixedWidth.Properties.Caption = "&Fixed width";
			this.rbFixedWidth.Properties.CheckStyle = (CheckStyles.Standard | CheckStyles.Radio);
			this.rbFixedWidth.Properties.RadioGroupIndex = 0;
			this.rbFixedWidth.Size = new Size(77, 19);
			this.rbFixedWidth.TabIndex = 2;
			this.rbFixedWidth.TabStop = false;
			this.rbFixedWidth.CheckedChanged += new EventHandler(this.rbFixedWidth_CheckedChanged);
			this.edFixedWidth.Dock = DockStyle.Fill;
			this.edFixedWidth.EditValue = new decimal(new int[4]);
			this.edFixedWidth.Enabled = false;
			this.edFixedWidth.Anchor = (AnchorStyles.Right | AnchorStyles.Left);
			this.edFixedWidth.Margin = new Padding(0, 0, 0, 0);
			this.edFixedWidth.Name = "edFixedWidth";
			this.edFixedWidth.Properties.Appearance.Options.UseTextOptions = true;
			this.edFixedWidth.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
			this.edFixedWidth.Properties.Buttons.AddRange(new EditorButton[]
			{
				new EditorButton()
			});
			this.edFixedWidth.Properties.IsFloatValue = false;
			this.edFixedWidth.Properties.Mask.EditMask = "\\d{1,5}";
			this.edFixedWidth.Properties.Mask.MaskType = MaskType.RegEx;
			this.edFixedWidth.Properties.MaxValue = new decimal(new int[] { 99999, 0, 0, 0 });
			this.edFixedWidth.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
			this.edFixedWidth.Size = new Size(75, 20);
			this.edFixedWidth.TabIndex = 4;
			this.edFixedWidth.ValueChanged += new EventHandler(this.edFixedWidth_ValueChanged);
			this.rbDelimiter.Margin = new Padding(0, 4, 0, 0);
			this.rbDelimiter.Name = "rbDelimiter";
			this.rbDelimiter.Properties.AutoWidth = true;
			this.rbDelimiter.Properties.Caption = "&Delimiter";
			this.rbDelimiter.Properties.CheckStyle = (CheckStyles.Standard | CheckStyles.Radio);
			this.rbDelimiter.Properties.RadioGroupIndex = 0;
			this.rbDelimiter.Size = new Size(63, 19);
			this.rbDelimiter.TabIndex = 4;
			this.rbDelimiter.TabStop = false;
			this.rbDelimiter.CheckedChanged += new EventHandler(this.rbDelimiter_CheckedChanged);
			this.rbTab.Margin = new Padding(16, 0, 0, 0);
			this.rbTab.TabIndex = 5;
			this.rbSpace.Margin = new Padding(16, 0, 0, 0);
			this.rbSpace.TabIndex = 6;
			this.rbComma.Visible = false;
			this.rbAutoDetection.Margin = new Padding(16, 0, 0, 0);
			this.rbCustomDelimiter.Margin = new Padding(16, 0, 0, 0);
			this.rbCustomDelimiter.TabIndex = 7;
			this.edDelimiter.TabIndex = 8;
			this.panelDelimiter.RowStyles.Clear();
			this.panelDelimiter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.panelDelimiter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.panelDelimiter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.panelDelimiter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.panelDelimiter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.panelDelimiter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.panelDelimiter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.panelDelimiter.Controls.Add(this.rbManual, 0, 0);
			this.panelDelimiter.Controls.Add(this.rbFixedWidth, 0, 1);
			this.panelDelimiter.Controls.Add(this.edFixedWidth, 1, 1);
			this.panelDelimiter.Controls.Add(this.rbDelimiter, 0, 2);
			this.panelDelimiter.Controls.Add(this.rbTab, 0, 3);
			this.panelDelimiter.Controls.Add(this.rbSpace, 0, 4);
			this.panelDelimiter.Controls.Add(this.rbCustomDelimiter, 0, 5);
			this.panelDelimiter.Controls.Add(this.edDelimiter, 1, 5);
			this.panelDelimiter.Controls.Add(this.rbAutoDetection, 0, 6);
			this.tlpOptions.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.tlpOptions.Controls.Add(this.chkImportEvenLinesOnly, 0, 8);
			this.tlpOptions.SetRowSpan(this.gbSplitting, 9);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Name = "TextOptionsControl";
			((ISupportInitialize)this.rbManual.Properties).EndInit();
			((ISupportInitialize)this.rbManual).EndInit();
			((ISupportInitialize)this.rbFixedWidth.Properties).EndInit();
			((ISupportInitialize)this.rbFixedWidth).EndInit();
			((ISupportInitialize)this.rbDelimiter.Properties).EndInit();
			((ISupportInitialize)this.rbDelimiter).EndInit();
			((ISupportInitialize)this.edFixedWidth.Properties).EndInit();
			((ISupportInitialize)this.edFixedWidth).EndInit();
			((ISupportInitialize)this.chkImportEvenLinesOnly.Properties).EndInit();
			((ISupportInitialize)this.chkImportEvenLinesOnly).EndInit();
			this.tlpOptions.ResumeLayout(false);
			this.tlpOptions.PerformLayout();
			this.panelDelimiter.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void LocalizeComponent()
		{
			this.rbManual.Properties.Caption = DataExportImportRes.TextOptionsControl_rbManual_Properties_Caption;
			this.rbFixedWidth.Properties.Caption = DataExportImportRes.TextOptionsControl_rbFixedWidth_Properties_Caption;
			this.rbDelimiter.Properties.Caption = DataExportImportRes.TextOptionsControl_rbDelimiter_Properties_Caption;
			this.chkImportEvenLinesOnly.Properties.Caption = DataExportImportRes.TextOptionsControl_chkImportEvenLinesOnly_Properties_Caption;
		}

		/// <summary>
		/// Unchecking the previous radio also raises CheckedChanged, so only the newly checked
		/// button triggers a refresh.
		/// </summary>
		private void rbDelimiter_CheckedChanged(object sender, EventArgs e)
		{
			if (((CheckEdit)sender).Checked)
			{
				this.UpdateSplittingControls();
			}
		}

		private void rbFixedWidth_CheckedChanged(object sender, EventArgs e)
		{
			// The spinner follows the fixed-width radio both when it is checked and when it is
			// unchecked.
			this.edFixedWidth.Enabled = this.rbFixedWidth.Checked;
			if (((CheckEdit)sender).Checked)
			{
				this.UpdateSplittingControls();
			}
		}

		private void rbManual_CheckedChanged(object sender, EventArgs e)
		{
			if (((CheckEdit)sender).Checked)
			{
				this.UpdateSplittingControls();
			}
		}

		/// <summary>
		/// A width change re-places markers for the current mode. This also runs when LoadState
		/// sets the value during a reload.
		/// </summary>
		private void edFixedWidth_ValueChanged(object sender, EventArgs e)
		{
			TextImportOptions textImportOptions = (TextImportOptions)this.DataImport.Options;
			textImportOptions.Markers = this.PlaceMarkers(this.ColumnSplittingType, textImportOptions.Markers);
		}

		private CheckEdit rbManual;

		private CheckEdit rbFixedWidth;

		private CheckEdit rbDelimiter;

		private SpinEdit edFixedWidth;

		private CheckEdit chkImportEvenLinesOnly;

		private IContainer components;

		/// <summary>
		/// Set only while base.LoadState runs, and checked by UpdateSplittingControls.
		/// </summary>
		private bool loadingState;
	}
}
