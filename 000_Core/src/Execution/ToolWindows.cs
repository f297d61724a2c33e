using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// Ids of the program's tool windows.
  /// </summary>
  public static partial class ToolWindows
  {
    public static readonly Guid ExecutionHistory = new Guid("F5FB24C6-9146-49B0-A4CB-CDC232ED4CDA");
  }
}
