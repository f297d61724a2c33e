using System;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// Helpers of the program's parts (003, 005-007, 010, 011, 015, 016, 020, 021). Partial: a part adds a helper it
  /// needs in a new partial file (see /work/probe/missing.tsv for the ones the parts call).
  /// </summary>
  public static partial class SytaTorUtils
  {
    /// <summary>The option's value in the group; the default when there is no group or the group has no such option.</summary>
    public static T GetOptionValue<T>(IOptionGroup options, string optionName, T defaultValue)
    {
      if (options == null || !options.IsOptionSupported(optionName))
        return defaultValue;
      return options.GetValue<T>(optionName);
    }

    /// <summary>Runs the action unless it is already running (the flag is set while it runs), so it does not re-enter itself.</summary>
    public static void DoOnce(ref bool running, Action action)
    {
      if (running)
        return;
      running = true;
      try
      {
        action();
      }
      finally
      {
        running = false;
      }
    }
  }
}
