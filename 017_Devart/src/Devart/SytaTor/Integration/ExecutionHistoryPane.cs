/*
 * Tool window pane with its own COM GUID, adding nothing to its base.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Integration
{
  [Guid("F89B10A0-567A-469F-A0E6-ED97FDF4A36B")]
  public class ExecutionHistoryPane : VsToolWindowPaneBase
  {
    public ExecutionHistoryPane()
    { }
  }
}
