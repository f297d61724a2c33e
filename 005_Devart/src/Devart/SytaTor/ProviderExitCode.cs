using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// The exit codes of the data export's command-line operation: success and failure are the shell's own; the connection
  /// and object errors have codes of their own after them.
  /// </summary>
  internal enum ProviderExitCode
  {
    Normal = CommandLineExitCodes.Success,
    OperationError = CommandLineExitCodes.Failed,
    IncorrectConnection = 30,
    WrongConnectionOption = 31,
    WrongSchemaObject = 32
  }
}
