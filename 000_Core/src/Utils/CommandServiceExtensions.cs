namespace Devart.Shell
{
  /// <summary>
  /// The form of AddCommand the modules call without a behaviour: the command has the default behaviour.
  /// </summary>
  public static class CommandServiceExtensions
  {
    public static ICommand AddCommand(this ICommandService commands, string commandName, string commandGroup, string category,
      string displayText, string toolTipText, int imageId)
    {
      return commands.AddCommand(commandName, commandGroup, category, displayText, toolTipText, imageId, CommandBehaviour.None);
    }

    // The forms of AddCommand the data editor calls for commands without an image, or without texts.
    /// <summary>The image id of a command that has no image.</summary>
    private const int NoImage = -1;

    public static ICommand AddCommand(this ICommandService commands, string commandName, string commandGroup, string category,
      string displayText, string toolTipText)
    {
      return commands.AddCommand(commandName, commandGroup, category, displayText, toolTipText, NoImage, CommandBehaviour.None);
    }

    public static ICommand AddCommand(this ICommandService commands, string commandName, string commandGroup, string category)
    {
      return commands.AddCommand(commandName, commandGroup, category, null, null, NoImage, CommandBehaviour.None);
    }
  }
}
