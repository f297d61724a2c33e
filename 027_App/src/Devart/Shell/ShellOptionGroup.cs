using Devart.Shell.Common.OptionGroup;

namespace Devart.Shell
{
  /// <summary>
  /// The shell's "Shell" option group: whether the product looks for updates when it starts (off
  /// unless a host turns it on).
  /// </summary>
  public class ShellOptionGroup : SimpleOptionGroup
  {
    public ShellOptionGroup()
    {
      AddOption(ShellOptions.CheckUpdatesOnStartup, false);
    }
  }
}
