/*
 * Exercises the option service of a started shell: defaults and stored values of the "Text" group,
 * saving across a restart, edit copies applied or dropped with the OptionsChanged event they
 * raise, and the options dialog, whose buttons a timer presses.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Devart.Shell.Tests
{
  public class OptionServiceTests
  {
    [Fact]
    public void GroupStartsWithItsDefaultsAndKeepsAValueSetAcrossStarts()
    {
      using (var shell = new ProgramShell())
      {
        IOptionService options = ServiceManager.Options;
        // TabSize defaults to 2, and with nothing set yet GetValue returns that default.
        Assert.Equal(2, options.GetDefaultValue("Text", "TabSize"));
        Assert.Equal(2, options.GetValue("Text", "TabSize"));
        Assert.Equal(true, options.GetValue("Text", "HighlightCurrentLine"));

        options.SetValue("Text", "TabSize", 8);
        // Setting a value saves the group at once, as Text.xml in an Options folder under the
        // application-data directory.
        Assert.True(File.Exists(Path.Combine(ServiceManager.Shell.GetDirectory(ShellDirectoryType.ApplicationData), "Options", "Text.xml")));

        shell.Restart();
        // The restart creates a new service, so the 8 read next comes from what was saved, while
        // the default stays 2.
        Assert.NotSame(options, ServiceManager.Options);
        Assert.Equal(8, ServiceManager.Options.GetValue("Text", "TabSize"));
        Assert.Equal(2, ServiceManager.Options.GetDefaultValue("Text", "TabSize"));
      }
    }

    [Fact]
    public void EditCopyDroppedLeavesTheGroupAndOneAppliedChangesItOnce()
    {
      using (new ProgramShell())
      {
        IOptionService options = ServiceManager.Options;
        var changes = new List<OptionsChangedEventArgs>();
        options.OptionsChanged += (sender, e) => changes.Add(e);

        // StartEditGroup hands back a copy: values set on it change nothing until FinishEditGroup
        // applies them.
        IOptionGroup copy = options.StartEditGroup("Text");
        copy.SetValue("WordWrap", true);
        // Finishing with false drops the copy, returns false and raises no event.
        Assert.False(options.FinishEditGroup("Text", false));
        Assert.Equal(false, options.GetValue("Text", "WordWrap"));
        Assert.Empty(changes);

        copy = options.StartEditGroup("Text");
        copy.SetValue("WordWrap", true);
        Assert.True(options.FinishEditGroup("Text", true));
        Assert.Equal(true, options.GetValue("Text", "WordWrap"));
        // Applying raises OptionsChanged exactly once, carrying the group's id and the live group
        // that GetOptionGroup returns.
        OptionsChangedEventArgs change = Assert.Single(changes);
        Assert.Equal("Text", change.OptionGroupId);
        Assert.Same(options.GetOptionGroup("Text"), change.OptionGroup);
      }
    }

    [Fact]
    public void OptionsDialogOpensAtThePageNamedAndAppliesItsChangesOnOkOnly()
    {
      using (new ProgramShell())
      {
        IOptionService options = ServiceManager.Options;
        int changes = 0;
        options.OptionsChanged += (sender, e) => changes += e.OptionGroupId == "Text" ? 1 : 0;

        Assert.False(EditOptionsAndClose(options, "TextGeneral", ok: false));
        Assert.Equal(0, changes);
        Assert.True(EditOptionsAndClose(options, "TextGeneral", ok: true));
        Assert.True(changes > 0);
      }
    }

    /// <summary>
    /// Opens the dialog, checks that the page named is shown, and presses OK or Cancel.
    /// </summary>
    private static bool EditOptionsAndClose(IOptionService options, string page, bool ok)
    {
      string shown = null;
      // EditOptions shows the dialog modally and blocks, so a Windows Forms timer, ticking inside
      // that dialog's message loop, does the clicking.
      using (var timer = new Timer { Interval = 50 })
      {
        timer.Tick += (sender, e) =>
        {
          // Until a modal form is open, each tick does nothing; the last modal form opened is
          // taken as the options dialog.
          Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
          if (dialog == null)
            return;
          // Stopped before clicking so no later tick can press a button again.
          timer.Stop();
          // The page shown is the only control inside the dialog's Panel of exactly that type,
          // which leaves out panels of derived types; its type name is kept.
          shown = dialog.Controls.OfType<Panel>().Single(p => p.GetType() == typeof(Panel)).Controls.Cast<Control>().Single().GetType().Name;
          (ok ? dialog.AcceptButton : dialog.CancelButton).PerformClick();
        };
        timer.Start();
        bool applied = options.EditOptions(page);
        // Checked after the dialog has closed: the page named "TextGeneral" must have been shown
        // as a TextEditorGeneralOptions control.
        Assert.Equal("TextEditorGeneralOptions", shown);
        return applied;
      }
    }
  }
}
