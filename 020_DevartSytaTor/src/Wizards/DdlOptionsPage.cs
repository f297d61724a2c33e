/*
 * Shows the wizard's option group in an options grid and, when a listed boolean option changes,
 * warns the user with a message taken from the wizard's option-warnings property.
 */
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Wizards;

namespace Devart.SytaTor.Wizards
{
  public partial class DdlOptionsPage : WizardPage
  {
    private IDictionary<string, KeyValuePair<bool, string>> optionWarnings;

    public DdlOptionsPage(IWizard wizard)
      : base(wizard)
    {
      InitializeComponent();

      // Without this property the field stays null, and the value-change handler then does
      // nothing.
      if (wizard.IsPropertySupported("WizardPropertyOptionWarnings"))
        optionWarnings = (IDictionary<string, KeyValuePair<bool, string>>)wizard.GetProperty("WizardPropertyOptionWarnings");
    }

    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
      
      if (!reload)
        return;

      ddlOptions.LoadOptionsGroup((IOptionGroup)Wizard.GetProperty("OptionGroup"), null);
      ddlOptions.OptionsId = (string)Wizard.GetProperty("OptionGroupName");
    }

    private void ddlOptions_ValueChanged(object sender, OptionsEditGrid.SelectedItemChangedEventArgs e)
    {
      if (optionWarnings == null || !e.IsOption || !optionWarnings.ContainsKey(e.ID))
        return;

      // Each entry pairs a trigger value with a message. An entry (true, text) shows the text when
      // the option becomes true and nothing when it becomes false.
      if ((bool)ddlOptions.OptionGroup.GetValue(e.ID) == optionWarnings[e.ID].Key)
        ServiceManager.Messages.ShowWarning(this, optionWarnings[e.ID].Value);
    }
  }
}
