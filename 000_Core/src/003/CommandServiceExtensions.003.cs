namespace Devart.Shell
{
  /// <summary>The forms of AddCommand the data editor (003) calls for commands without an image, or without texts.</summary>
  public static partial class CommandServiceExtensions
  {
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
