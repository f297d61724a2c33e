/*
 * Shows a DeactivationViewModel as a dialog. The base class makes the form the model's view and
 * calls UpdateView on each property change, and clicking the deactivate button runs the model's
 * deactivate command. Closing the form, including through Cancel, passes through the model's
 * cancel command, which can keep it open.
 */
using System.Windows.Forms;
using dd;

namespace ProductDeactivation
{
  /// <summary>
  /// The deactivation dialog: what deactivation does, and the button that runs it, as
  /// DeactivationViewModel says.
  /// </summary>
  internal class DeactivationForm : ViewModelForm
  {
    private readonly DeactivationViewModel model;
    private readonly PictureBox image = new PictureBox { Dock = DockStyle.Left, SizeMode = PictureBoxSizeMode.CenterImage, Width = 48 };
    private readonly Label lbTitle = new Label { Dock = DockStyle.Top, AutoSize = true };
    private readonly Label lbText = new Label { Dock = DockStyle.Top, AutoSize = true };
    private readonly Button deactivateButton = new Button { Text = "&Deactivate", AutoSize = true };
    private readonly Button cancelButton = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };

    public DeactivationForm(DeactivationViewModel model) :
      base(model, model.GetCancelCommand())
    {
      this.model = model;

      // WinForms docks the last-added control first, so the button panel takes the bottom, the
      // image the left, and lbText stacks under lbTitle.
      Controls.AddRange(new Control[] { lbText, lbTitle, image, CreateButtonPanel(cancelButton, deactivateButton) });
      ClientSize = new System.Drawing.Size(400, 140);
      CancelButton = cancelButton;

      deactivateButton.Click += (s, e) => model.GetDeactivateCommand().Execute(null);
      // Fills the controls once, since no property change has fired yet.
      UpdateView();
    }

    protected override void UpdateView()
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
