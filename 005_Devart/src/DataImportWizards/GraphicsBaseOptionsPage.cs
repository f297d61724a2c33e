/*
 * Backs a wizard page for editing a table style's header, row and border colors and fonts, with a
 * live preview. LoadFromStyle fills the editors and font labels from a TableStyle, and SaveToStyle
 * copies them back. Each font is kept in its label's Tag by ShowFont, so fonts must be loaded or
 * picked before saving.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Devart.Shell.Wizards;
using Devart.SytaTor.DataExport;


namespace DataImportWizards
{
  internal partial class GraphicsBaseOptionsPage : WizardPage
  {
    public GraphicsBaseOptionsPage() : this(null)
    {
    }

    public GraphicsBaseOptionsPage(Devart.Shell.IWizard wizard)
      : base(wizard)
    {
      InitializeComponent();
      Localize();

      // Runs after InitializeComponent, which sets both formats to null.
      Preview.HeaderText = ColumnNameFormat;
      Preview.RowFormat = ItemNameFormat;
    }

    protected void LoadFromStyle<TValue>(TableStyle<TValue> style)
    {
      HeaderGroup.Checked = style.PrintHeader;
      HeaderTextColorEdit.Color = style.HeaderForeColor;
      HeaderBackColorEdit.Color = style.HeaderBackColor;
      RowTextColorEdit.Color = style.ForeColor;
      RowBackColorEdit.Color = style.BackColor;
      RowAltTextColorEdit.Color = style.AlternatingForeColor;
      RowAltBackColorEdit.Color = style.AlternatingBackColor;
      BorderColorEdit.Color = style.BorderColor;

      ShowFont(RowFontLabel, style.Font);
      ShowFont(HeaderFontLabel, style.HeaderFont);
      Preview.HeaderFont = style.HeaderFont;
      Preview.CellFont = style.Font;
    }

    /// <summary>
    /// The line width is passed in by the caller, not read from the border width editor.
    /// </summary>
    protected void SaveToStyle<TValue>(TableStyle<TValue> style, TValue lineWidth)
    {
      style.PrintHeader = HeaderGroup.Checked;
      style.HeaderForeColor = HeaderTextColorEdit.Color;
      style.HeaderBackColor = HeaderBackColorEdit.Color;
      style.ForeColor = RowTextColorEdit.Color;
      style.BackColor = RowBackColorEdit.Color;
      style.AlternatingForeColor = RowAltTextColorEdit.Color;
      style.AlternatingBackColor = RowAltBackColorEdit.Color;
      style.BorderColor = BorderColorEdit.Color;

      style.Font = (Font) RowFontLabel.Tag;
      style.HeaderFont = (Font) HeaderFontLabel.Tag;
      style.LineWidth = lineWidth;
    }

    private static void ShowFont(DevExpress.XtraEditors.LabelControl label, Font font)
    {
      // Tahoma at 8.25pt bold shows as "Tahoma; 8; {Bold}": ToInt16 rounds the size, and doubled
      // braces print literal braces.
      label.Text = string.Format(CultureInfo.CurrentCulture, "{0}; {1}; {{{2}}}", font.Name,  Convert.ToInt16(font.Size), font.Style);
      label.Tag = font;
    }
  }
}
