/*
 * Options page for the data grid's colors that adds two per-grid flags to the inherited color
 * editor: whether the odd-row style and the even-row style are applied. Both flags live in fields
 * between LoadToControls, which reads them from the option group, and ApplyChanges, which writes
 * them back; ResetPageToDefault refills them from the group's defaults. When an element has no
 * stored color (Color.Empty), the pickers show a color taken from the current skin or visual
 * style, and the picker's Tag is set to true. For the odd-row and even-row elements, a checkbox
 * decides whether the color editors are enabled at all.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace Devart.SytaTor.DataEditor.UI.Controls.GridView
{
  [DataEditorOptionPageCategory]
  [OptionPage(Id="DataEditorColors", Order=10,
    Category="DataEditor", Name="OptionsForm_Colors",
    Feature="DataGrid", Resource=typeof(DataEditorSR))]
  
  internal class ColorEdit : EditorStylesOptionsControl
  {
    /// <summary>
    /// Set in the constructor by TryGetService and may be null; GetStyleColor checks it before
    /// reading Style.
    /// </summary>
    IVisualStyleService service;
    /// <summary>
    /// Working copies of the two row-style options, edited by the checkbox and saved only in
    /// ApplyChanges.
    /// </summary>
    bool oddRowGridOption, evenRowGridOption;
    Color[] parameters = new Color[12];
    /// <summary>
    /// One checkbox shared by the odd-row and even-row elements; its text and checked state are
    /// swapped in OnItemsSelectedIndexChanged.
    /// </summary>
    CheckEdit chkEnableAppearanceOddEvenRows;

    public ColorEdit() {
      InitializeComponent();
      service = ServiceManager.TryGetService<IVisualStyleService>();
      
      DefaultForeColorButtonVisible=true;
      DefaultBackColorButtonVisible=true;
    }

    protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null)
					components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		
    public override string HelpKeyword {
      get { return DbHelpKeywords.OptionsDataEditorColors; }
    }

    public override string OptionGroupId {
      get { return "DataEditor"; }
    }

    public override bool CustomResetPageDefault {
      get { return true; }
    }
    
    /// <summary>
    /// The base load runs first so the element list is filled before OnItemsSelectedIndexChanged
    /// reads the current element and the two flags.
    /// </summary>
    public override void LoadToControls() {
      base.LoadToControls();
      evenRowGridOption = OptionGroup.GetValue<bool>("EnableAppearanceEvenRows");
      oddRowGridOption = OptionGroup.GetValue<bool>("EnableAppearanceOddRows");
      OnItemsSelectedIndexChanged(null, null);
    }
    
    /// <summary>
    /// The flags are written before the base call, so they are stored together with the inherited
    /// settings.
    /// </summary>
    public override void ApplyChanges() {
      OptionGroup.SetValue("EnableAppearanceEvenRows", evenRowGridOption);
      OptionGroup.SetValue("EnableAppearanceOddRows", oddRowGridOption);
      base.ApplyChanges();
    }

    /// <summary>
    /// Only the fields are reset here; the option group keeps its values until ApplyChanges.
    /// </summary>
    public override void ResetPageToDefault(IOptionGroup oldGroup) {
      evenRowGridOption = OptionGroup.GetDefaultValue<bool>("EnableAppearanceEvenRows");
      oddRowGridOption = OptionGroup.GetDefaultValue<bool>("EnableAppearanceOddRows");

      base.ResetPageToDefault(oldGroup);
    }

    /// <summary>
    /// Handlers are unhooked while the picker is set, so showing the skin color is not taken as a
    /// user pick; the element's color is cleared to Empty, meaning "use default", and the change
    /// handler is then called once by hand.
    /// </summary>
    protected override void OnDefaultBackColorClicked() {
      UnsubscribeColorEditorsEvents();
      cbBackColor.Tag = true;
      Common.ColoredElement e = items[GetCurrentElementKey()];
      cbBackColor.Color = GetStyleColor(service, e.DisplayName, true);
      e.BackColor = Color.Empty;
      SubscribeColorEditorsEvents();
      OnBackColorChanged(cbBackColor, EventArgs.Empty);
    }
    
    protected override void OnDefaultForeColorClicked() {
      UnsubscribeColorEditorsEvents();
      cbForeColor.Tag = true;
      Common.ColoredElement e = items[GetCurrentElementKey()];
      cbForeColor.Color = GetStyleColor(service, e.DisplayName, false);
      e.ForeColor = Color.Empty;
      SubscribeColorEditorsEvents();
      OnForeColorChanged(cbForeColor, EventArgs.Empty);
    }

    /// <summary>
    /// An element whose color is Empty shows the skin or style color with Tag true; any other color
    /// is shown as stored with Tag false.
    /// </summary>
    protected override void OnItemsSelectedIndexChanged(object sender, EventArgs e) {
      Common.ColoredElement item = items[GetCurrentElementKey()];
 
      UnsubscribeColorEditorsEvents();
      if (item.ForeColor == Color.Empty) {
        cbForeColor.Tag = true;
        cbForeColor.Color = GetStyleColor(service, item.DisplayName, false);
      } else {
        cbForeColor.Tag = false;
        cbForeColor.Color = item.ForeColor;
      }
      if (item.BackColor == Color.Empty) {
        cbBackColor.Tag = true;
        cbBackColor.Color = GetStyleColor(service, item.DisplayName, true);
      } else {
        cbBackColor.Tag = false;
        cbBackColor.Color = item.BackColor;
      }
      SubscribeColorEditorsEvents();

      if (item.DisplayName == DataEditorSR.DataEditorColorsOptions_OddRows) {
        // Visible is set before Checked because OnEnableAppearanceRowStyle enables the editors
        // only when the checkbox is both visible and checked.
        chkEnableAppearanceOddEvenRows.Visible = true;
        chkEnableAppearanceOddEvenRows.Checked = oddRowGridOption;
          
        chkEnableAppearanceOddEvenRows.Text = DataEditorSR.DataEditorColorsOptions_EnableStyleOdd;
        // Setting Checked to the value it already has raises no CheckedChanged, so the handler is
        // called directly to refresh the editors.
        OnEnableAppearanceRowStyle(null, EventArgs.Empty);    
      } else {
        if (item.DisplayName == DataEditorSR.DataEditorColorsOptions_EvenRows) {
          chkEnableAppearanceOddEvenRows.Visible = true;
          chkEnableAppearanceOddEvenRows.Checked = evenRowGridOption;
          chkEnableAppearanceOddEvenRows.Text = DataEditorSR.DataEditorColorsOptions_EnableStyleEven;
          OnEnableAppearanceRowStyle(null, EventArgs.Empty);
        } else {
          // Elements other than the odd and even rows have no on/off switch, so all editors are
          // enabled and the checkbox is hidden.
          cbBackColor.Enabled = cbForeColor.Enabled = lbForeColor.Enabled =
            btDefaultForeColor.Enabled = btDefaultBackColor.Enabled = lbBackColor.Enabled = true;
          chkEnableAppearanceOddEvenRows.Visible = false;
        }
      }
      DrawFont();
    }

    /// <summary>
    /// Gives the color a picker shows when an element has no stored color; elementName must match
    /// one of five display names, or NotSupportedException is thrown.
    /// </summary>
    private Color GetStyleColor(IVisualStyleService service, string elementName, bool isBack) {
      Skin gridSkin = GridSkins.GetSkin(UserLookAndFeel.Default);
      Skin controlSkin = CommonSkins.GetSkin(UserLookAndFeel.Default);
      if (elementName == DataEditorSR.DataEditorColorsOptions_OddRows) {
        // Row elements have no default text color, so the foreground is Transparent.
        if (isBack)
          return gridSkin[GridSkins.SkinGridOddRow].Color.BackColor;
        else
          return Color.Transparent;
      } else if (elementName == DataEditorSR.DataEditorColorsOptions_EvenRows) {
        if (isBack)
          return gridSkin[GridSkins.SkinGridEvenRow].Color.BackColor;
        else
          return Color.Transparent;
      } else if (elementName == DataEditorSR.DataEditorColorsOptions_SelectedCell) {
        if (isBack)
          return controlSkin.Colors[CommonColors.Highlight];
        else
          return controlSkin.Colors[CommonColors.HighlightText];
      } else if (elementName == DataEditorSR.DataEditorColorsOptions_FocusedRow) {
        // For the focused-row background, dark mode gives gray 64,64,64 and VS2019Light gives
        // 230,230,230; any other style, or no service, falls back to the skin's Control color.
        if (isBack) {
          if (service != null && service.Style == VisualStyle.DarkMode)
            return Color.FromArgb(64, 64, 64);
          else if (service != null && service.Style == VisualStyle.VS2019Light)
            return Color.FromArgb(230, 230, 230);
          else 
            return controlSkin.Colors[CommonColors.Control];
        } else
          return controlSkin.Colors[CommonColors.ControlText];
      } else if (elementName == DataEditorSR.DataEditorColorsOptions_InactiveSelectedCell) {
        if (isBack)
          return controlSkin.Colors[CommonColors.Control];
        else
          return controlSkin.Colors[CommonColors.ControlText];
      } else
        throw new NotSupportedException(elementName + " is not supported");
    }

    private void InitializeComponent() {
      this.chkEnableAppearanceOddEvenRows = new DevExpress.XtraEditors.CheckEdit();
      this.tlpLayout.SuspendLayout();
      this.SuspendLayout();
      // 
      // tlpLayout
      // 
      this.tlpLayout.Controls.Add(this.chkEnableAppearanceOddEvenRows, 2, 6);
      this.tlpLayout.SetColumnSpan(this.chkEnableAppearanceOddEvenRows, 2);
      // 
      // chkEnableAppearanceOddEvenRows
      // 
      this.chkEnableAppearanceOddEvenRows.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
      this.chkEnableAppearanceOddEvenRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.chkEnableAppearanceOddEvenRows.Name = "chkEnableAppearanceOddEvenRows";
      this.chkEnableAppearanceOddEvenRows.TabIndex = 13;
      this.chkEnableAppearanceOddEvenRows.CheckedChanged += new System.EventHandler(this.OnEnableAppearanceRowStyle);
      // 
      // cbBackColor
      // 
      this.cbBackColor.Properties.ShowSystemColors = false;
      this.cbBackColor.Properties.ShowWebColors = true;
      // 
      // cbForeColor
      // 
      this.cbForeColor.Properties.ShowSystemColors = false;
      this.cbForeColor.Properties.ShowWebColors = true;
      this.tlpLayout.ResumeLayout(false);
      this.tlpLayout.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary>
    /// Saves the checkbox state into the flag for the current row element, then enables the color
    /// editors only while the checkbox is visible and checked.
    /// </summary>
    void OnEnableAppearanceRowStyle(object sender, EventArgs e) {
      Common.ColoredElement item = items[GetCurrentElementKey()];
      if (item.DisplayName == DataEditorSR.DataEditorColorsOptions_OddRows) {
        oddRowGridOption = chkEnableAppearanceOddEvenRows.Checked;
      }
      if (item.DisplayName == DataEditorSR.DataEditorColorsOptions_EvenRows) {
        evenRowGridOption = chkEnableAppearanceOddEvenRows.Checked;
      }
      cbBackColor.Enabled = cbForeColor.Enabled =
        lbForeColor.Enabled = btDefaultForeColor.Enabled =
        btDefaultBackColor.Enabled = lbBackColor.Enabled =
        chkEnableAppearanceOddEvenRows.Checked && chkEnableAppearanceOddEvenRows.Visible;
    }
  }
}
