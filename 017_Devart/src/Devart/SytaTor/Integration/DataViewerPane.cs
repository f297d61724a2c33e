/*
 * Tool window pane with a fixed COM GUID, adding nothing to its base.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Integration
{
  [Guid("66042C70-062A-4297-A321-E86F94885B00")]
  public class DataViewerPane : VsToolWindowPaneBase
  {
    public DataViewerPane()
    { }
  }
}
