/*
 * Shows an options page for choosing the editor font family and size and the foreground and
 * background colors of each display element, with a live sample. LoadToControls opens an edit
 * session on the option group, copies its active styles into the working list `items`, and fills
 * the editors. The handlers edit only those copies and redraw the sample. ApplyChanges writes the
 * copies back and finishes the session with true, while DiscardChanges finishes it with false.
 * Each ColorEdit's Tag holds a bool that is true when its color equals the element's default, and
 * that flag drives the "Default" display text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace Devart.Shell
{

	#region EditorStylesOptionsControl

	public class EditorStylesOptionsControl: BaseOptionsControl
	{

		#region Const

		/// <summary>
		/// The constructor fills the size combo with every value from 6 to 24 inclusive, which is
		/// 19 entries.
		/// </summary>
		public const int MinFontSize = 6;
		public const int MaxFontSize = 24;

		#endregion

		#region Fileds

		protected TableLayoutPanel tlpLayout;
		protected ComboBoxEdit cbFontFamily;
		protected LabelControl lbFontSample;
		protected BorderControl pnFontSample;
		protected ComboBoxEdit cbSize;
		protected IContainer components;
		protected ListBoxControl lbItems;
		protected ColorEdit cbForeColor;
		protected ColorEdit cbBackColor;
		protected LabelControl lbFontSize;
		protected LabelControl lbDisplayItems;
		protected LabelControl lbForeColor;
		protected LabelControl lbBackColor;
		protected LabelControl lbFontSampleSignature;
		protected LabelControl lbFontName;
		protected SimpleButton btDefaultFont;
		protected SimpleButton btDefaultForeColor;
		protected SimpleButton btDefaultBackColor;
		protected string lastFamily = string.Empty;

		/// <summary>
		/// Holds cloned working copies of the active styles keyed by style key, so edits stay here
		/// until ApplyChanges.
		/// </summary>
		protected SortedList<string, ColoredElement> items;
		/// <summary>
		/// Holds the default styles under the same keys as `items`, with ColoredElement values that
		/// are cast on each lookup.
		/// </summary>
		protected IDictionary defaultStyles;
		protected string defaultFontName;
		protected float defaultFontSize;
		protected string currentFontName;
		protected int currentFontSize;

		IEditorStylesOptionGroup editorStyleOptions;
		/// <summary>
		/// While true, OnFontSelectedIndexChanged returns at once, which blocks re-entry and lets
		/// UpdateCbFontSelectedIndex change the selection silently.
		/// </summary>
		protected bool internalChange;

		#endregion

		#region Constructors & destructors

		public EditorStylesOptionsControl()
		{
			InitializeComponent();
			ResetLabelsText();

			cbSize.Properties.BeginUpdate();
			for (int i = MinFontSize; i <= MaxFontSize; i++)
				cbSize.Properties.Items.Add(i);
			cbSize.Properties.EndUpdate();

			this.cbFontFamily.SelectedIndexChanged += OnFontSelectedIndexChanged;
			this.cbBackColor.CustomDisplayText += cbColor_CustomDisplayText;
			this.cbForeColor.CustomDisplayText += cbColor_CustomDisplayText;
			// The Tag must hold a bool before any display text is requested, because
			// cbColor_CustomDisplayText unboxes it with a (bool) cast.
			this.cbBackColor.Tag = false;
			this.cbForeColor.Tag = false;
			SubscribeColorEditorsEvents();

			int width;
			// Sizes the first button to its best text width plus 12 scaled pixels, and gives the
			// other two buttons the same width so column 3 lines up.
			this.btDefaultFont.Width = width = this.btDefaultFont.CalcBestSize().Width + WinUtils.Scale(12);
			this.btDefaultBackColor.Width = this.btDefaultForeColor.Width = width;
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Properties

		protected IEditorStylesOptionGroup OptionGroup
		{
			get { return editorStyleOptions; }
		}
		#endregion

		#region Public Methods

		public override void LoadToControls()
		{
			// Detached while the working data is rebuilt, then reattached; the direct call below
			// refreshes the editors even when index 0 was already selected and no event fires.
			lbItems.SelectedIndexChanged -= OnItemsSelectedIndexChanged;
			// Starts an edit session that ApplyChanges or DiscardChanges later ends through
			// FinishEditGroup.
			editorStyleOptions = (IEditorStylesOptionGroup)ServiceManager.Options.StartEditGroup(OptionGroupId);
			defaultStyles = editorStyleOptions.GetDefaults(out defaultFontName, out defaultFontSize);


			items = new SortedList<string, ColoredElement>(editorStyleOptions.ActiveStyles.Count);
			foreach (KeyValuePair<string, ColoredElement> pair in editorStyleOptions.ActiveStyles)
			{
				// Cloning keeps edits away from the active styles until ApplyChanges copies them
				// back.
				items.Add(pair.Key, pair.Value.Clone());
			}
			currentFontName = editorStyleOptions.FontName;
			currentFontSize = Convert.ToInt32(editorStyleOptions.FontSize);

			// The list is filled only on the first load, and later loads reuse its entries.
			// Because the list sorts ascending, positions do not match `items`, so lookups go
			// through display names.
			if (lbItems.Items.Count == 0)
				foreach (ColoredElement item in items.Values)
					lbItems.Items.Add(item.DisplayName);

			lbItems.SelectedIndexChanged += OnItemsSelectedIndexChanged;
			lbItems.SelectedIndex = 0;
			OnItemsSelectedIndexChanged(null, null);

			cbFontFamily.EditValue = currentFontName;
			cbSize.EditValue = currentFontSize;

			// Called directly so the font name is read back from the combo and the sample is
			// redrawn after the editors are set.
			OnFontSelectedIndexChanged(null, EventArgs.Empty);
		}

		public override void ApplyChanges()
		{
			// Writes back each working copy by key, and option keys absent from `items` stay as
			// they were.
			foreach (string key in items.Keys)
			{
				editorStyleOptions.ActiveStyles[key] = items[key];
			}
			editorStyleOptions.FontName = currentFontName;
			editorStyleOptions.FontSize = currentFontSize;
			ServiceManager.Options.FinishEditGroup(OptionGroupId, true);
		}

		public override bool CanResetPageDefaults
		{ get { return true; } }

		/// <summary>
		/// Restores the default font, then replaces each element with a fresh clone of its default.
		/// The SelectedList indexer adds any default key not yet in `items`, and the editors are
		/// refreshed for the current element.
		/// </summary>
		public override void ResetPageToDefault(IOptionGroup optionGroup)
		{
			OnDefaultFontClicked();
			foreach (DictionaryEntry pair in this.defaultStyles)
			{
				items[(string)pair.Key] = ((ColoredElement)pair.Value).Clone();
			}
			OnItemsSelectedIndexChanged(null, null);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges();
			// Finishing with false ends the session without committing the working copies.
			ServiceManager.Options.FinishEditGroup(OptionGroupId, false);
		}

		#endregion

		#region Protected Methods

		#region Properties

		protected bool DefaultForeColorButtonVisible
		{
			get { return btDefaultForeColor.Visible; }
			set
			{
				btDefaultForeColor.Visible = value;
				// In a TableLayoutPanel cell, Left alone centres the editor vertically beside the
				// visible button, while Top|Left pins it to the top of the cell.
				if (btDefaultForeColor.Visible)
					cbForeColor.Anchor = AnchorStyles.Left;
				else
					cbForeColor.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			}
		}

		protected bool DefaultBackColorButtonVisible
		{
			get { return btDefaultBackColor.Visible; }
			set
			{
				btDefaultBackColor.Visible = value;
				if (btDefaultBackColor.Visible)
					cbBackColor.Anchor = AnchorStyles.Left;
				else
					cbBackColor.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Maps the selected display name back to its style key with a linear, case-sensitive scan.
		/// The first matching key in sorted order wins, and null comes back when nothing matches or
		/// `items` is not loaded yet.
		/// </summary>
		protected string GetCurrentElementKey()
		{
			string name = (string)lbItems.SelectedItem;
			if (items == null)
				return null;
			foreach (KeyValuePair<string, ColoredElement> pair in items)
			{
				if (String.Compare(name, pair.Value.DisplayName) == 0)
					return pair.Key;
			}
			return null;
		}

		/// <summary>
		/// A Transparent or Empty color falls back to the layout's own color. The sample font is
		/// rebuilt only when the family or size differs, and an ArgumentException from the Font
		/// constructor is rethrown as a MessageException.
		/// </summary>
		protected virtual void DrawFont()
		{
			lbFontSample.ForeColor = tlpLayout.ForeColor;
			if (cbForeColor.Color != Color.Transparent && cbForeColor.Color != Color.Empty)
				lbFontSample.ForeColor = cbForeColor.Color;

			lbFontSample.BackColor = tlpLayout.BackColor;
			if (cbBackColor.Color != Color.Transparent && cbBackColor.Color != Color.Empty)
				lbFontSample.BackColor = cbBackColor.Color;

			if (lbFontSample.Font.FontFamily.Name != currentFontName || lbFontSample.Font.Size != currentFontSize)
			{
				WinUtils.FixFPU();
				try
				{
					lbFontSample.Font = new Font(currentFontName, currentFontSize);
				}
				catch (ArgumentException exception)
				{
					throw new MessageException(exception.Message, exception);
				}
			}

		}

		protected void UpdateCbFontSelectedIndex(int index, bool turnOnChangedEvent)
		{
			// With turnOnChangedEvent false the flag is true during the assignment, so the handler
			// ignores it, and finally clears the flag even if the setter throws.
			internalChange = !turnOnChangedEvent;
			try
			{
				cbFontFamily.SelectedIndex = index;
			}
			finally
			{
				internalChange = false;
			}
		}
		#endregion

		#region Events

		protected virtual void OnDefaultFontClicked()
		{
			currentFontName = defaultFontName;
			// The cast truncates, so a default of 8.25 becomes 8.
			currentFontSize = (int)defaultFontSize;

			cbFontFamily.EditValue = currentFontName;
			cbSize.EditValue = currentFontSize;

		}

		protected virtual void OnDefaultForeColorClicked()
		{
			// Detaching first stops EditValueChanging from clearing the Tag just set. The explicit
			// OnForeColorChanged call afterwards stores the default in the working copy and
			// redraws.
			UnsubscribeColorEditorsEvents();
			this.cbForeColor.Tag = true;
			string key = GetCurrentElementKey();
			this.cbForeColor.Color = ((ColoredElement)defaultStyles[key]).ForeColor;
			SubscribeColorEditorsEvents();
			OnForeColorChanged(this.cbForeColor, EventArgs.Empty);
		}

		protected virtual void OnDefaultBackColorClicked()
		{
			UnsubscribeColorEditorsEvents();
			this.cbBackColor.Tag = true;
			string key = GetCurrentElementKey();
			this.cbBackColor.Color = ((ColoredElement)defaultStyles[key]).BackColor;
			SubscribeColorEditorsEvents();
			OnBackColorChanged(this.cbBackColor, EventArgs.Empty);
		}

		protected virtual void OnFontSelectedIndexChanged(object sender, EventArgs e)
		{
			if (internalChange)
				return;
			try
			{
				// The flag stays set while DrawFont runs, so selection changes raised during
				// redraw are ignored.
				internalChange = true;
				currentFontName = (string)cbFontFamily.SelectedItem;
				DrawFont();
			}
			finally
			{
				internalChange = false;
			}
		}

		protected virtual void OnItemsSelectedIndexChanged(object sender, EventArgs e)
		{
			UnsubscribeColorEditorsEvents();
			string key = GetCurrentElementKey();
			ColoredElement element = items[key];
			ColoredElement defaultElement = (ColoredElement)defaultStyles[key];

			// The Tag is set before the color while events are detached, so an unchanged color
			// shows "Default" and loading does not write back into `items`.
			this.cbForeColor.Tag = element.ForeColor == defaultElement.ForeColor;
			cbForeColor.Color = element.ForeColor;

			this.cbBackColor.Tag = element.BackColor == defaultElement.BackColor;
			cbBackColor.Color = element.BackColor;

			SubscribeColorEditorsEvents();
			DrawFont();
		}

		protected virtual void OnForeColorChanged(object sender, EventArgs e)
		{
			string key = GetCurrentElementKey();
			ColoredElement element = items[key];
			ColoredElement defaultElement = (ColoredElement)defaultStyles[key];

			// Writes into the working copy, then recomputes the flag, so picking a color equal to
			// the default shows "Default" again.
			element.ForeColor = cbForeColor.Color;
			this.cbForeColor.Tag = element.ForeColor == defaultElement.ForeColor;

			DrawFont();
		}

		protected virtual void OnBackColorChanged(object sender, EventArgs e)
		{
			string key = GetCurrentElementKey();
			ColoredElement element = items[key];
			ColoredElement defaultElement = (ColoredElement)defaultStyles[key];

			element.BackColor = cbBackColor.Color;
			this.cbBackColor.Tag = element.BackColor == defaultElement.BackColor;

			DrawFont();
		}
		#endregion

		#region Color Editors routine

		/// <summary>
		/// Each call adds handlers again, so calls must stay paired with
		/// UnsubscribeColorEditorsEvents, as every caller here does.
		/// </summary>
		protected void SubscribeColorEditorsEvents()
		{
			cbForeColor.ColorChanged += OnForeColorChanged;
			cbBackColor.ColorChanged += OnBackColorChanged;
			cbBackColor.EditValueChanging += cbColor_EditValueChanging;
			cbForeColor.EditValueChanging += cbColor_EditValueChanging;
		}

		protected void UnsubscribeColorEditorsEvents()
		{
			cbForeColor.ColorChanged -= OnForeColorChanged;
			cbBackColor.ColorChanged -= OnBackColorChanged;
			cbBackColor.EditValueChanging -= cbColor_EditValueChanging;
			cbForeColor.EditValueChanging -= cbColor_EditValueChanging;
		}
		#endregion
		#endregion


		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			this.lbFontName = new DevExpress.XtraEditors.LabelControl();
			this.lbFontSize = new DevExpress.XtraEditors.LabelControl();
			this.cbFontFamily = new DevExpress.XtraEditors.ComboBoxEdit();
			this.cbSize = new DevExpress.XtraEditors.ComboBoxEdit();
			this.btDefaultFont = new DevExpress.XtraEditors.SimpleButton();
			this.lbDisplayItems = new DevExpress.XtraEditors.LabelControl();
			this.lbForeColor = new DevExpress.XtraEditors.LabelControl();
			this.lbItems = new DevExpress.XtraEditors.ListBoxControl();
			this.cbForeColor = new DevExpress.XtraEditors.ColorEdit();
			this.btDefaultForeColor = new DevExpress.XtraEditors.SimpleButton();
			this.lbBackColor = new DevExpress.XtraEditors.LabelControl();
			this.cbBackColor = new DevExpress.XtraEditors.ColorEdit();
			this.btDefaultBackColor = new DevExpress.XtraEditors.SimpleButton();
			this.lbFontSampleSignature = new DevExpress.XtraEditors.LabelControl();
			this.pnFontSample = new Devart.Shell.Controls.BorderControl();
			this.lbFontSample = new DevExpress.XtraEditors.LabelControl();
			this.tlpLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbFontFamily)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbFontFamily.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbItems)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbForeColor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbForeColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackColor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackColor.Properties)).BeginInit();
			this.pnFontSample.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpLayout
			// 
			this.tlpLayout.ColumnCount = 4;
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpLayout.Controls.Add(this.lbFontName, 0, 0);
			this.tlpLayout.Controls.Add(this.lbFontSize, 2, 0);
			this.tlpLayout.Controls.Add(this.cbFontFamily, 0, 1);
			this.tlpLayout.Controls.Add(this.cbSize, 2, 1);
			this.tlpLayout.Controls.Add(this.btDefaultFont, 3, 1);
			this.tlpLayout.Controls.Add(this.lbDisplayItems, 0, 2);
			this.tlpLayout.Controls.Add(this.lbForeColor, 2, 2);
			this.tlpLayout.Controls.Add(this.lbItems, 0, 3);
			this.tlpLayout.Controls.Add(this.cbForeColor, 2, 3);
			this.tlpLayout.Controls.Add(this.btDefaultForeColor, 3, 3);
			this.tlpLayout.Controls.Add(this.lbBackColor, 2, 4);
			this.tlpLayout.Controls.Add(this.cbBackColor, 2, 5);
			this.tlpLayout.Controls.Add(this.btDefaultBackColor, 3, 5);
			this.tlpLayout.Controls.Add(this.lbFontSampleSignature, 0, 7);
			this.tlpLayout.Controls.Add(this.pnFontSample, 0, 8);
			this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpLayout.Location = new System.Drawing.Point(0, 0);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.RowCount = 9;
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.Size = new System.Drawing.Size(565, 374);
			this.tlpLayout.TabIndex = 0;
			// 
			// lbFontName
			// 
			this.lbFontName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbFontName.Location = new System.Drawing.Point(0, 0);
			this.lbFontName.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.lbFontName.Name = "lbFontName";
			this.lbFontName.Size = new System.Drawing.Size(26, 13);
			this.lbFontName.TabIndex = 1;
			this.lbFontName.Text = "&Font:";
			// 
			// lbFontSize
			// 
			this.lbFontSize.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbFontSize.Location = new System.Drawing.Point(309, 0);
			this.lbFontSize.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.lbFontSize.Name = "lbFontSize";
			this.lbFontSize.Size = new System.Drawing.Size(23, 13);
			this.lbFontSize.TabIndex = 3;
			this.lbFontSize.Text = "&Size:";
			// 
			// cbFontFamily
			// 
			this.cbFontFamily.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbFontFamily.Location = new System.Drawing.Point(0, 17);
			this.cbFontFamily.Margin = new System.Windows.Forms.Padding(0);
			this.cbFontFamily.Name = "cbFontFamily";
			this.cbFontFamily.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbFontFamily.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.cbFontFamily.Size = new System.Drawing.Size(293, 20);
			this.cbFontFamily.TabIndex = 2;
			this.cbFontFamily.QueryPopUp += cbFontFamily_QueryPopUp;
			// 
			// cbSize
			// 
			this.cbSize.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbSize.Location = new System.Drawing.Point(309, 17);
			this.cbSize.Margin = new System.Windows.Forms.Padding(0);
			this.cbSize.Name = "cbSize";
			this.cbSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.cbSize.Size = new System.Drawing.Size(176, 20);
			this.cbSize.TabIndex = 4;
			this.cbSize.SelectedIndexChanged += cbSize_SelectedIndexChanged;
			this.cbSize.SizeChanged += cbSize_SizeChanged;
			// 
			// btDefaultFont
			// 
			this.btDefaultFont.Location = new System.Drawing.Point(489, 17);
			this.btDefaultFont.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.btDefaultFont.Name = "btDefaultFont";
			this.btDefaultFont.Size = new System.Drawing.Size(75, 23);
			this.btDefaultFont.TabIndex = 5;
			this.btDefaultFont.Text = "Use Default";
			this.btDefaultFont.Click += btDefaultFont_Click;
			// 
			// lbDisplayItems
			// 
			this.lbDisplayItems.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbDisplayItems.Location = new System.Drawing.Point(0, 48);
			this.lbDisplayItems.Margin = new System.Windows.Forms.Padding(0, 8, 0, 4);
			this.lbDisplayItems.Name = "lbDisplayItems";
			this.lbDisplayItems.Size = new System.Drawing.Size(66, 13);
			this.lbDisplayItems.TabIndex = 10;
			this.lbDisplayItems.Text = "&Display items:";
			// 
			// lbForeColor
			// 
			this.lbForeColor.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbForeColor.Location = new System.Drawing.Point(309, 48);
			this.lbForeColor.Margin = new System.Windows.Forms.Padding(0, 8, 0, 4);
			this.lbForeColor.Name = "lbForeColor";
			this.lbForeColor.Size = new System.Drawing.Size(83, 13);
			this.lbForeColor.TabIndex = 12;
			this.lbForeColor.Text = "Item fo&reground:";
			// 
			// lbItems
			// 
			this.lbItems.Cursor = System.Windows.Forms.Cursors.Default;
			this.lbItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbItems.Location = new System.Drawing.Point(0, 65);
			this.lbItems.Margin = new System.Windows.Forms.Padding(0);
			this.lbItems.Name = "lbItems";
			this.tlpLayout.SetRowSpan(this.lbItems, 4);
			this.lbItems.Size = new System.Drawing.Size(293, 236);
			this.lbItems.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			this.lbItems.TabIndex = 11;
			// 
			// cbForeColor
			// 
			this.cbForeColor.EditValue = System.Drawing.Color.Empty;
			this.cbForeColor.Location = new System.Drawing.Point(309, 65);
			this.cbForeColor.Margin = new System.Windows.Forms.Padding(0);
			this.cbForeColor.Name = "cbForeColor";
			this.cbForeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbForeColor.Size = new System.Drawing.Size(176, 20);
			this.cbForeColor.TabIndex = 13;
			// 
			// btDefaultForeColor
			// 
			this.btDefaultForeColor.Location = new System.Drawing.Point(489, 65);
			this.btDefaultForeColor.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.btDefaultForeColor.Name = "btDefaultForeColor";
			this.btDefaultForeColor.Size = new System.Drawing.Size(75, 23);
			this.btDefaultForeColor.TabIndex = 14;
			this.btDefaultForeColor.Text = "Use Default";
			this.btDefaultForeColor.Visible = false;
			this.btDefaultForeColor.Click += btDefaultForeColor_Click;
			// 
			// lbBackColor
			// 
			this.lbBackColor.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbBackColor.Location = new System.Drawing.Point(312, 91);
			this.lbBackColor.Name = "lbBackColor";
			this.lbBackColor.Size = new System.Drawing.Size(85, 13);
			this.lbBackColor.TabIndex = 15;
			this.lbBackColor.Text = "Item bac&kground:";
			// 
			// cbBackColor
			// 
			this.cbBackColor.EditValue = System.Drawing.Color.Empty;
			this.cbBackColor.Location = new System.Drawing.Point(309, 107);
			this.cbBackColor.Margin = new System.Windows.Forms.Padding(0);
			this.cbBackColor.Name = "cbBackColor";
			this.cbBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbBackColor.Size = new System.Drawing.Size(176, 20);
			this.cbBackColor.TabIndex = 16;
			// 
			// btDefaultBackColor
			// 
			this.btDefaultBackColor.Location = new System.Drawing.Point(489, 107);
			this.btDefaultBackColor.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.btDefaultBackColor.Name = "btDefaultBackColor";
			this.btDefaultBackColor.Size = new System.Drawing.Size(75, 23);
			this.btDefaultBackColor.TabIndex = 17;
			this.btDefaultBackColor.Text = "Use Default";
			this.btDefaultBackColor.Visible = false;
			this.btDefaultBackColor.Click += btDefaultBackColor_Click;
			// 
			// lbFontSampleSignature
			// 
			this.lbFontSampleSignature.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbFontSampleSignature.Location = new System.Drawing.Point(0, 309);
			this.lbFontSampleSignature.Margin = new System.Windows.Forms.Padding(0, 8, 0, 4);
			this.lbFontSampleSignature.Name = "lbFontSampleSignature";
			this.lbFontSampleSignature.Size = new System.Drawing.Size(38, 13);
			this.lbFontSampleSignature.TabIndex = 35;
			this.lbFontSampleSignature.Text = "Sample:";
			// 
			// pnFontSample
			// 
			this.pnFontSample.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
			this.tlpLayout.SetColumnSpan(this.pnFontSample, 4);
			this.pnFontSample.Controls.Add(this.lbFontSample);
			this.pnFontSample.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.pnFontSample.Location = new System.Drawing.Point(0, 326);
			this.pnFontSample.Margin = new System.Windows.Forms.Padding(0);
			this.pnFontSample.Name = "pnFontSample";
			this.pnFontSample.Padding = new System.Windows.Forms.Padding(1);
			this.pnFontSample.ScaleControls = true;
			this.pnFontSample.Size = new System.Drawing.Size(565, 48);
			this.pnFontSample.TabIndex = 36;
			this.pnFontSample.UseCustomActiveControlTracking = false;
			// 
			// lbFontSample
			// 
			this.lbFontSample.Appearance.Options.UseTextOptions = true;
			this.lbFontSample.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.lbFontSample.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbFontSample.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbFontSample.Location = new System.Drawing.Point(1, 1);
			this.lbFontSample.Name = "lbFontSample";
			this.lbFontSample.Size = new System.Drawing.Size(563, 46);
			this.lbFontSample.TabIndex = 1;
			this.lbFontSample.Text = "AaBbCcXxYyZz";
			// 
			// EditorStylesOptionsControl
			// 
			this.Controls.Add(this.tlpLayout);
			this.Name = "EditorStylesOptionsControl";
			this.Size = new System.Drawing.Size(565, 374);
			this.tlpLayout.ResumeLayout(false);
			this.tlpLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbFontFamily.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbFontFamily)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbItems)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbForeColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbForeColor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackColor)).EndInit();
			this.pnFontSample.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Event Handlers
		/// <summary>
		/// Fills the family list lazily on the first popup with supported families only, and
		/// preselects the current font when its exact name is found.
		/// </summary>
		private void cbFontFamily_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (cbFontFamily.Properties.Items.Count == 0)
			{
				string currentFont = cbFontFamily.EditValue.ToString();
				int currentFontIndex = -1;
				cbFontFamily.Properties.BeginUpdate();
				foreach (FontFamily family in FontFamily.Families)
				{
					if (IsSupportedFont(family))
					{
						if (family.Name == currentFont)
							currentFontIndex = cbFontFamily.Properties.Items.Count;
						cbFontFamily.Properties.Items.Add(family.Name);
					}
				}
				if (currentFontIndex > -1)
					cbFontFamily.SelectedIndex = currentFontIndex;
				cbFontFamily.Properties.EndUpdate();
			}
		}

		/// <summary>
		/// Replaces the designer's label and button text with resource strings.
		/// </summary>
		private void ResetLabelsText()
		{
			lbFontSize.Text = ControlsRes.EditorStylesOptionsControl_lbFontSize_Text;
			lbFontSample.Text = ControlsRes.EditorStylesOptionsControl_lbFontSample_Text;
			lbDisplayItems.Text = ControlsRes.EditorStylesOptionsControl_lbDisplayItems_Text;
			lbForeColor.Text = ControlsRes.EditorStylesOptionsControl_lbForeColor_Text;
			lbBackColor.Text = ControlsRes.EditorStylesOptionsControl_lbBackColor_Text;
			lbFontSampleSignature.Text = ControlsRes.EditorStylesOptionsControl_lbFontSampleSignature_Text;
			lbFontName.Text = ControlsRes.EditorStylesOptionsControl_lbFontName_Text;
			btDefaultFont.Text = ControlsRes.EditorStylesOptionsControl_btDefaultFont_Text;
			btDefaultForeColor.Text = ControlsRes.EditorStylesOptionsControl_btDefaultForeColor_Text;
			btDefaultBackColor.Text = ControlsRes.EditorStylesOptionsControl_btDefaultBackColor_Text;
		}

		/// <summary>
		/// Any value change clears the Default flag, and the ColorChanged handler then recomputes
		/// it against the default.
		/// </summary>
		private void cbColor_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			((ColorEdit) sender).Tag = false;
		}

		/// <summary>
		/// Transparent takes precedence and shows the Transparent text; otherwise a true flag shows
		/// the Default text, and any other value keeps the editor's normal text.
		/// </summary>
		private void cbColor_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
		{
			var edit = (ColorEdit) sender;
			if ((Color) e.Value == Color.Transparent)
			{
				e.DisplayText = GlossaryRes.Transparent;
			}
			else if ((bool) edit.Tag)
			{
				e.DisplayText = GlossaryRes.Default;
			}   
		}

		private void btDefaultBackColor_Click(object sender, EventArgs e)
		{
			OnDefaultBackColorClicked();
		}

		private void btDefaultFont_Click(object sender, EventArgs e)
		{
			OnDefaultFontClicked();
		}

		private void cbSize_SizeChanged(object sender, EventArgs e)
		{
			// Keeps both color editors as wide as the size combo so column 2 lines up.
			this.cbForeColor.Width = this.cbBackColor.Width = this.cbSize.Width;
		}

		private void btDefaultForeColor_Click(object sender, EventArgs e)
		{
			OnDefaultForeColorClicked();
		}

		private void cbSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The selected item is the boxed int added in the constructor, so the cast unboxes it
			// directly.
			currentFontSize = (int) cbSize.SelectedItem;
			DrawFont();
		}

		/// <summary>
		/// A family qualifies only if regular, bold, italic and bold-italic are all available, so a
		/// family with only a regular style is excluded.
		/// </summary>
		private bool IsSupportedFont(FontFamily family)
		{
			return family.IsStyleAvailable(FontStyle.Regular)
				   && family.IsStyleAvailable(FontStyle.Bold)
				   && family.IsStyleAvailable(FontStyle.Italic)
				   && family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic);
		}

		#endregion
	}
	#endregion
}
