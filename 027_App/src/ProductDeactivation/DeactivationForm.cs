using System.ComponentModel;
using System.Windows.Forms;

namespace ProductDeactivation
{
  /// <summary>
  /// The deactivation dialog: what deactivation does, and the button that runs it, as
  /// DeactivationViewModel says.
  /// </summary>
  internal class DeactivationForm : Form
  {
    private readonly DeactivationViewModel model;
    private readonly PictureBox image = new PictureBox { Dock = DockStyle.Left, SizeMode = PictureBoxSizeMode.CenterImage, Width = 48 };
    private readonly Label lbTitle = new Label { Dock = DockStyle.Top, AutoSize = true };
    private readonly Label lbText = new Label { Dock = DockStyle.Top, AutoSize = true };
    private readonly Button deactivateButton = new Button { Text = "&Deactivate", AutoSize = true };
    private readonly Button cancelButton = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };

    public DeactivationForm(DeactivationViewModel model)
    {
      this.model = model;
      model.SetView(this);

      FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
      buttons.Controls.AddRange(new Control[] { cancelButton, deactivateButton });
      Controls.AddRange(new Control[] { lbText, lbTitle, image, buttons });
      ClientSize = new System.Drawing.Size(400, 140);
      StartPosition = FormStartPosition.CenterParent;
      CancelButton = cancelButton;

      deactivateButton.Click += (s, e) => model.GetDeactivateCommand().Execute(null);
      model.PropertyChanged += (s, e) => UpdateView();
      UpdateView();
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      CancelEventArgs args = new CancelEventArgs(e.Cancel);
      model.GetCancelCommand().Execute(args);
      e.Cancel = args.Cancel;
      base.OnFormClosing(e);
    }

    private void UpdateView()
    {
      Text = model.Title;
      lbTitle.Text = model.Title;
      lbText.Text = model.Text;
      image.Image = model.Image;
      deactivateButton.Enabled = model.DeactivateEnabled;
      UseWaitCursor = model.IsWaiting;
    }
  }
}
