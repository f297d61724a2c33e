using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor.Trial.CommandLine
{
  /// <summary>
  /// A licensing command-line provider that lists the exit codes it can return.
  /// </summary>
  internal interface ITrialCommandLineProvider
  {
    List<ExitCodeInfo> GetExitCodes();
  }
}
