/*
 * Shows product activation as a modal form driven by an ActivationViewModel. The constructor lays
 * out the controls, copies the model's key into the key box and routes every user action into the
 * model: key edits set a property, and the link and the two buttons execute one of its commands
 * with a null parameter. UpdateView derives all visibility, texts, enablement and the wait cursor
 * from the model's properties. The constructor calls UpdateView once, so the first display matches
 * the model.
 */
using System;
using System.Windows.Forms;
using ActivationUI;
using dd;
using Devart.SytaTor;
using ManualActivationUI;
using ProductActivation;
using Ui.Dialogs;

namespace dg
{
  /// <summary>
  /// The activation dialog in hosts other than Visual Studio: the key panel, the manual activation
  /// panel, the error of the last step and the licence owner, shown as ActivationViewModel says.
  /// </summary>
  internal class IPromoComponent : ViewModelForm, ILicenseDialog
  {
    private readonly ActivationViewModel model;
    private readonly ActivationControl activationPanel = new ActivationControl { Dock = DockStyle.Top };
    private readonly ManualActivationControl manualActivationPanel = new ManualActivationControl { Dock = DockStyle.Top };
    private readonly Label errorLabel = new Label { Dock = DockStyle.Top, AutoSize = true };
    private readonly Label licenseLabel = new Label { Dock = DockStyle.Top, AutoSize = true };
    private readonly Button activateButton = new Button { Text = "&Activate", AutoSize = true };
    private readonly Button manualButton = new Button { Text = "Activate &Manually", AutoSize = true };
    /// <summary>
    /// Its Cancel result ends a modal ShowDialog when the button is clicked; the CancelButton
    /// setting below also maps Esc to it.
    /// </summary>
    private readonly Button closeButton = new Button { Text = "&Close", AutoSize = true, DialogResult = DialogResult.Cancel };

    public IPromoComponent(ActivationViewModel model) :
      base(model, model.GetCancelCommand())
    {
      this.model = model;
      manualActivationPanel.SetViewModel(model.GetRequestViewModel());

      // Top-docked controls are stacked from the end of the collection, so the activation panel
      // sits uppermost and the licence label lowest; changing this order moves them on screen.
      Controls.AddRange(new Control[] { licenseLabel, errorLabel, manualActivationPanel, activationPanel, CreateButtonPanel(closeButton, activateButton, manualButton) });
      Text = LicenseCore.LicenseHelper.GetResourceString("ProductActivationStart");
      ClientSize = new System.Drawing.Size(420, 420);
      CancelButton = closeButton;

      // The key is set before the change handler is attached, so this first fill does not write
      // straight back into the model.
      activationPanel.LicenseNumber.Text = model.ActivationKey;
      activationPanel.LicenseNumber.EditValueChanged += (s, e) => model.ActivationKey = activationPanel.LicenseNumber.Text;
      activationPanel.HowToActivateRequested += (s, e) => model.GetOpenActivationPageCommand().Execute(null);
      activateButton.Click += (s, e) => model.GetActivateCommand().Execute(null);
      manualButton.Click += (s, e) => model.GetManualActivationCommand().Execute(null);
      UpdateView();
    }

    protected override void UpdateView()
    {
      // The key stays in view beside an error, so that it can be corrected and sent again.
      activationPanel.Visible = model.ActivationVisible || model.ErrorVisible;
      manualActivationPanel.Visible = model.ManualActivationVisible;
      errorLabel.Visible = model.ErrorVisible;
      errorLabel.Text = TrialRes.ErrorControl_lbErrorTitle_Text + Environment.NewLine + model.Error;
      // The message is cleared when no error shows, so the panel never keeps the message of an
      // earlier attempt.
      activationPanel.SetLicenseError(model.ErrorVisible ? model.Error : string.Empty);
      licenseLabel.Visible = model.LicenseInformationVisible;
      licenseLabel.Text = TrialRes.LicenseInformation_lbInfoLine1_Text + Environment.NewLine + model.LicenseInformationUser + Environment.NewLine + model.LicenseInformationEmail;
      // Disabled while waiting, so a second activation cannot start over one in progress.
      activateButton.Enabled = model.ActivateEnabled && !model.IsWaiting;
      manualButton.Visible = model.ErrorVisible && model.CanActivateManually;
      UseWaitCursor = model.IsWaiting;
    }
  }
}
