namespace Devart.Shell
{
  /// <summary>
  /// The form of AddCommand the modules call without a behaviour (003, 015): the command has the default behaviour.
  /// </summary>
  public static partial class CommandServiceExtensions
  {
    public static ICommand AddCommand(this ICommandService commands, string commandName, string commandGroup, string category,
      string displayText, string toolTipText, int imageId)
    {
      return commands.AddCommand(commandName, commandGroup, category, displayText, toolTipText, imageId, CommandBehaviour.None);
    }
  }
}
