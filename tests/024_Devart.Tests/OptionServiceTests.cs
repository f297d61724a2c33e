using System.Collections.Generic;
using System.IO;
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
        Assert.Equal(2, options.GetDefaultValue("Text", "TabSize"));
        Assert.Equal(2, options.GetValue("Text", "TabSize"));
        Assert.Equal(true, options.GetValue("Text", "HighlightCurrentLine"));

        options.SetValue("Text", "TabSize", 8);
        Assert.True(File.Exists(Path.Combine(ServiceManager.Shell.GetDirectory(ShellDirectoryType.ApplicationData), "Options", "Text.xml")));

        shell.Restart();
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

        IOptionGroup copy = options.StartEditGroup("Text");
        copy.SetValue("WordWrap", true);
        Assert.False(options.FinishEditGroup("Text", false));
        Assert.Equal(false, options.GetValue("Text", "WordWrap"));
        Assert.Empty(changes);

        copy = options.StartEditGroup("Text");
        copy.SetValue("WordWrap", true);
        Assert.True(options.FinishEditGroup("Text", true));
        Assert.Equal(true, options.GetValue("Text", "WordWrap"));
        OptionsChangedEventArgs change = Assert.Single(changes);
        Assert.Equal("Text", change.OptionGroupId);
        Assert.Same(options.GetOptionGroup("Text"), change.OptionGroup);
      }
    }
  }
}
