/*
 * Wizard page that moves HTML table style settings between the export's format options and its
 * controls, with the border width control mapped to the style's line width.
 */
using System.Windows.Forms;
using System.Drawing;

using Devart.SytaTor.DataExport.Html;

namespace Devart.SytaTor.Wizards
{
  internal class HtmlOptionsPage : GraphicsBaseOptionsPage
  {
    public HtmlOptionsPage(Devart.Shell.IWizard wizard) : base(wizard)
    {
      this.InitializeComponent();
    }

    public override void SaveState()
    {
      base.SaveState();
      // Both casts throw InvalidCastException unless the wizard is a DataExportWizard whose format
      // options are HtmlOptions.
      HtmlOptions options = (HtmlOptions) ((DataExportWizard) Wizard).Export.FormatOptions;
      SaveTableStyle<int>(options.TableStyle, (int)edBorderWidth.Value);
    }

    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
      HtmlOptions options = (HtmlOptions) ((DataExportWizard) Wizard).Export.FormatOptions;
      LoadTableStyle<int>(options.TableStyle);
      edBorderWidth.Value = options.TableStyle.LineWidth;
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.Name = "HtmlOptionsPage";
      this.Location = new Point(0, 72);
      this.Size = new Size(495, 268);
      this.ResumeLayout(false);
    }
  }
}
