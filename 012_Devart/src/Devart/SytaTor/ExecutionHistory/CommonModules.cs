using System;

namespace Devart.SytaTor.ExecutionHistory
{
  /// <summary>
  /// Ids of the modules, as their [Module] attributes give them.
  /// </summary>
  internal static class CommonModules
  {
    public static readonly Guid ExecutionHistoryGuid = new Guid("946036D4-9C89-404D-86B7-16C01486BF97");
  }
}
