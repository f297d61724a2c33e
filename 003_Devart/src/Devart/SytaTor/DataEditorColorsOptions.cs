/*
 * A data-grid colors options page that extends a base style-options control. It lets the user edit
 * foreground and background colors per grid element, plus an on/off flag that applies only to odd
 * and even rows. The two flags are read from the option group in LoadToControls and held in fields
 * while the page is open. ApplyChanges writes them back. When an element's stored color is
 * Color.Empty, the pickers show a color taken from the current skin instead, and the picker's Tag
 * is set to true to mark that case.
 */
#pragma warning disable IDE0090, IDE0066
#nullable enable
namespace Devart.SytaTor
{
	using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
	using Devart.Shell;
	using Devart.Shell.Common;
	using Devart.Shell.UI;	
    using DevExpress.LookAndFeel;
    using DevExpress.Skins;
    using DevExpress.Skins.Info;

    using DevExpress.Utils;
	using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;
    using Devart.SytaTor.Utils;

    [DataEditorOptionPageCategory]
    [OptionPage(Id = "DataEditorColors", Order = 10, Category = "DataEditor", Name = "OptionsForm_Colors", Resource = typeof(DataEditorSR), Feature = "DataGrid")]
    internal class DataEditorColorsOptions : EditorStylesOptionsControl
    {
		/// <summary>
		/// May be null when no such service is registered; GetStandardColor checks for null before
		/// reading its Style.
		/// </summary>
		IVisualStyleService visualStyleService;
		private CheckEdit chkEnableAppearanceOddEvenRows;
		/// <summary>
		/// Pending values of the odd/even-row flags, kept here until ApplyChanges writes them to
		/// the option group.
		/// </summary>
		private bool evenApplyStyle;
		private bool oddApplyStyle;
		private Color[] customColors = new Color[12];

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataEditorColorsOptions()
		{
			InitializeComponent();

			visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
			
			base.DefaultForeColorButtonVisible = true;
			base.DefaultBackColorButtonVisible = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public override string HelpKeyword
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return DbHelpKeywords.OptionsDataEditorColors;
			}
		}

		public override string OptionGroupId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "DataEditor";
			}
		}

		public override bool CustomResetPageDefault
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return true;
				}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void LoadToControls()
		{
			base.LoadToControls();
			evenApplyStyle = OptionGroup.GetValue<bool>("EnableAppearanceEvenRows");
			oddApplyStyle = OptionGroup.GetValue<bool>("EnableAppearanceOddRows");
			// Runs after the flags are read, because it copies them into the checkbox for the
			// currently selected element.
			OnItemsSelectedIndexChanged(null, null); // Setting proper initial selection status
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ApplyChanges()
		{
			// The flags are stored before the base ApplyChanges runs.
			OptionGroup.SetValue("EnableAppearanceEvenRows", evenApplyStyle);
			OptionGroup.SetValue("EnableAppearanceOddRows", oddApplyStyle);
			base.ApplyChanges();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResetPageToDefault(IOptionGroup optionGroup)
		{
			// Only the pending fields change here; the option group is written when ApplyChanges
			// runs.
			evenApplyStyle = OptionGroup.GetDefaultValue<bool>("EnableAppearanceEvenRows");
			oddApplyStyle = OptionGroup.GetDefaultValue<bool>("EnableAppearanceOddRows");
			base.ResetPageToDefault(optionGroup);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDefaultBackColorClicked()
		{
			// Events are detached so that setting the color does not fire the change handler
			// midway. The handler is then called once, explicitly, after the Tag and the item have
			// been updated.
			UnsubscribeColorEditorsEvents();
			cbBackColor.Tag = true;
			var item = items[GetCurrentElementKey()];
			cbBackColor.Color = GetStandardColor(visualStyleService, item.DisplayName, true);
			// Empty marks the element as using the skin color, which OnItemsSelectedIndexChanged
			// reads back when the element is selected again.
			item.BackColor = Color.Empty;
			SubscribeColorEditorsEvents();
			OnBackColorChanged(cbBackColor, EventArgs.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDefaultForeColorClicked()
		{
			// Same sequence as the background case, for the foreground picker and ForeColor.
			UnsubscribeColorEditorsEvents();
			cbForeColor.Tag = true;
			var item = items[GetCurrentElementKey()];
			cbForeColor.Color = GetStandardColor(visualStyleService, item.DisplayName, false);
			item.ForeColor = Color.Empty;
			SubscribeColorEditorsEvents();
			OnForeColorChanged(cbForeColor, EventArgs.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemsSelectedIndexChanged(object? sender, EventArgs? e)
        {
            var item = items[GetCurrentElementKey()];

			// Detached so that loading the pickers does not write these colors back into the item
			// as custom values.
			UnsubscribeColorEditorsEvents();
			
			if (item.ForeColor == Color.Empty)
			{
				cbForeColor.Tag = true;
				cbForeColor.Color = GetStandardColor(visualStyleService, item.DisplayName, false);
			}
			else
			{
				cbForeColor.Tag = false;
				cbForeColor.Color = item.ForeColor;
			}

			if (item.BackColor == Color.Empty)
			{
				cbBackColor.Tag = true;
				cbBackColor.Color = GetStandardColor(visualStyleService, item.DisplayName, true);
			}
			else
			{
				cbBackColor.Tag = false;
				cbBackColor.Color = item.BackColor;
			}

			SubscribeColorEditorsEvents();

			// The handler is called directly so that the enabled state is refreshed even when
			// setting Checked left its value unchanged and raised no event.
			if (item.DisplayName == DataEditorSR.DataEditorColorsOptions_OddRows)
			{
				chkEnableAppearanceOddEvenRows.Visible = true;
				chkEnableAppearanceOddEvenRows.Checked = oddApplyStyle;
				chkEnableAppearanceOddEvenRows.Text = DataEditorSR.DataEditorColorsOptions_EnableStyleOdd;
				chkEnableAppearanceOddEvenRows_CheckedChanged(null, EventArgs.Empty);
			}
			else if (item.DisplayName == DataEditorSR.DataEditorColorsOptions_EvenRows)
			{
				chkEnableAppearanceOddEvenRows.Visible = true;
				chkEnableAppearanceOddEvenRows.Checked = evenApplyStyle;
				chkEnableAppearanceOddEvenRows.Text = DataEditorSR.DataEditorColorsOptions_EnableStyleEven;
				chkEnableAppearanceOddEvenRows_CheckedChanged(null, EventArgs.Empty);
			}
			else
			{
				// Elements other than odd and even rows have no flag, so all color controls are
				// enabled and the checkbox is hidden.
				lbForeColor.Enabled = lbBackColor.Enabled = btDefaultBackColor.Enabled = btDefaultForeColor.Enabled = cbForeColor.Enabled = cbBackColor.Enabled = true;
				chkEnableAppearanceOddEvenRows.Visible = false;
			}

			DrawFont();
        }


		[MethodImpl(MethodImplOptions.NoInlining)]
		private Color GetStandardColor(IVisualStyleService styles, string dispayName, bool background)
		{
            var skin = GridSkins.GetSkin(UserLookAndFeel.Default);
			var colors = CommonSkins.GetSkin(UserLookAndFeel.Default);
			
			// Odd and even rows have no skin foreground, so Transparent is returned; their
			// background comes from the grid skin's row element.
			if(dispayName == DataEditorSR.DataEditorColorsOptions_OddRows)
			{
				return background ?
				  skin[GridSkins.SkinGridOddRow].Color.BackColor :
				  Color.Transparent;
			}
			if(dispayName == DataEditorSR.DataEditorColorsOptions_EvenRows)
			{
				return background ?
				  skin[GridSkins.SkinGridEvenRow].Color.BackColor :
				  Color.Transparent;
			}
			if(dispayName == DataEditorSR.DataEditorColorsOptions_SelectedCell)
			{
				return background ?
				  colors.Colors[CommonColors.Highlight] :
				  colors.Colors[CommonColors.HighlightText];
			}
			if(dispayName == DataEditorSR.DataEditorColorsOptions_FocusedRow)
			{
				if(background)
				{
					// With the Dark or Gray visual style, the focused-row background is a fixed
					// color. With any other style, or with no service, the common skin's Control
					// color is used.
					if(styles != null && styles.Style == VisualStyle.Dark)    return Color.FromArgb(64, 64, 64);
					if(styles != null && styles.Style == VisualStyle.Gray)    return Color.FromArgb(230, 230, 230);
					
					return colors.Colors[CommonColors.Control];
				}
				
				return colors.Colors[CommonColors.ControlText];
			}
			if(dispayName == DataEditorSR.DataEditorColorsOptions_InactiveSelectedCell)
			{
				return background ?
				  colors.Colors[CommonColors.Control]:
				  colors.Colors[CommonColors.ControlText];
			}
			// Selecting an element whose display name is none of the five above throws here, from
			// the selection handler and the default buttons.
			throw new NotSupportedException(dispayName + " is not supported");
		}

		/// <summary>
		/// Adds the flag checkbox to the base layout, hooks its handler, and sets both pickers to
		/// offer web colors rather than system colors.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
		{
			chkEnableAppearanceOddEvenRows = new DevExpress.XtraEditors.CheckEdit();
			tlpLayout.SuspendLayout();
			base.SuspendLayout();
			// tlpLayout
			tlpLayout.Controls.Add(chkEnableAppearanceOddEvenRows, 2, 6);
			tlpLayout.SetColumnSpan(chkEnableAppearanceOddEvenRows, 2);
			chkEnableAppearanceOddEvenRows.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			chkEnableAppearanceOddEvenRows.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			chkEnableAppearanceOddEvenRows.Name = "chkEnableAppearanceOddEvenRows";
			chkEnableAppearanceOddEvenRows.TabIndex = 13;
			chkEnableAppearanceOddEvenRows.CheckedChanged += chkEnableAppearanceOddEvenRows_CheckedChanged;
			// cbBackColor
			this.cbBackColor.Properties.ShowSystemColors = false;
			this.cbBackColor.Properties.ShowWebColors = true;
			// cbForeColor
			this.cbForeColor.Properties.ShowSystemColors = false;
			this.cbForeColor.Properties.ShowWebColors = true;
			tlpLayout.ResumeLayout(false);
			tlpLayout.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
        }



		[MethodImpl(MethodImplOptions.NoInlining)]
		private void chkEnableAppearanceOddEvenRows_CheckedChanged(object? sender, EventArgs e)
		{
			// The checkbox value is recorded only in the field matching the current element, so
			// switching elements does not overwrite the other flag.
			var item = items[GetCurrentElementKey()];
			if(item.DisplayName == DataEditorSR.DataEditorColorsOptions_OddRows)
            {
				oddApplyStyle = chkEnableAppearanceOddEvenRows.Checked;
			}
			if(item.DisplayName == DataEditorSR.DataEditorColorsOptions_EvenRows)
			{
				evenApplyStyle = chkEnableAppearanceOddEvenRows.Checked;			
			}
			
			// The color controls are enabled only when the checkbox is both visible and checked.
			// For example, odd rows with the flag off disable all six controls, and for any other
			// element (checkbox hidden) this sets them disabled.
			lbForeColor.Enabled = lbBackColor.Enabled = btDefaultBackColor.Enabled = btDefaultForeColor.Enabled = cbForeColor.Enabled = cbBackColor.Enabled = chkEnableAppearanceOddEvenRows.Checked & chkEnableAppearanceOddEvenRows.Visible;
        }
    }
}
